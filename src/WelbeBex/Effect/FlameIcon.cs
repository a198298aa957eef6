/*
 * Plays the flame-cannon icon for one player. The icon appears large at the world origin, shrinks
 * in, flies to that player's fort, then grows again and fades out. Once the DOTween sequence
 * completes, the icon hands its transform to recycleCallback, which the owner sets so the icon
 * goes back to the pool. While the object is active, the inner icon spins.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Utility;

namespace WelbeBex.Effect
{
    public class FlameIcon : MonoBehaviour
    {
        [SerializeField] private Transform selfTransform;
        [SerializeField] private Transform iconTransform;
        [SerializeField] private SpriteRenderer iconRenderer;

        public float rotateSpeed = 60;
        public float maxSize = 10;

        /// <summary>
        /// Set by the spawner (the effect manager assigns its pool Recycle). If it is null, Recycle
        /// does nothing and the icon stays where it is.
        /// </summary>
        public Action<Transform> recycleCallback;


        void Update()
        {
            // Transform.Rotate takes degrees, so with rotateSpeed 60 the icon turns once every 6
            // seconds.
            iconTransform.Rotate(Vector3.forward, Time.deltaTime * rotateSpeed);
        }

        public void PlayAnimation(int playerID)
        {
            // The state is reset here because pooled icons come back still holding the scale and
            // alpha of their last run.
            selfTransform.position = Vector3.zero;
            selfTransform.localScale = Vector3.one * maxSize;
            iconRenderer.color = Color.white;

            // The fort position is read once, so if the fort moves during the sequence the icon
            // still flies to where the fort was.
            Vector3 fortPos = WelbeBex_FortSystem.Instance.GetFort(playerID).transform.position;

            Tween appear = selfTransform.DOScale(1, 0.7f);
            Tween flyBy = selfTransform.DOMove(fortPos, 1);
            Tween dissolve = selfTransform.DOScale(maxSize, 0.7f);
            Tween fadeout = iconRenderer.DOFade(0, 0.7f);

            /* Timeline
             *      appear                       fade out
             * |-- 2s ------- 1s --- flyBy 1s -- 1.5s -------|
             *      3         4          5
             *                + -------- 5.8 ---------
             */
            DOTween.Sequence()
                .AppendInterval(2)
                .Append(appear)
                .AppendInterval(1)
                .Append(flyBy)
                .AppendInterval(1.5f)
                .Append(dissolve)
                .Join(fadeout)
                .OnComplete(Recycle);
        }

        private IEnumerator PlaySound()
        {
            yield return new WaitForSeconds(2.7f);
            SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.FLAME_GUN_CHANGED);
        }

        public void Recycle() 
        {
            // The callback gets the root transform, so the whole icon object is despawned.
            if (recycleCallback != null)
                recycleCallback(transform);
        }
    }
}
