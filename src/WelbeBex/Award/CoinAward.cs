/*
 * Animates one coin in a payout burst. Initialize hooks the state machine's entry callback and
 * enters JUMP, which drops the coin near spawnedPos and bounces it before entering MOVE. MOVE
 * flies and shrinks the coin toward recyclePos. When that ends, onFinished receives the blast data
 * and Recycle hands the coin back through onRecycle. Release restores the scale and the NONE state
 * so a pooled coin starts fresh.
 */
using Utility;
using UnityEngine;
using DG.Tweening;
using System;

namespace WelbeBex.Award
{
    public class CoinAward : AwardBase
    {
        private enum ENUM_STATUS
        {
            NONE = 0,
            JUMP = 1,
            MOVE = 2
        }

        /// <summary>
        /// The scale Release restores. onMove shrinks the coin to 0.4, so a reused coin would
        /// otherwise start small.
        /// </summary>
        private readonly Vector3 INIT_SCALE = new Vector3(0.5f, 0.5f, 1.0f);

        [HideInInspector]
        public Vector2 spawnedPos;
        [HideInInspector]
        public Vector2 recyclePos;

        public RectTransform _rectTransform;
        public BlastData _blastData;
        public float jumpHeight = 100;

        private WelbeBex_StateMachine<ENUM_STATUS> _status;

        public Action<BlastData> onFinished;

        public override void Initialize()
        {
            base.Initialize();

            // The entry callback is assigned before the first Transition so that entering JUMP can
            // dispatch to onJump.
            _status.OnEntryAction = new WelbeBex_StateMachine<ENUM_STATUS>.Action(OnStateEntry);
            _status.Transition(ENUM_STATUS.JUMP);
        }

        public override void Release()
        {
            base.Release();

            this.onFinished = null;
            this._rectTransform.localScale = INIT_SCALE;
            // Returning to NONE lets the next Initialize's Transition to JUMP be a real state
            // change for a reused coin.
            this._status.Transition(ENUM_STATUS.NONE);
        }

        private void OnStateEntry()
        {
            switch (_status.Current)
            {
                case ENUM_STATUS.JUMP:
                    onJump();
                    break;

                case ENUM_STATUS.MOVE:
                    onMove();
                    break;
            }
        }

        private void onMove()
        {
            Tween tweenMove = _rectTransform.DOMove(recyclePos, 0.65f)
                .SetEase(Ease.OutQuad)
                .OnUpdate( () =>
                    {
                        // DOMove works in world space, so each frame the local z is pinned back to
                        // 0 while x and y follow the tween.
                        Vector3 currentLocalPosition = _rectTransform.localPosition;
                        _rectTransform.localPosition = new Vector3(currentLocalPosition.x, currentLocalPosition.y, 0);
                    } ) ;

            Tween tweenScale = _rectTransform.DOScale(0.4f, 0.55f).SetEase(Ease.OutQuad);

            // The scale is joined to the 0.65 s move and runs for 0.55 s of it, then a 0.5 s hold
            // follows, so EndMove fires about 1.15 s after MOVE begins.
            DOTween.Sequence()
                .Append(tweenMove)
                .Join(tweenScale)
                .AppendInterval( 0.5f )
                .OnComplete( EndMove );
        }

        private void EndMove()
        {
            if( onFinished != null )
            {
                // onFinished runs before Recycle because Release, reached through the recycle
                // callback, sets onFinished to null.
                onFinished( this._blastData );
            }

            this.Recycle();
        }

        private void onJump()
        {
            // Scatters each coin up to 30 units around spawnedPos so coins in one burst do not
            // land on the same point.
            _rectTransform.localPosition = spawnedPos + UnityEngine.Random.insideUnitCircle * 30;

            Vector3 currentPosition = _rectTransform.localPosition;

            // With jumpHeight 100 and a start y of 0, the coin rises to 100, drops to -66.7 and
            // settles at 66.7, spending 0.3 s on each leg. A 0.15 s pause follows, so MOVE starts
            // 1.05 s after JUMP.
            Tween move1 = _rectTransform.DOLocalMoveY(currentPosition.y + jumpHeight, 0.3f).SetEase(Ease.OutQuad);
            Tween move2 = _rectTransform.DOLocalMoveY(currentPosition.y - jumpHeight / 1.5f, 0.3f);
            Tween move3 = _rectTransform.DOLocalMoveY(currentPosition.y + jumpHeight / 1.5f, 0.3f);

            DOTween.Sequence()
                .Append(move1)
                .Append(move2)
                .Append(move3)
                .AppendInterval(0.15f)
                .OnComplete(() =>
                {
                    _status.Transition(ENUM_STATUS.MOVE);
                });
        }
    }
}
