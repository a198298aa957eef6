/*
 * Spawns and recycles the pooled UI award effects: coin bursts, plain and rolling payout text,
 * win-money tips and flame bonus items. Each spawn method takes an instance from one pool by
 * prefab name, sets its fields, starts it with Initialize or MoveTo, and assigns OnRecycle as its
 * callback. OnRecycle releases the award and despawns it unless its type is COMMON. In a coin
 * burst, only the last coin reports finishing; that produces the win tip and, for the local
 * player, a credit-change event. The pool is created in Start and dropped in OnDestroy.
 */
using Utility;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WelbeBex.Event;
using WelbeBex.UI;

namespace WelbeBex.Award
{
    public class WelbeBex_AwardManager : SingletonMono<WelbeBex_AwardManager>
    {
        private WelbeBex_Pool m_UiAwardPool;

        /// <summary>
        /// One cached WaitForSeconds is reused for every coin delay instead of allocating one per
        /// coin.
        /// </summary>
        private readonly WaitForSeconds COIN_DELAY_SPAWNED_TIME = new WaitForSeconds(0.055f);

        void Start()
        {
            this.m_UiAwardPool = new WelbeBex_Pool("UI Award Pool");
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();

            this.m_UiAwardPool.Release();
            this.m_UiAwardPool = null;
        }

        public void SpawnCoins(Vector2 spawnedPos, Vector2 recyclePos, FishBase.enumFishKind fishKind, BlastData data)
        {
            int coinCount = GetCoinCount(fishKind);

            // Remote players get a third of the coins, never fewer than 1. So 15 becomes 5 and 2
            // becomes 1, and an unlisted fish kind gives 0 coins locally but 1 remotely.
            coinCount = data.IsLocal ? coinCount : Mathf.Max(1, coinCount / 3);

            StartCoroutine(SpawnCoinsInternal(spawnedPos, recyclePos, coinCount, data));
        }

        private IEnumerator SpawnCoinsInternal(Vector2 spawnedPos, Vector2 recyclePos, int count, BlastData data)
        {
            string prefabName = data.IsLocal ? "golden_coin" : "silver_coin";

            if (data.IsLocal)
            {
                // Three sound tiers: fewer than 5 coins, 5 to 14, and 15 or more. Remote bursts
                // use a separate set of sounds played at -0.25.
                ENUM_SFX_ID sfxID = count < 5 ? ENUM_SFX_ID.AWARD_PAYOUT : count >= 15 ? ENUM_SFX_ID.AWARD_PAYOUT_3 : ENUM_SFX_ID.AWARD_PAYOUT_2; 
                SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(sfxID);
            }
            else
            {
                ENUM_SFX_ID sfxID = count < 5 ? ENUM_SFX_ID.GIRL_01_ANALSYT : count >= 15 ? ENUM_SFX_ID.GIRL_03_ANALSYT : ENUM_SFX_ID.GIRL_02_ANALSYT;
                SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(sfxID, -0.25f);
            }
                


            // Coins appear 0.055 s apart, so a 15-coin burst takes about 0.83 s to finish
            // spawning.
            for (int i = 0; i < count; i++)
            {
                CoinAward coin = m_UiAwardPool.Spawn<CoinAward>(prefabName);
                coin.spawnedPos = spawnedPos;
                coin.recyclePos = recyclePos;
                coin._blastData = data;
                // Initialize comes after the fields are set because entering JUMP immediately
                // reads spawnedPos.
                coin.Initialize();

                coin.onRecycle = OnRecycle;
                // Only the last coin gets OnCoinFinished, so each burst produces one tip and one
                // credit event; a count of 0 produces neither.
                if (i == count - 1)
                {
                    coin.onFinished += OnCoinFinished;
                }

                yield return COIN_DELAY_SPAWNED_TIME;
            }
        }

