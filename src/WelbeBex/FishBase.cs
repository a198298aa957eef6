/*
 * Base class for one fish. Its scene object is borrowed from the fish system's pool, and a small
 * state machine controls its life. The constructor starts in IDLE. OnStateEntry ties the transform
 * to states: entering MOVING from IDLE takes a transform from the pool, entering IDLE or DEAD
 * returns it, and entering GETTING or DYING runs subclass hooks. DoUpdate dispatches each frame to
 * the update for the current state. The path behavior reports the end of the route through
 * OnMoveDone, which drops the fish back to IDLE. Listeners hear about spawn, despawn and every
 * state entry through the public actions.
 */
using UnityEngine;
using DG.Tweening;
using Image = UnityEngine.UI.Image;
using WelbeBex.Effect;
using WelbeBex.PathScript;
using Utility;

namespace WelbeBex
{
    public abstract class FishBase
    {
        #region Type
        [System.Serializable]
        public enum enumFishKind
        {
            // 0 ~ 127 is normal fishes
            NONE = -1,
            FISH_NORNAL_MIN = 0,
            FISH_NEMO = 1,
            FISH_BUTTERFLY = 2,
            FISH_PUFFERFISH = 3,
            FISH_SEASNAIL = 4,
            FISH_FLATFISH = 5,
            FISH_LOBSTER = 6,
            FISH_SAILFISH = 7,
            FISH_OCTOPUS = 8,
            FISH_ANGLEFISH = 9,
            FISH_SEATURTLE = 10,
            FISH_SAWTOOTHSHARK = 11,
            FISH_MANTARAY = 12,
            FISH_GIANT_NEMO = 13,
            FISH_GIANT_BUTTERFLY = 14,
            FISH_GIANT_PUFFERFISH = 15,
            FISH_SHARK = 16,
            FISH_KILLERWHALE = 17,
            FISH_GOLDEN_NEMO = 18,
            FISH_GOLDEN_BUTTERFLY = 19,
            FISH_GOLDEN_PUFFER_FISH = 20,
            FISH_GOLDEN_KILLER_WHALE = 21,
            FISH_GOLDEN_SHARK = 22,
            FISH_HUMPBACKWHALE = 23,
            FISH_KRAKEN_TACO = 24,
            FISH_KRAKEN_CRAB = 25,
            FISH_KRAKEN_CRYSTAL = 26,
            FISH_KRAKEN_CROCODILEM = 27,
            FISH_KRAKEN_DRAGON = 28,
            FISH_KRAKEN_LOBSTERGENERAL = 29,
            FISH_KRAKEN_TIGERSHARK = 30,
            FISH_KRAKEN_LASERJELLYFISH = 31,
            FISH_KRAKEN_GIANTSQUID = 32,
            FISH_BONUS_BOMB_CRAB = 33,
            FISH_BONUS_TORPEDO_CRAB = 34,
            FISH_BONUS_ELECTRO_JELLYFISH = 35,
            FISH_BONUS_DRILL_CRAB = 36,

            // 128 ~ 140 is frozen fishes (fish kind | 128)
            FISH_FROZEN_NORNAL_MIN = 128,
            FISH_FROZEN_NEMO = 129,
            FISH_FROZEN_BUTTERFLY,
            FISH_FROZEN_PUFFERFISH,
            FISH_FROZEN_SEASNAIL,
            FISH_FROZEN_FLATFISH,
            FISH_FROZEN_LOBSTER,
            FISH_FROZEN_SAILFISH,
            FISH_FROZEN_OCTOPUS,
            FISH_FROZEN_ANGLEFISH,
            FISH_FROZEN_SEATURTLE,
            FISH_FROZEN_SAWTOOTHSHARK,
            FISH_FROZEN_MANTARAY,

            /// <summary>
            /// This evaluates to 141.
            /// </summary>
            TOTAL = FISH_FROZEN_MANTARAY + 1,

