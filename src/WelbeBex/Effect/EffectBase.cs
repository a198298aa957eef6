using System;

namespace WelbeBex.Effect
{
    /// <summary>
    /// An effect on one fish, run by its FishEffectController: Initialize starts it, Update runs each
    /// frame, and it raises onFinished when it has played out. Release stops it early.
    /// </summary>
    public abstract class EffectBase
    {
        public Action<EffectBase> onFinished;

        public abstract void Initialize();

        public abstract void Update(float deltaTime);

        public virtual void Release()
        {
        }
    }
}
