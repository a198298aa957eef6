using System.Collections.Generic;
using UnityEngine;
using WelbeBex.Effect;
using WelbeBex.PathScript;

namespace WelbeBex
{
    /// <summary>
    /// Owns the fish of the running level and its game clock. Update moves the clock on and lets each
    /// fish act for the new time; fish spawn from the "Fish Pool" by their tag when their path starts.
    /// </summary>
    public class WelbeBex_FishSystem : GameSystemBase
    {
        /// <summary>
        /// A server time further than this from the local clock moves the clock and every fish.
        /// </summary>
        private const float SYNC_THRESHOLD = 1f;

        /// <summary>
        /// AI paths end when the fish leaves the screen; this is only a bound.
        /// </summary>
        private const float AI_PATH_MAX_TIME = 600f;

        private static WelbeBex_FishSystem _instance = null;

        private List<FishBase> m_FishList;
        private Dictionary<int, FishBase> m_FishBySID;
        private List<FishBase> m_Finished;
        private HashSet<FishBase> m_Spawned;
        private FishNotifier m_Notifier;
        private FishLayerManager m_Layers;
        private WelbeBex_Pool m_FishPool;
        private float m_LocalGameTime;

        public WelbeBex_FishSystem()
        {
            _instance = this;
        }

        public static WelbeBex_FishSystem Instance
        {
            get { return _instance; }
        }

        public float LocalGameTime
        {
            get { return m_LocalGameTime; }
        }

        public override void Initialize()
        {
            m_FishList = new List<FishBase>();
            m_FishBySID = new Dictionary<int, FishBase>();
            m_Finished = new List<FishBase>();
            m_Spawned = new HashSet<FishBase>();
            m_Notifier = new FishNotifier();
            m_Layers = new FishLayerManager();
            m_FishPool = new WelbeBex_Pool("Fish Pool");
            m_LocalGameTime = 0f;
        }

        public override void Release()
        {
            Cleanup();
            if (_instance == this)
                _instance = null;
        }

        /// <summary>
        /// Releases every fish: on screen ones go back to the pool.
        /// </summary>
        public void Cleanup()
        {
            FishBase[] all = m_FishList.ToArray();
            m_FishList.Clear();
            m_FishBySID.Clear();
            m_Spawned.Clear();
            m_Finished.Clear();
            // The list is empty first, so the fish's own DEAD reports are not kept.
            for (int i = 0; i < all.Length; i++)
                all[i].Release();
            m_Notifier.Cleanup();
            m_Layers.ClearLayer();
        }

        public override void Update(float deltaTime)
        {
            m_LocalGameTime += deltaTime;

            FishBase[] all = m_FishList.ToArray();
            for (int i = 0; i < all.Length; i++)
                all[i].DoUpdate(m_LocalGameTime);

            // A line fish is done once its path time is over; AI fish report their own end.
            for (int i = 0; i < all.Length; i++)
            {
                if (!all[i].isSpawned && m_LocalGameTime > all[i].Info.EndTime && m_FishList.Contains(all[i]) && !m_Finished.Contains(all[i]))
                    m_Finished.Add(all[i]);
            }

            // A finished fish is already back in the pool; it is only dropped, so what it still
            // has running (a boss's bonus notice) keeps its blast data.
            for (int i = 0; i < m_Finished.Count; i++)
                Remove(m_Finished[i]);
            m_Finished.Clear();

            m_Notifier.Update(m_LocalGameTime);
        }

        /// <summary>
        /// Sets the game clock from the server's script time. The first time (isInit), or when the
        /// clocks are more than SYNC_THRESHOLD apart, every fish on screen is put where it should be
        /// at that time.
        /// </summary>
        public void SetServerTime(float serverTime, bool isInit)
        {
            if (!isInit && Mathf.Abs(serverTime - m_LocalGameTime) <= SYNC_THRESHOLD)
                return;

            m_LocalGameTime = serverTime;
            for (int i = 0; i < m_FishList.Count; i++)
                m_FishList[i].Sync(serverTime);
            m_Notifier.SetGameTime(serverTime);
        }

