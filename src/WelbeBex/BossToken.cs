/*
 * Runs a pooled award token for a player. Show resets its rotation (180° when the camera is
 * reversed), scale and position. It then restarts the effect animation, loads the token clip named
 * after the notification value, and grows the token after a short delay. Move and MoveOut tween it
 * across the UI. End returns it to the award pool when the scheduled timer fires or when it is
 * called directly.
 */
using UnityEngine;
using System;
using DG.Tweening;
using PathologicalGames;

namespace WelbeBex
{
    public class BossToken : MonoBehaviour
    {
        public RectTransform rectTransform;
        public iG_UImageAnimation m_aniEfft;
        public iG_UImageAnimation m_aniToken;

        /// <summary>
        /// Player index recorded by each Show call.
        /// </summary>
        protected int _player;

        public void OnDestroy()
        {
            DOTween.Kill(m_aniToken.transform, false);
            
            rectTransform = null;
            m_aniEfft = null;
            m_aniToken = null;
        }

        public void Show(int player, BonusNotification.ENUM_NOTIFICATION notification)
        {
            // Returns the token to its pool after 120 s. Each Show replaces any earlier scheduled End.
            CancelInvoke("End");
            Invoke("End", 120);

            _player = player;

            float fZAxisAngle = WelbeBexGlobal.CAMERA_REVERSE ? 180 : 0;
            rectTransform.rotation = Quaternion.Euler(0, 0, fZAxisAngle);
            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;

            // The token starts at zero scale and stays invisible until the delayed scale-up.
            m_aniToken.transform.localScale = Vector3.zero;

            if (!m_aniEfft.gameObject.activeSelf)
            {
                m_aniEfft.gameObject.SetActive(true);
            }
            m_aniEfft.ResetToBeginningAndPlay(false);
            // The enum name, lowercased, picks the clip from the "king_token" set.
            SetTokenImgAniPlay(notification.ToString().ToLower());

            var _scaleTween = m_aniToken.transform.DOScale(1f, 1f);
            var _seqence = DOTween.Sequence();
            // Waits 0.5 s, then scales over 1 s, so the token reaches full size 1.5 s after Show.
            _seqence.AppendInterval(0.5f).Append(_scaleTween);
        }

        public void Move(Vector2 pos)
        {
            // Eases out over 0.75 s; MoveOut uses 0.5 s with DOTween's default ease.
            rectTransform.DOLocalMove(pos, 0.75f, false).SetEase(Ease.OutQuad);
        }

        public void MoveOut(Vector2 pos)
        {
            rectTransform.DOLocalMove(pos, 0.5f, false);
        }

        public void End()
        {
            // The spawn check keeps the timer and a direct End call from despawning the same token
            // twice.
            if (PoolManager.Pools["UI Award Pool"].IsSpawned(transform))
            {
                PoolManager.Pools["UI Award Pool"].Despawn(transform);
            }
        }

        void SetTokenImgAniPlay(string clipName)
        {
            var clipData = Utility.SingletonMono<WelbeBex_AnimationDatabase>.Instance.GetAnimationClip("king_token", clipName);
            // Kept disabled while the loop flag, hide flag and frames are replaced and the sprite
            // list rebuilt.
            m_aniToken.enabled = false;
            m_aniToken.loop = clipData.Loop;
            m_aniToken.m_bHideWhenEnd = clipData.HideWhenEnd;
            m_aniToken.frames = clipData.Sprites;
            m_aniToken.RebuildSpriteList();
            m_aniToken.enabled = true;
        }
    }
}
