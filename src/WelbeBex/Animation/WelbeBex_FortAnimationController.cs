using Utility;

namespace WelbeBex
{
    /// <summary>
    /// The cannon's look: its body and muzzle play the clips "body" and "muzzle" of the cannon's
    /// group, such as "cannon_fast".
    /// </summary>
    public class WelbeBex_FortAnimationController
    {
        private WelbeBex_SpriteAnimation m_Body;
        private WelbeBex_SpriteAnimation m_Muzzle;

        public WelbeBex_FortAnimationController(WelbeBex_SpriteAnimation body, WelbeBex_SpriteAnimation muzzle)
        {
            m_Body = body;
            m_Muzzle = muzzle;
        }

        public void ChangeCannon(string cannon)
        {
            WelbeBex_AnimationDatabase db = SingletonMono<WelbeBex_AnimationDatabase>.Instance;
            m_Body.SetClip(db.GetAnimationClip(cannon, "body"), null);
            m_Muzzle.SetClip(db.GetAnimationClip(cannon, "muzzle"), null);
        }

        public void Hide(bool isHide)
        {
            if (m_Body.spriteRenderer != null)
                m_Body.spriteRenderer.enabled = !isHide;
            if (m_Muzzle.spriteRenderer != null)
                m_Muzzle.spriteRenderer.enabled = !isHide;
        }
    }
}