            /// <summary>
            /// Other names. The big fish run from the giant nemo up to, not including, the krakens.
            /// The layer names follow the kinds in order; the four that share the top band are the
            /// four bonus fish, and the three boss layers are the lobster general, the tiger shark
            /// and the laser jellyfish, whose levels come in that order.
            /// </summary>
            ORG_BUFFALO_FISH = FISH_GIANT_NEMO,
            TREE_BLUE_FISH = FISH_KRAKEN_TACO,
            /// <summary>
            /// The alias names restart at 0 and count up one by one, so Fish_XinX is 23,
            /// Fish_FTRIAL is 36 and Fish_Boss3 is 31. Each alias shares its value with the kind of
            /// the same number.
            /// </summary>
            Fish_JM = 0, Fish_CC, Fish_XC, Fish_HB, Fish_SZ, Fish_BM, Fish_CY, Fish_QY, Fish_ZY, Fish_DL,
            Fish_HG, Fish_HWZ, Fish_LQ, Fish_LY, Fish_QJ, Fish_KJ, Fish_WG, Fish_FW, Fish_GLW, Fish_MGY,
            Fish_BL, Fish_BETA, Fish_XM, Fish_XinX,
            Fish_BS = FISH_BONUS_BOMB_CRAB, Fish_ZX, Fish_BOOMCRAB, Fish_FTRIAL,
            Fish_KT = FISH_KRAKEN_LOBSTERGENERAL, Fish_Q, Fish_Boss3,
        }

        /// <summary>
        /// FishType produces this value by shifting the kind right by 7 bits: 0 for kinds below 128
        /// and 1 for the frozen range.
        /// </summary>
        public enum ENUM_FISH_TYPE
        {
            NONE = 0,
            FROZEN = 1,
        }

        [System.Serializable]
        public enum enumFishState
        {
            IDLE,
            MOVING,
            GETTING,
            DYING,
            DEAD,

            DELAY_GETTING,
        }

        [System.Serializable]
        public struct sFishInfo
        {
            public enumFishKind Kind;
            public int SID;
            public float StartTime;
            public float EndTime;
        }
        #endregion

        public const float BONUS_SPAWN_LIMIT_TIME = 340f;

        public System.Action<FishBase> onSpawnAction;
        public System.Action<FishBase> onDespawnAction;
        public System.Action<enumFishState> onStateChanged;

