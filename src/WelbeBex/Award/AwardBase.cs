/*
 * Base class for pooled award effects. A subclass calls Recycle when its effect ends, which passes
 * the award to whatever onRecycle callback its spawner set. Release and OnDestroy clear that
 * callback, so Recycle does nothing until a spawner sets it again.
 */
using UnityEngine;

namespace WelbeBex.Award
{
    public abstract class AwardBase : MonoBehaviour
    {
        public delegate void RecycleCallback(AwardBase award);

        public enum ENUM_AWARD_TYPE
        {
            COMMON,
            UI
        }

        public ENUM_AWARD_TYPE AwardType;

        public RecycleCallback onRecycle;

        public virtual void Initialize() { }


        public virtual void Release()
        {
            this.onRecycle = null;
        }

        public void Recycle()
        {
            if (onRecycle != null)
            {
                onRecycle(this);
            }
        }

        public virtual void OnDestroy()
        {
            this.onRecycle = null;
        }
    }
}