        /// <summary>
        /// Makes the fish of a level script and their notices.
        /// </summary>
        public void CreateFishToPlay(List<PathData> vecScript)
        {
            for (int i = 0; i < vecScript.Count; i++)
            {
                PathData path = vecScript[i];
                CreateFish(path, path.SID);
                for (int n = 0; n < path.FishCount; n++)
                    m_Notifier.AddNotification(path.DelayTime + n * path.FishIntervalTime, (FishBase.enumFishKind)path.FishKind);
            }
            m_Notifier.SortNotifications();
        }

        /// <summary>
        /// Makes path.FishCount fish on the path, with SIDs from sid up. A SID already in play is
        /// replaced.
        /// </summary>
        public void CreateFish(PathData path, int sid)
        {
            int count = path.FishCount < 1 ? 1 : path.FishCount;
            for (int n = 0; n < count; n++)
            {
                FishBase.sFishInfo info;
                info.Kind = (FishBase.enumFishKind)path.FishKind;
                info.SID = sid + n;
                info.StartTime = path.DelayTime + n * path.FishIntervalTime;
                LinePath line = path as LinePath;
                info.EndTime = line != null
                    ? info.StartTime + line.TimeCountArray[line.TimeCountArray.Length - 1]
                    : info.StartTime + AI_PATH_MAX_TIME;

                FishBase old;
                if (m_FishBySID.TryGetValue(info.SID, out old))
                {
                    Remove(old);
                    old.Release();
                }

                FishBase fish = NewFish(info, path);
                fish.AssignLayerOrder(m_Layers.GetFishLayerOrder(info.Kind));
                fish.onSpawnAction = OnFishSpawned;
                fish.onStateChanged = state => OnFishStateChanged(fish, state);
                m_FishList.Add(fish);
                m_FishBySID[info.SID] = fish;
            }
        }

        private FishBase NewFish(FishBase.sFishInfo info, PathData path)
        {
            float t = info.StartTime;
            if (FishBase.FishType(info.Kind) == FishBase.ENUM_FISH_TYPE.FROZEN)
                return new FrozenFish(info, t, path, this);
            switch (info.Kind)
            {
                case FishBase.enumFishKind.FISH_KRAKEN_DRAGON: return new Dragon(info, t, path, this);
                case FishBase.enumFishKind.FISH_KRAKEN_LOBSTERGENERAL: return new LobsterKing(info, t, path, this);
                case FishBase.enumFishKind.FISH_KRAKEN_TIGERSHARK: return new TigerShark(info, t, path, this);
                case FishBase.enumFishKind.FISH_KRAKEN_LASERJELLYFISH: return new JellyfishKing(info, t, path, this);
                case FishBase.enumFishKind.FISH_BONUS_BOMB_CRAB: return new BombFish(info, t, path, this);
                case FishBase.enumFishKind.FISH_BONUS_TORPEDO_CRAB: return new TorpedoFish(info, t, path, this);
                case FishBase.enumFishKind.FISH_BONUS_ELECTRO_JELLYFISH: return new ElectricJellyFish(info, t, path, this);
            }
            if (info.Kind <= FishBase.enumFishKind.FISH_MANTARAY)
                return new SmallFish(info, t, path, this);
            return new BigFish(info, t, path, this);
        }

        private void OnFishSpawned(FishBase fish)
        {
            m_Spawned.Add(fish);
        }

        /// <summary>
        /// A fish back to IDLE after it was on screen has finished its path, and one that is DEAD
        /// is gone; both leave the level on the next Update.
        /// </summary>
        private void OnFishStateChanged(FishBase fish, FishBase.enumFishState state)
        {
            bool done = state == FishBase.enumFishState.DEAD
                || (state == FishBase.enumFishState.IDLE && m_Spawned.Contains(fish));
            if (done && m_FishList.Contains(fish) && !m_Finished.Contains(fish))
                m_Finished.Add(fish);
        }

        private void Remove(FishBase fish)
        {
            m_FishList.Remove(fish);
            m_Spawned.Remove(fish);
            FishBase known;
            if (m_FishBySID.TryGetValue(fish.Info.SID, out known) && known == fish)
                m_FishBySID.Remove(fish.Info.SID);
        }

        private FishBase Find(int sid)
        {
            FishBase fish;
            return m_FishBySID.TryGetValue(sid, out fish) ? fish : null;
        }

        /// <summary>
        /// A fish that the server says is already dead never shows.
        /// </summary>
        public void BlockFish(short sid)
        {
            FishBase fish = Find(sid);
            if (fish != null)
            {
                fish.ToggleBlocked(true);
                fish.SetKill();
            }
        }