        public sFishInfo Info { get { return m_FishInfo; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// True if at least one collider child lies inside the screen rectangle. It is false with
        /// no transform, no colliders, or colliders switched off by ToggleCollision.
        /// </summary>
        public bool IsInside
        {
            get
            {
                if (m_Transform == null)
                    return false;

                if (m_Colliders == null || !m_Colliders.gameObject.activeSelf)
                    return false;

                int childCount = m_Colliders.childCount;
                for (int i = 0; i < childCount; ++i)
                    if (IsInsideScreen(m_Colliders.GetChild(i).position))
                        return true;

                return false;
            }
        }

        public bool isAlive { get { return m_isAlive; } set { m_isAlive = value; } }
        public bool isSpawned { get { return m_isSpawned; } }
        public bool isKilled { get { return m_isKilled; } }
        public bool isBlocked { get { return m_isBlocked; } }

        protected Transform     m_Transform;
        protected Transform     m_Colliders;
        protected FishEffectController m_EffectCtrl;
        protected FishPathBehavior m_PathBehav;

        protected WelbeBex_FishSystem m_FishSystem;
        protected sFishInfo m_FishInfo;
        /// <summary>
        /// Its entry action is OnStateEntry (set in the constructor), which branches on Current and
        /// Last to decide spawning, despawning and subclass hooks.
        /// </summary>
        protected WelbeBex_StateMachine<enumFishState> m_State;
        protected Vector3 m_OriginScale;
        protected BlastData m_BlastData;
        protected bool          m_isAlive;
        protected bool          m_isSpawned;
        protected bool          m_isKilled;
        protected bool          m_isBlocked;
        protected int           m_layerOrder;
        /// <summary>
        /// Holds the game time of the previous DoUpdate. Since it starts at 0, the first _deltaTime
        /// equals the whole gameTime.
        /// </summary>
        float _gameTime;
        protected float _deltaTime;

        protected FishIdentifier m_FishIdentifier;

        /// <summary>
        /// No transform is taken here; the fish gets its scene object only when it first enters
        /// MOVING.
        /// </summary>
        public FishBase(sFishInfo info, float startTime, PathData pathData, WelbeBex_FishSystem fishSystem)
        {
            m_FishInfo = info;

            m_isAlive = false;
            m_isSpawned = false;
            m_isKilled = false;

            m_PathBehav = new FishPathBehavior(this, pathData, OnMoveDone);
            m_FishSystem = fishSystem;

            m_State.OnEntryAction = OnStateEntry;
            m_State.Transition(enumFishState.IDLE);
        }

        /// <summary>
        /// Steps run in order: effects are cancelled, the transform goes back to the pool, the path
        /// is released, then DEAD is entered. The listeners are cleared last, so unless the fish
        /// was already DEAD, the despawn and state-change listeners still hear about it.
        /// </summary>
        public virtual void Release()
        {
            if (m_EffectCtrl != null)
            {
                m_EffectCtrl.CancelEffect();
                m_EffectCtrl = null;
            }

            Despawn();

            if (m_PathBehav != null)
            {
                m_PathBehav.Release();
                m_PathBehav = null;
            }

            m_BlastData = null;
            m_FishIdentifier = null;

            m_State.Transition(enumFishState.DEAD);

            onSpawnAction = null;
            onDespawnAction = null;
            onStateChanged = null;
        }

        /// <summary>
        /// This does nothing until the fish has a transform, so a fish not yet spawned cannot be
        /// moved to syncTime.
        /// </summary>
        public virtual void Sync(float syncTime)
        {
            if(m_Transform != null && m_PathBehav != null)
            {
                m_PathBehav.Sync(syncTime);
            }
        }

        /// <summary>
        /// DELAY_GETTING and DEAD have no update work, so a fish in either state stays still until
        /// something else changes its state.
        /// </summary>
        public void DoUpdate(float gameTime)
        {
            _deltaTime = gameTime - _gameTime;
            _gameTime = gameTime;

            switch(m_State.Current)
            {
                case enumFishState.IDLE:
                    UpdateIdle(gameTime);
                    break;
                case enumFishState.MOVING:
                    UpdateMoving(gameTime);
                    break;
                case enumFishState.GETTING:
                    UpdateGetting(gameTime);
                    break;
                case enumFishState.DYING:
                    UpdateDying(gameTime);
                    break;
                case enumFishState.DEAD:
                    break;
            }
        }

        public void OnGet()
        {
            m_State.Transition(enumFishState.GETTING);
        }

        public void OnDelayGet()
        {
            m_State.Transition(enumFishState.DELAY_GETTING);
        }

        /// <summary>
        /// While MOVING, the path behavior handles the exit; in any other state the fish is
        /// released at once.
        /// </summary>
        public void GoOut()
        {
            if(m_State.Current == enumFishState.MOVING)
            {
                m_PathBehav.GoOut();
                return;
            }

            Release();
        }

        /// <summary>
        /// It reuses the current transform, or takes one from the pool and records its scale.
        /// Entering DELAY_GETTING then marks the fish as not alive.
        /// </summary>
        public void Respawn(Vector3 pos)
        {
            if(m_Transform == null)
            {
                m_Transform = m_FishSystem.SpawnFish(Info);
                if(m_Transform != null)
                    m_OriginScale = m_Transform.localScale;
            }

            if(m_Transform == null)
            {
                Utility.Debug.Log("failed to respawn fish: " + Info.SID, Utility.Debug.ENUM_LOG_MODE.WARNING);
            }

            m_Transform.position = pos;

            m_State.Transition(enumFishState.DELAY_GETTING);
        }

        /// <summary>
        /// Only the heading comes from startPos; the fish is placed at destPos. For example, start
        /// (0,0) and destination (10,0) give Atan2(0,-10) = 180, so z = 270 - 180 = 90; a
        /// destination of (0,10) gives z = 180.
        /// </summary>
        public void SetPosition(Vector3 startPos, Vector3 destPos)
        {
            if(m_Transform == null)
            {
                UnityEngine.Debug.LogError("[TM] Fish kind: " + m_FishInfo.Kind + " {transform == null}.");
                m_State.Transition(enumFishState.DEAD);
                return;
            }

            // compute the angle
            float x = destPos.x - startPos.x;
            float y = destPos.y - startPos.y;
            float z = 270 - Mathf.Atan2(y, -x) * Mathf.Rad2Deg;    // clockwise

            m_Transform.localRotation = Quaternion.Euler(0f, 0f, z);

            m_Transform.localPosition = destPos;
        }

        /// <summary>
        /// The mask keeps the low 7 bits, so frozen kinds share the normal tag. For example,
        /// FISH_FROZEN_LOBSTER (134) gives "fish_6", kind 23 gives "fish_17", and NONE (-1) gives
        /// "fish_127".
        /// </summary>
        public static string FishTag(enumFishKind kind)
        {
            int idx = (int)kind & 0x7F;
            if (idx == 23) idx = 17; // alias of humpbackwhale
            return "fish_" + idx;
        }

        /// <summary>
        /// Because of the arithmetic shift, NONE (-1) gives -1, which is not a named member.
        /// </summary>
        public static ENUM_FISH_TYPE FishType(enumFishKind kind)
        {
            int type = ((int)kind) >> 7;
            return (ENUM_FISH_TYPE)type;
        }

        public void ApplyEffect(ENUM_FISH_EFFECT_TYPE effect)
        {
            if(m_EffectCtrl != null)
            {
                m_EffectCtrl.ApplyEffect(effect);
            }
        }

        public virtual void ToggleAnimation(bool isOn)
        {

        }

        /// <summary>
        /// Returns the collider child nearest to origin in XY among those on screen. It returns
        /// null when the colliders are switched off or none is on screen.
        /// </summary>
        public Transform GetFocusedTransform(Vector2 origin)
        {
            if (m_Colliders.gameObject.activeSelf)
            {
                int focusIdx = -1;
                float nearest = int.MaxValue;
                int childCount = m_Colliders.childCount;
                for (int i = 0; i < childCount; ++i)
                {
                    if (!IsInsideScreen(m_Colliders.GetChild(i).position))
                        continue;
                    float newDist = Vector2.Distance(m_Colliders.GetChild(i).position, origin);
                    if (newDist < nearest)
                    {
                        focusIdx = i;
                        nearest = newDist;
                    }
                }

                if (focusIdx >= 0 && focusIdx < childCount)
                {
                    return m_Colliders.GetChild(focusIdx);
                }
            }

            return null;
        }

        /// <summary>
        /// The rectangle is 1280 by 690, centred on the origin, and its edges count as inside.
        /// Positions passed as Vector3 lose their z value.
        /// </summary>
        public static bool IsInsideScreen(Vector2 pos)
        {
            return pos.x >= -640f && pos.x <= 640f && pos.y >= -345f && pos.y <= 345f;
        }

        public void SetBlastData(BlastData data)
        {
            if(data == null)
            {
                throw new System.Exception("Fish Base: failed to set blast data");
            }

            m_BlastData = data;
        }

        public void AssignLayerOrder(int layerOrder)
        {
            m_layerOrder = layerOrder;
        }

        /// <summary>
        /// This is ignored once the fish is not alive, so colliders of a caught or dead fish cannot
        /// be switched back on.
        /// </summary>
        public void ToggleCollision(bool toggle)
        {
            if (m_Colliders != null && isAlive)
                m_Colliders.gameObject.SetActive(toggle);
        }

        public void ToggleBlocked(bool toggle)
        {
            m_isBlocked = toggle;
        }

        public virtual void FadeIn(float duration = 1f)
        {

        }

        public virtual void FadeOut(float duration = 1f)
        {

        }

        public void SetKill()
        {
            m_isKilled = true;
        }

        /// <summary>
        /// Only a fish that is still alive fades out; collision is switched off in both cases.
        /// </summary>
        public void Leave()
        {
            ToggleCollision(false);
            if (isAlive)
                FadeOut(2.5f);
        }

        protected abstract void UpdateIdle(float gameTime);
        protected abstract void UpdateMoving(float gameTime);
        protected abstract void UpdateGetting(float gameTime);
        protected abstract void UpdateDying(float gameTime);

        protected abstract void ToDying();

        /// <summary>
        /// Clearing m_isAlive makes later ToggleCollision calls do nothing.
        /// </summary>
        protected virtual void ToGetting()
        {
            m_isAlive = false;
        }
        protected virtual void ToDelayGetting()
        {
            m_isAlive = false;
        }

        /// <summary>
        /// The new fish is parked at x = 2048, outside the ±640 screen range, so IsInside stays
        /// false until the path moves it. A null result from the pool throws.
        /// </summary>
        private void Spawn()
        {
            m_Transform = m_FishSystem.SpawnFish(m_FishInfo);
            if(m_Transform == null)
            {
                throw new System.Exception("Failed to spawn fish");
            }

            m_isSpawned = true;
            m_Transform.localPosition = new Vector3(2048f, 0f, 0f);
        }

        /// <summary>
        /// This does nothing when no transform is held, so Release and the DEAD entry can both call
        /// it.
        /// </summary>
        private void Despawn()
        {
            if (m_Transform != null)
            {
                // The scale is restored before pooling so the next fish using this transform
                // starts at the size captured when it was taken from the pool.
                m_Transform.localScale = m_OriginScale;
                m_FishSystem.RecycleFish(m_Transform);

                m_Transform = null;
                m_isSpawned = false;
            }
        }

        /// <summary>
        /// Spawning happens only on an IDLE-to-MOVING entry. ToGetting runs only when entering from
        /// MOVING or DELAY_GETTING, and ToDying only from GETTING; ToDelayGetting runs on every
        /// such entry. onStateChanged fires after these side effects on each entry.
        /// </summary>
        protected void OnStateEntry()
        {
            if(m_FishIdentifier != null)
                m_FishIdentifier.fishState = m_State.Current;

            switch(m_State.Current)
            {
                case enumFishState.IDLE:
                    if(m_State.Last != enumFishState.IDLE)
                    {
                        Despawn();
                        OnDespawned();
                    }
                    break;
                case enumFishState.MOVING:
                    if(m_State.Last == enumFishState.IDLE)
                    {
                        Spawn();
                        OnSpawned();
                    }
                    break;
                case enumFishState.GETTING:
                    if( m_State.Last == enumFishState.MOVING ||
                        m_State.Last == enumFishState.DELAY_GETTING)
                        ToGetting();
                    break;
                case enumFishState.DYING:
                    if (m_State.Last == enumFishState.GETTING)
                        ToDying();
                    break;
                case enumFishState.DEAD:
                    if(m_State.Last != enumFishState.DEAD)
                    {
                        Despawn();
                        OnDespawned();
                    }
                    break;
                case enumFishState.DELAY_GETTING:
                    ToDelayGetting();
                    break;
            }

            if (onStateChanged != null)
                onStateChanged(m_State.Current);
        }

        /// <summary>
        /// Dropping to IDLE when the path ends returns the transform to the pool and notifies the
        /// despawn listeners.
        /// </summary>
        protected virtual void OnMoveDone()
        {
            m_State.Transition(enumFishState.IDLE);
        }

        /// <summary>
        /// The scale is recorded after the transform leaves the pool, so Despawn can put it back.
        /// The FishIdentifier component is optional, while the colliders child and the
        /// FishEffectController are used without null checks.
        /// </summary>
        protected virtual void OnSpawned()
        {
            m_Colliders = m_Transform.FindChild("colliders");
            m_Colliders.gameObject.SetActive(true);

            m_EffectCtrl = m_Transform.GetComponent<FishEffectController>();
            m_EffectCtrl.Initialize();

            m_OriginScale = m_Transform.localScale;

            m_isAlive = true;
            m_isBlocked = false;

            m_FishIdentifier = m_Transform.GetComponent<FishIdentifier>();
            if (m_FishIdentifier != null)
                m_FishIdentifier.fishState = m_State.Current;

            if (onSpawnAction != null)
                onSpawnAction(this);
        }

        protected virtual void OnDespawned()
        {
            if (m_EffectCtrl != null)
                m_EffectCtrl.CancelEffect();

            if (onDespawnAction != null)
                onDespawnAction(this);
        }
    }
}
