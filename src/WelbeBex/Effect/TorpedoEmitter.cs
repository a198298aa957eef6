/*
 * Shows, hides and fires the torpedo emitter animation by switching its GameObject and animator.
 */
using UnityEngine;

namespace WelbeBex.Effect
{
    public class TorpedoEmitter : MonoBehaviour
    {
        public Animator _animator;

        public void Show(bool isOn)
        {
            // The active state is changed only when it differs, so calling Show repeatedly with
            // the same value does not restart the animator.
            if (this.gameObject.activeSelf != isOn)
            {
                // Rebind is called before deactivating so the emitter shows again in its default
                // animator state and not partway through the "up" animation.
                if (!isOn) _animator.Rebind();
                this.gameObject.SetActive(isOn);
            }
        }

        public void OnDestroy()
        {
            _animator = null;
        }

        public void Fire()
        {
            _animator.SetTrigger("up");
        }
    }
}