        /// <summary>
        /// Kills a fish by the server's blast reply. A fish on screen and alive is caught: bombs,
        /// torpedoes, frozen and electric shots hold it until their bonus lets it go, other bullets
        /// catch it at once. Returns null when no fish on screen can be caught (not found, not yet
        /// or no longer on screen, or caught already); such a fish is only marked killed.
        /// </summary>
        public FishBase KillFish(int sid, BlastData data, ENUM_BULLET_TYPE bulletType)
        {
            FishBase fish = Find(sid);
            if (fish == null)
                return null;

            fish.SetKill();
            if (!fish.isSpawned || !fish.isAlive || fish.transform == null)
                return null;

            fish.SetBlastData(data);
            switch (bulletType)
            {
                case ENUM_BULLET_TYPE.BULLET_BOMB:
                case ENUM_BULLET_TYPE.BULLET_TORPEDO:
                case ENUM_BULLET_TYPE.BULLET_FROZEN:
                case ENUM_BULLET_TYPE.BULLET_ELECTRIC:
                    fish.OnDelayGet();
                    break;
                default:
                    fish.OnGet();
                    break;
            }
            return fish;
        }

        /// <summary>
        /// Flashes the fish a bullet hit, before the server's reply says whether they die.
        /// </summary>
        public void HitFish(ENUM_BULLET_TYPE bulletType, short[] fishes)
        {
            if (fishes == null)
                return;
            for (int i = 0; i < fishes.Length; i++)
            {
                FishBase fish = Find(fishes[i]);
                if (fish != null && fish.isAlive)
                    fish.ApplyEffect(ENUM_FISH_EFFECT_TYPE.FLASH);
            }
        }

        /// <summary>
        /// The fish with this SID if it is alive and on screen, else null.
        /// </summary>
        public FishBase FocusFish(int fishSID)
        {
            return GetFishInScene(fishSID, true, true);
        }

        /// <summary>
        /// The live fish of this kind on screen, oldest first.
        /// </summary>
        public FishBase[] FocusFish(FishBase.enumFishKind fishKind)
        {
            List<FishBase> list = new List<FishBase>();
            if (fishKind == FishBase.enumFishKind.NONE)
                return list.ToArray();
            for (int i = 0; i < m_FishList.Count; i++)
            {
                FishBase fish = m_FishList[i];
                if (fish.Info.Kind == fishKind && fish.isAlive && fish.IsInside)
                    list.Add(fish);
            }
            return list.ToArray();
        }

        public FishBase GetFishInScene(int fishSID, bool isAlive, bool isInside)
        {
            FishBase fish = Find(fishSID);
            if (fish == null || fish.transform == null)
                return null;
            if (isAlive && !fish.isAlive)
                return null;
            if (isInside && !fish.IsInside)
                return null;
            return fish;
        }

        /// <summary>
        /// At the end of a level every fish turns off its colliders and swims out; fish not yet on
        /// screen are dropped.
        /// </summary>
        public void CallFishesLeave()
        {
            FishBase[] all = m_FishList.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                all[i].Leave();
                all[i].GoOut();
            }
        }

        public void InitFishNotification()
        {
            m_Notifier.SetGameTime(m_LocalGameTime);
        }

        /// <summary>
        /// A copy of the fish's prefab ("fish_N" by its kind), named for the fish.
        /// </summary>
        public Transform SpawnFish(FishBase.sFishInfo info)
        {
            Transform t = m_FishPool.Spawn(FishBase.FishTag(info.Kind));
            if (t == null)
                return null;
            FishIdentifier id = t.GetComponent<FishIdentifier>();
            if (id != null)
            {
                id.fishKind = info.Kind;
                id.SID = info.SID;
                id.isBonus = FishBase.FishType(info.Kind) == FishBase.ENUM_FISH_TYPE.FROZEN
                    || (info.Kind >= FishBase.enumFishKind.FISH_BONUS_BOMB_CRAB && info.Kind <= FishBase.enumFishKind.FISH_BONUS_DRILL_CRAB);
            }
            return t;
        }

        public void RecycleFish(Transform fish)
        {
            m_FishPool.Despawn(fish);
        }
    }
}