        /// <summary>
        /// Unlisted fish kinds fall to the default and return 0.
        /// </summary>
        private int GetCoinCount(FishBase.enumFishKind fishKind)
        {
            switch(fishKind)
            {
                case FishBase.enumFishKind.FISH_NORNAL_MIN:
                case FishBase.enumFishKind.FISH_NEMO:
                case FishBase.enumFishKind.FISH_BUTTERFLY:
                    return 1;

                case FishBase.enumFishKind.FISH_PUFFERFISH:
                case FishBase.enumFishKind.FISH_SEASNAIL:
                case FishBase.enumFishKind.FISH_FLATFISH:
                case FishBase.enumFishKind.FISH_LOBSTER:
                    return 2;

                case FishBase.enumFishKind.FISH_SAILFISH:
                case FishBase.enumFishKind.FISH_OCTOPUS:
                case FishBase.enumFishKind.FISH_ANGLEFISH:
                    return 3;

                case FishBase.enumFishKind.FISH_SEATURTLE:
                case FishBase.enumFishKind.FISH_SAWTOOTHSHARK:
                case FishBase.enumFishKind.FISH_MANTARAY:
                    return 5;

                case FishBase.enumFishKind.FISH_GIANT_NEMO:
                case FishBase.enumFishKind.FISH_GIANT_BUTTERFLY:
                case FishBase.enumFishKind.FISH_GIANT_PUFFERFISH:
                case FishBase.enumFishKind.FISH_GOLDEN_NEMO:
                case FishBase.enumFishKind.FISH_GOLDEN_BUTTERFLY:
                case FishBase.enumFishKind.FISH_GOLDEN_PUFFER_FISH:
                case FishBase.enumFishKind.FISH_GOLDEN_KILLER_WHALE:
                case FishBase.enumFishKind.FISH_GOLDEN_SHARK:
                    return 10;

                case FishBase.enumFishKind.FISH_SHARK:
                case FishBase.enumFishKind.FISH_KILLERWHALE:
                case FishBase.enumFishKind.FISH_HUMPBACKWHALE:
                    return 15;

                default:
                    return 0;
            }
        }

        public TextAward SpawnTextAward(int playerID, int odds, int bet, Vector2 spawnedPos, ENUM_AWARD_TEXT_TYPE textType)
        {
            // RED maps to txtAward_01, BLUE to txtAward_02, and any other text type to
            // txtAward_03.
            string prefabName = textType == ENUM_AWARD_TEXT_TYPE.TEXT_RED ? "txtAward_01" : textType == ENUM_AWARD_TEXT_TYPE.TEXT_BLUE ? "txtAward_02" : "txtAward_03";

            int value = odds * bet;

            TextAward award = m_UiAwardPool.Spawn<TextAward>(prefabName);
            // When CAMERA_REVERSE is set, the award is turned 180 degrees about z; every spawn
            // method below does the same.
            float angle = WelbeBexGlobal.CAMERA_REVERSE ? 180f : 0f;
            award.transform.rotation = Quaternion.Euler(0f, 0f, angle);
            award.spawnedPos = spawnedPos;
            award.SetValue(value.ToString());
            award.Initialize();

            award.onRecycle = OnRecycle;
            return award;
        }

        public RollTextAward SpawnRollTextAward(int playerID, int targetOdds, int minOdds, int maxOdds, int bet, Vector2 spawnedPos, FishBase.enumFishKind fishKind)
        {
            // An award counts as local only when playerID equals the game data's LocalPlayerID;
            // this choice drives the prefab, sound pan and sound choices.
            bool isLocal = playerID == SingletonMono<WelbeBex_GameData>.Instance.LocalPlayerID;

            string prefabName = isLocal ? "rollTxtAward_01" : "rollTxtAward_02";

            RollTextAward award = m_UiAwardPool.Spawn<RollTextAward>(prefabName);
            float angle = WelbeBexGlobal.CAMERA_REVERSE ? 180f : 0f;
            award.transform.rotation = Quaternion.Euler(0f, 0f, angle);
            award.spawnedPos = spawnedPos;
            // SetValue must come before Initialize, which builds the odds stops from targetOdds.
            award.SetValue(bet, targetOdds, minOdds, maxOdds, isLocal);
            award.Initialize();

            award.onRecycle = OnRecycle;
            return award;
        }

