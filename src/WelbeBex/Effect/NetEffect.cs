/*
 * Plays the expanding net sprite where a shot lands and returns it to the "Effect Pool" spawn pool
 * when the animation ends. Explode resets the sprite, fades it in while scaling it up, then fades
 * it out. The sequence's OnComplete calls Recycle, and OnDestroy calls Recycle as well.
 */
using DG.Tweening;
using UnityEngine;

namespace WelbeBex.Effect
{
    public class NetEffect : MonoBehaviour
    {
        const string POOL_NAME = "Effect Pool";
        PathologicalGames.SpawnPool _pool;
        readonly Color TransparentColor = new Color(1, 1, 1, 0);

        public Transform _transform;
        public SpriteRenderer _spriteRenderer;

        void Start()
        {
            // The pool is looked up in Start, so Recycle does nothing until Start has run or after
            // OnDestroy has cleared it.
            _pool = PathologicalGames.PoolManager.Pools[POOL_NAME];
        }

        public void OnDestroy()
        {
            Recycle();
            _pool = null;
            _transform = null;
            _spriteRenderer = null;
        }

        public void Explode()
        {
            // The sprite starts hidden and at zero scale because pooled nets return holding the
            // end state of their last run.
            _spriteRenderer.color = TransparentColor;
            _transform.localScale = Vector3.zero;

            Tween anim1 = _spriteRenderer.DOFade(1, 0.35f);
            Tween anim2 = _transform.DOScale(0.75f, 0.35f).SetEase(Ease.OutQuad);
            Tween anim3 = _spriteRenderer.DOFade(0, 0.35f);

            // The fade-in and the scale-up run together for 0.35 s, then the fade-out runs for
            // 0.35 s, so Recycle runs 0.7 s after Explode.
            DOTween.Sequence()
                .Append(anim1)
                .Join(anim2)
                .Append(anim3)
                .OnComplete(Recycle);
        }

        public void Recycle()
        {
            // The IsSpawned check means a net that has already been despawned is not despawned a
            // second time when both the tween and OnDestroy call Recycle.
            if (_pool != null && _pool.IsSpawned(transform))
            {
                _pool.Despawn(transform);
            }
        }
    }
}
