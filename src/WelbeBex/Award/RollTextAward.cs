/*
 * Shows a payout that counts up in stages and then fades out. The spawner calls SetValue and then
 * Initialize, which places the text, builds the list of odds stops and enters ROLLING. Update
 * eases the displayed number toward bet times the current stop. On reaching it, SCALE pulses the
 * text; then either the next stop rolls or, after the last stop, FADE_OUT fades the text, calls
 * onEnd and recycles. The sound for each stage depends on how many stops have been used.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Utility;
using DG.Tweening;

namespace WelbeBex.Award
{
    public class RollTextAward : AwardBase
    {
        private enum ENUM_STATUS
        {
            NONE,
            ROLLING,
            SCALE,
            FADE_OUT
        }

        private const int ODDS_INTERVAL_MAX = 3;
        private const int ROLLING_SPEED = 10;
        /// <summary>
        /// FIRST_ODDS_STEP and SECOND_ODDS_STEP are the intermediate odds stops the count pauses at
        /// before reaching targetOdds.
        /// </summary>
        private const int FIRST_ODDS_STEP = 30;
        private const int SECOND_ODDS_STEP = 50;


        [SerializeField]
        private Text m_Text;
        private RectTransform m_RectTransform;

        [HideInInspector]
        public Vector2 spawnedPos;

        private Vector2 spawnedPos_ui;

        /// <summary>
        /// Guards the one-time setup of the list, the RectTransform and the state callback, so a
        /// pooled instance skips it on later spawns. OnDestroy clears it.
        /// </summary>
        private bool initialized;
        private bool isLocal;

        private int bet;
        private int targetOdds;
        private int minOdds;
        private int maxOdds;
        private int displayValue;
        private int targetValue;

        private int oddsRangeIndex;
        private List<int> oddsRange;
        private bool finished;

        private SmoothValue smoothValue;

        private WelbeBex_StateMachine<ENUM_STATUS> m_status;

        public System.Action onEnd;

        private void Update()
        {
            if (m_status.Current == ENUM_STATUS.ROLLING)
            {
                // The value is truncated to int, and the stage ends only when that equals
                // targetValue exactly.
                displayValue = (int)smoothValue.UpdateVaue(Time.deltaTime);
                m_Text.text = displayValue.ToString(); 

                if (displayValue == targetValue)
                {
                    m_status.Transition(ENUM_STATUS.SCALE);
                }
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            initialized = false;
        }

        public override void Initialize()
        {
            if (!initialized)
            {
                initialized = true;

                oddsRange = new List<int>();

                m_RectTransform = base.transform as RectTransform;

                m_status.OnEntryAction = new WelbeBex_StateMachine<ENUM_STATUS>.Action(onStateEntry);
            }


            // spawnedPos is in world coordinates and is converted to the canvas position used for
            // anchoring.
            spawnedPos_ui = WelbeBex_Coordinates.WorldToCanvas(spawnedPos);
            m_RectTransform.anchoredPosition = spawnedPos_ui;
            Vector3 localPosition = m_RectTransform.localPosition;
            // Rewrites localPosition from a Vector2, which sets the local z to 0 after anchoring.
            m_RectTransform.localPosition = new Vector2(localPosition.x, localPosition.y);
            m_RectTransform.localScale = Vector3.one;

            m_Text.text = string.Empty;

            // Reads targetOdds, so SetValue must already have been called.
            createOddsRange();

            finished = false;

            m_status.Transition(ENUM_STATUS.ROLLING);
        }


        private void createOddsRange()
        {
            oddsRange.Clear();

             oddsRangeIndex = 0;
             displayValue = 0;

            // Examples: targetOdds 20 gives [20], 30 gives [30], 40 gives [30, 40], and 80 gives
            // [30, 50, 80].
            if (targetOdds <= FIRST_ODDS_STEP)
            {
                oddsRange.Add(targetOdds);
            }
            else 
            {
                oddsRange.Add(FIRST_ODDS_STEP);

                if (targetOdds <= SECOND_ODDS_STEP)
                {
                    oddsRange.Add(targetOdds);
                }
                else
                {
                    oddsRange.Add(SECOND_ODDS_STEP);
                    oddsRange.Add(targetOdds);
                }
            }
        }

        public override void Release()
        {
            // FADE_OUT drives the text alpha to 0, so it is restored to 1 for the next spawn.
            Color color = this.m_Text.color;
            color.a = 1;
            this.m_Text.color = color;
            this.onEnd = null;

            // Stops the roll sound started with order 6, in case the award is released mid-roll.
            SingletonMono<WelbeBex_SoundManager>.Instance.StopSoundByOrder(6);

            base.Release();
        }

        public void SetValue(int bet, int targetOdds, int minOdds, int maxOdds, bool isLocal)
        {
            this.isLocal = isLocal;
            this.bet = bet;
            this.targetOdds = targetOdds;
            this.minOdds = minOdds;
            this.maxOdds = maxOdds;
        }

        private void onStateEntry()
        {
            switch (m_status.Current)
            {
                case ENUM_STATUS.ROLLING:
                    onRolling();
                    break;

                case ENUM_STATUS.SCALE:
                    onScale();
                    break;

                case ENUM_STATUS.FADE_OUT:
                    onFadeOut();
                    break;
            }
        }

        private void onRolling()
        {
	        // The sound depends on the stage: the first stop plays MATH_MINUS_1BET, the second
	        // MATH_MINUS_30BETS, and any later stop MATH_COUNTING.
	        ENUM_SFX_ID sfxID = oddsRangeIndex <= 0 ? 
		        ENUM_SFX_ID.MATH_MINUS_1BET : oddsRangeIndex == 1 ? 
		        ENUM_SFX_ID.MATH_MINUS_30BETS : ENUM_SFX_ID.MATH_COUNTING;

	        SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(sfxID, 6, isLocal ? 0 : -0.25f, true);

            // Reads the current stop and then advances the index. With bet 10 and targetOdds 80,
            // the targets are 300, 500 and 800.
            targetValue = oddsRange[oddsRangeIndex++] * bet;

            // Reaching the full payout marks this as the last stage and clamps targetValue to
            // targetOdds times bet.
            if (targetValue >= targetOdds * bet)
            {
                finished = true;
                targetValue = targetOdds * bet;
            }

            // Starts from the current displayValue so each stage continues from where the previous
            // one stopped.
            smoothValue = new SmoothValue(displayValue, ROLLING_SPEED, 1.0f, 0.5f);
            smoothValue.SetTargetValue(targetValue);
        }

        private void onScale()
        {
	        // The index was already advanced, so 1 means the first stop just finished and 2 the
	        // second; anything else plays MATH_SUM_1.
	        ENUM_SFX_ID sfxID = oddsRangeIndex == 1 ? 
		        ENUM_SFX_ID.MATH_30BETS : oddsRangeIndex == 2 ?
		        ENUM_SFX_ID.MATH_SUM : ENUM_SFX_ID.MATH_SUM_1;

	        SingletonMono<WelbeBex_SoundManager>.Instance.StopSoundByOrder(6);
	        SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(sfxID, isLocal ? 0 : -0.25f);

	        // Grows to 1.5 in 0.15 s and yoyos back. With the 0.25 s lead and the 0.5 s hold,
	        // onScaleEnd follows about 1.05 s after SCALE begins.
	        Tween t1 = m_RectTransform.DOScale(1.5f, 0.15f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);

            DOTween.Sequence()
                .AppendInterval(0.25f)
                .Append(t1)
                .AppendInterval(0.5f)
                .OnComplete(onScaleEnd);
        }

        private void onScaleEnd()
        {
	        if (finished)
	        {
		        // An index above 2 means three stops were used, which happens only when targetOdds
		        // exceeds 50.
		        ENUM_SFX_ID sfxID = oddsRangeIndex > 2 ? 
			        ENUM_SFX_ID.MATH_COUNT_JACKPOT : ENUM_SFX_ID.MATH_COUNT_PAY;

		        SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(sfxID, isLocal ? 0 : -0.25f);
		        m_status.Transition(ENUM_STATUS.FADE_OUT);
	        }

	        else
	        {
		        m_status.Transition(ENUM_STATUS.ROLLING);
	        }
        }

        private void onFadeOut()
        {
            m_Text.DOFade(0, 0.5f).OnComplete(OnCallback);
        }

        private void OnCallback()
        {
            // onEnd runs before Recycle because Release, reached through the recycle callback,
            // sets onEnd to null.
            if (this.onEnd != null)
            {
                this.onEnd();
            }

            this.Recycle();
        }
    }
}