        public void SpawnWinMoneyTips(int playerID, int value, ENUM_AWARD_TEXT_TYPE textType)
        {
            if (textType == ENUM_AWARD_TEXT_TYPE.TEXT_RED)
                SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_RECYCLE_COIN);
            else
                SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_RECYCLE_COIN, -0.25f);


            string prefabName = textType == ENUM_AWARD_TEXT_TYPE.TEXT_RED ? "winMoneyTips_01" : "winMoneyTips_02";

            UIPlayerInfo uiPlayer = WelbeBex_UISystem.Instance.GetUIPlayer(playerID);

            WinMoneyTips tips = m_UiAwardPool.Spawn<WinMoneyTips>(prefabName);
            float angle = WelbeBexGlobal.CAMERA_REVERSE ? 180f : 0f;
            tips.transform.rotation = Quaternion.Euler(0f, 0f, angle);
            // The tip's start and end points come from that player's UI panel, not from the hit
            // position.
            tips.spawnedPos = uiPlayer.tipsSpawnedPos;
            tips.targetPos = uiPlayer.tipsTargetPos;
            tips.SetValue("+" + value);
            tips.Initialize();

            tips.onRecycle = OnRecycle;
        }


        public void CreateFlameOdds(int playerID, int value, Vector3 position)
        {
            FlameItem item = m_UiAwardPool.Spawn<FlameItem>("flameOdds");
            float angle = WelbeBexGlobal.CAMERA_REVERSE ? 180f : 0f;
            item.transform.rotation = Quaternion.Euler(0f, 0f, angle);
            item.SetValue(value, FlameItem.ENUM_FLAME_ITEM_TYPE.ODDS);
            // Odds items fly to the flame menu's left position; CreateFlameTime sends time items
            // to the right position.
            item.MoveTo(WelbeBex_Coordinates.WorldToCanvas(position), WelbeBex_UISystem.Instance.GetFlameMenu().LeftPosition);

            item.onRecycle = OnRecycle;
        }

        public void CreateFlameTime(int playerID, int value, Vector3 position)
        {
            FlameItem item = m_UiAwardPool.Spawn<FlameItem>("flameTime");
            float angle = WelbeBexGlobal.CAMERA_REVERSE ? 180f : 0f;
            item.transform.rotation = Quaternion.Euler(0f, 0f, angle);
            // Integer division drops the remainder, so 5500 shows and credits 5.
            item.SetValue(value / 1000, FlameItem.ENUM_FLAME_ITEM_TYPE.TIME);
            item.MoveTo(WelbeBex_Coordinates.WorldToCanvas(position), WelbeBex_UISystem.Instance.GetFlameMenu().RightPosition);

            item.onRecycle = OnRecycle;
        }

        private void OnCoinFinished(BlastData data)
        {
	        // No tip or credit for null data or for bullet types ordered after BULLET_TYPE_LARGE.
	        if (data == null || data.BulletType > ENUM_BULLET_TYPE.BULLET_TYPE_LARGE)
		        return;


	        // The tip shows Bet times Odds; for example, bet 10 at odds 30 shows +300. Local
	        // blasts use red, others blue.
	        this.SpawnWinMoneyTips(data.Player, data.Bet * data.Odds, data.IsLocal ? ENUM_AWARD_TEXT_TYPE.TEXT_RED : ENUM_AWARD_TEXT_TYPE.TEXT_BLUE);

	        if (data.IsLocal)
	        {
		        WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_LOCAL_PLAYER_CREDIT_CHANGED, null, (data.Bet * data.Odds));
	        }
        }

        private void OnRecycle(AwardBase award)
        {
            // Release runs first so the award's callbacks and visual state are reset before it
            // returns to the pool. COMMON awards are only released.
            award.Release();

            if (award.AwardType == AwardBase.ENUM_AWARD_TYPE.COMMON)
            {
            }
            else if (m_UiAwardPool != null)
            {
                m_UiAwardPool.Despawn(award.transform);
            }

        }
    }
}
