/*
 * Owns the four player forts, the bullet pool and the five bonus controllers (bomb, electric,
 * frozen, torpedo, flame), and connects them to network messages and input events. Local shots are
 * checked by CheckShoot, turned into a bullet code, sent as a shoot request and then spawned from
 * the pool. Remote shots arrive through Cmd_SyncPlayerShoot and are spawned through the matching
 * fort. Every bullet code is recorded in m_syncBulletList so repeated sync messages are ignored,
 * and codes are dropped again through the recycle and error callbacks. Player joins and leaves are
 * applied by Update every two seconds, by comparing the latest server player list with the last
 * applied one. Initialize must run before any other member, and SetLocalPlayer must run before
 * anything that reads the local user.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeBex.Data;
using WelbeBex.Event;

using Utility;

namespace WelbeBex {
    /// <summary>
    /// the fort system
    /// </summary>
    public class WelbeBex_FortSystem : GameSystemBase, IEventListener {
        #region constant
        /// <summary>
        /// Fixed seat count. It sizes the fort array and both status arrays, and Initialize expects
        /// at least this many children under the fort list object.
        /// </summary>
        private const int MAX_FORT_COUNT = 4;

        /// <summary>
        /// the max bullet that the player could shoot
        /// </summary>
        private const int MAX_BULLET_SPAWNED = 20;

        /// <summary>
        /// the max bullet id - 0001 ~ 0500
        /// </summary>
        private const int MAX_BULLET_ID = 500;

        /// <summary>
        /// the initial bullet id
        /// </summary>
        private const int INIT_BULLET_ID = 1;

        /// <summary>
        /// every 2 seconds would sync the players entering/leaving the game
        /// </summary>
        private const int GAME_SYNC_PLAYER_THRESHOLD = 2;
        #endregion // constant

        #region private member
        /// <summary>
        /// Set by the constructor and cleared by Release, so Instance is null before construction
        /// and after Release.
        /// </summary>
        private static WelbeBex_FortSystem _instance = null;

        /// <summary>
        /// forts
        /// </summary>
        private Fort[] m_FortList;

        /// <summary>
        /// the bullet id
        /// </summary>
        private int m_BulletID = INIT_BULLET_ID;

        /// <summary>
        /// the out of screen position of sea
        /// </summary>
        private readonly Vector3 OUTSIDE_POSITION = new Vector3(-2048, 0, 0);

        /// <summary>
        /// bullets spawned
        /// </summary>
        private WelbeBex_Pool m_BulletPool;

        /// <summary>
        /// user data
        /// </summary>
        private WelbeBex_LocalUser m_LocalUser;

        /// <summary>
        /// bonus controllers
        /// </summary>
        private WelbeBex_BombBonusController m_BombBonusCtrl;

        /// <summary>
        /// Each bonus controller gets this system in its constructor. It is cleaned up as a whole
        /// by Cleanup and CleanupBonusState, and per seat by InactiveFort.
        /// </summary>
        private WelbeBex_ElectricBonusController m_ElectricBonusCtrl;

        private WelbeBex_FrozenBonusController m_FrozenBonusCtrl;

        private WelbeBex_TorpedoBonusController m_TorpedoBonusCtrl;

        private WelbeBex_FlameBonusController m_FlameBonusCtrl;

        /// <summary>
        /// players are controlled by game system
        /// </summary>
        private bool[] m_GameFortStatus;

        /// <summary>
        /// the record
        /// </summary>
        private bool[] m_GameFortStatusRecord;

        /// <summary>
        /// the counter to Sync players entering/leaving the game
        /// </summary>
        private float m_syncTimer = 0f;

        /// <summary>
        /// the amount of bullets spawned
        /// </summary>
        private int m_BulletSpawnedCount;

        /// <summary>
        /// the sync bullets that others spawned
        /// </summary>
        private Dictionary<int,float> m_syncBulletList;
        #endregion // private member

        #region constructor
        /// <summary>
        /// Each new instance replaces the static singleton, so the most recently constructed system
        /// is the one Instance returns.
        /// </summary>
        public WelbeBex_FortSystem() {
            _instance = this;
        }
        #endregion // constructor

        #region delegate and event handler
        /// <summary>
        /// Raised only from syncPlayers, with the seat index, after that fort has been activated.
        /// </summary>
        public delegate void JoinCallback(int id);
        public event JoinCallback onJoin;

        /// <summary>
        /// Raised only from syncPlayers, with the seat index, after that fort has been deactivated
        /// and its bonus state cleared for that seat.
        /// </summary>
        public delegate void LeaveCallback(int id);
        public event LeaveCallback onLeave;

        /// <summary>
        /// Raised from OnHit for local and remote bullets, after the bullet has exploded.
        /// </summary>
        public delegate void HitCallback(ENUM_BULLET_TYPE bulletType, short[] fishes);
        public event HitCallback onHit;
        #endregion // delegate and event handler

        #region public property
        /// <summary>
        /// Counts local fast and targeted bullets still in flight. SpawnLocalBullet raises it, and
        /// OnRecycle and OnError lower it. CheckShoot refuses new shots once it reaches 20.
        /// </summary>
        public int BulletSpawnedCount {
            get {
                return this.m_BulletSpawnedCount;
            }
            set {
                this.m_BulletSpawnedCount = value;
            }
        }
        /// <summary>
        /// singleton
        /// </summary>
        public static WelbeBex_FortSystem Instance {
            get { return _instance; }
        }
        #endregion // public property

        #region public method

        #region implement of GameSystemBase
        /// <summary>
        /// initialize the fort system
        /// </summary>
        public override void Initialize() {
            // Resets the in-flight count and the sync list before any bullet can be spawned.
            this.m_BulletSpawnedCount = 0;
            this.m_syncBulletList = new Dictionary<int, float>();

            // Each controller receives this system so it can call back into the spawn methods.
            this.m_BombBonusCtrl = new WelbeBex_BombBonusController(this);
            this.m_ElectricBonusCtrl = new WelbeBex_ElectricBonusController(this);
            this.m_FrozenBonusCtrl = new WelbeBex_FrozenBonusController(this);
            this.m_TorpedoBonusCtrl = new WelbeBex_TorpedoBonusController(this);
            this.m_FlameBonusCtrl = new WelbeBex_FlameBonusController(this);

            // Both status arrays start all false, so the first syncPlayers sees no seat change
            // until Cmd_SyncPlayers reports players.
            this.m_GameFortStatus = new bool[MAX_FORT_COUNT];
            this.m_GameFortStatusRecord = new bool[MAX_FORT_COUNT];

            this.m_FortList = new Fort[MAX_FORT_COUNT];
            // Requires the scene to contain Game/FortList with at least four children and
            // Game/Camera with a Camera component. Otherwise Find or GetChild fails here.
            var fortTrans = GameObject.Find ("Game/FortList").transform;
            var camera = GameObject.Find ("Game/Camera").GetComponent<Camera>();
            // Fort i is bound to child i, so the seat index, player ID and child order must match.
            for(var i = 0; i < MAX_FORT_COUNT; i++)
                this.m_FortList[i] = new Fort(i, fortTrans.GetChild(i), this, camera);

            this.m_BulletPool = new WelbeBex_Pool("Bullet Pool");

            // OnEvent handles only these two registered events.
            WelbeBex_EventSystem.Instance.RegisterEvent(ENUM_EVENT_ID.EVENT_CLICK_AUTO_SHOOT_BTN, this);
            WelbeBex_EventSystem.Instance.RegisterEvent(ENUM_EVENT_ID.EVENT_CLICK_CHANGE_CANNON_BTN, this);
        }

        /// <summary>
        /// Full teardown. It releases forts and controllers and clears the singleton, while Cleanup
        /// only resets state for reuse.
        /// </summary>
        public override void Release() {
            for (int i = 0; i < this.m_FortList.Length; i++) {
                if (this.m_FortList[i] != null) {
                    this.m_FortList[i].Release();
                }
            }
            
            // The controllers must still exist here, because they are nulled only below. Calling
            // Release twice would therefore fail at this point.
            this.m_BombBonusCtrl.Cleanup();
            this.m_ElectricBonusCtrl.Cleanup();
            this.m_FrozenBonusCtrl.Cleanup();
            this.m_TorpedoBonusCtrl.Cleanup();
            this.m_FlameBonusCtrl.Cleanup();

            this.m_LocalUser = null;
            this.m_BombBonusCtrl = null;
            this.m_ElectricBonusCtrl = null;
            this.m_FrozenBonusCtrl = null;
            this.m_TorpedoBonusCtrl = null;
            if (this.m_syncBulletList != null) {
                this.m_syncBulletList.Clear();
            }
            this.m_syncBulletList = null;
            // After this, Instance returns null until a new system is constructed.
            _instance = null;
        }
        #endregion // implement of GameSystemBase

        /// <summary>
        /// clean-up
        /// </summary>
        public void Cleanup() {
            // Resets the system between rounds, keeping the same forts, pool and controllers. This
            // is unlike Release, which discards them.
            this.m_BombBonusCtrl.Cleanup();
            this.m_ElectricBonusCtrl.Cleanup();
            this.m_FrozenBonusCtrl.Cleanup();
            this.m_TorpedoBonusCtrl.Cleanup();
            this.m_FlameBonusCtrl.Cleanup();
            for(int i = 0; i < m_FortList.Length; i++) {
                if (this.m_FortList[i] != null) {
                    this.m_FortList[i].Release();
                }
                // InactiveFort releases the fort again, breaks it and clears its per-seat bonus
                // state, so every seat ends up emptied.
                InactiveFort(i);
            }
            this.m_syncBulletList.Clear();
            this.m_syncTimer = 0f;
            // Bullet serials restart at 1 and the in-flight count drops to 0, so CheckShoot allows
            // shooting again straight away.
            this.m_BulletID = INIT_BULLET_ID;
            this.m_BulletSpawnedCount = 0;
            // Fresh all-false arrays mean no seat change is seen until the next Cmd_SyncPlayers
            // reports occupied seats.
            this.m_GameFortStatus = new bool[MAX_FORT_COUNT];
            this.m_GameFortStatusRecord = new bool[MAX_FORT_COUNT];
        }

        /// <summary>
        /// Clears bonus state for every seat without touching the forts, serials or sync list.
        /// </summary>
        public void CleanupBonusState() {
            this.m_BombBonusCtrl.Cleanup();
            this.m_ElectricBonusCtrl.Cleanup();
            this.m_FrozenBonusCtrl.Cleanup();
            this.m_TorpedoBonusCtrl.Cleanup();
            this.m_FlameBonusCtrl.Cleanup();
        }

        /// <summary>
        /// Delegates to each fort's own Reset. Every slot must be filled, which Initialize
        /// guarantees.
        /// </summary>
        public void Reset() { 
            var length = this.m_FortList.Length;
            for ( int i = 0; i < length; i++) {
                this.m_FortList[i].Reset();
            }
        }

        /// <summary>
        /// Player sync runs at most once per threshold, not every frame.
        /// </summary>
        public override void Update(float deltaTime) {
            // Leftover time is dropped when the timer resets. For example, frames of 0.9 seconds
            // reach 2.7, trigger a sync and restart at 0, so the extra 0.7 seconds is lost.
            m_syncTimer += deltaTime;
            if (m_syncTimer >= GAME_SYNC_PLAYER_THRESHOLD) {
                syncPlayers();
                m_syncTimer = 0f;
            }
            // Forts update every frame, after any player sync, so a fort activated this frame also
            // updates this frame.
            var length = this.m_FortList.Length;
            for (int i = 0; i < length; i++) {
                this.m_FortList[i].Update(deltaTime);
            }
        }

        /// <summary>
        /// get the fort by index
        /// </summary>
        /// <returns>the fort</returns>
        /// <param name="index">Index.</param>
        public Fort GetFort(int index) {
            // No range check. An index outside 0..3 throws, unlike ActiveFort and InactiveFort,
            // which check through CheckFortIndex.
            return this.m_FortList[index];
        }

        public Fort GetLocalFort() {
            // Requires SetLocalPlayer to have run first. The local user's ID is used directly as
            // the seat index.
            return this.m_FortList[m_LocalUser.ID];
        }

        /// <summary>
        /// set the player as local user
        /// </summary>
        public void SetLocalPlayer(WelbeBex_LocalUser user) {
            m_LocalUser = user;
            // The user's ID must be a valid seat index (0..3).
            this.m_FortList[m_LocalUser.ID].SetAsLocalPlayer();
        }

        /// <summary>
        /// active the fort at specific position
        /// </summary>
        public void ActiveFort(int index, ENUM_CANNON_TYPE cannon) {
            // Writing both arrays makes the next syncPlayers treat this seat as already present,
            // so it is not entered a second time. If the server later omits the seat, the arrays
            // differ and the fort is deactivated.
            if (CheckFortIndex(index)) {
                this.m_GameFortStatus[index] = true;
                this.m_GameFortStatusRecord[index] = true;
                // The fort enters with the given cannon before it is made visible.
                this.m_FortList[index].Enter(cannon);
                this.m_FortList[index].Hide(false);
            }
        }

        /// <summary>
        /// inactive the fort at specific position
        /// </summary>
        public void InactiveFort(int index) {
            // The status arrays are left unchanged here. Seat presence is driven only by
            // Cmd_SyncPlayers and ActiveFort.
            if (CheckFortIndex(index)) {
                // The fort is released, then broken, then every bonus controller drops its state
                // for this seat only.
                this.m_FortList[index].Release();
                this.m_FortList[index].Break();
                this.m_BombBonusCtrl.Cleanup(index);
                this.m_FrozenBonusCtrl.Cleanup(index);
                this.m_TorpedoBonusCtrl.Cleanup(index);
                this.m_ElectricBonusCtrl.Cleanup(index);
                this.m_FlameBonusCtrl.Cleanup(index);
            }
        }

        /// <summary>
        /// lock all the forts
        /// </summary>
        public void LockAllForts() {
            for (int i = 0; i < this.m_FortList.Length; i++) {
                // Each lock is tagged with the LOCK_SYSTEM reason, so UnlockAllForts lifts only
                // this reason. Locks set for other reasons stay in place.
                this.m_FortList[i].Lock(Fort.ENUM_LOCK_STATUS.LOCK_SYSTEM);
            }
        }

        /// <summary>
        /// unlock all the forts
        /// </summary>
        public void UnlockAllForts() {
            for (int i = 0; i < this.m_FortList.Length; i++) {
                this.m_FortList[i].Unlock(Fort.ENUM_LOCK_STATUS.LOCK_SYSTEM);
            }
        }

        /// <summary>
        /// check whether the local player could shoot
        /// </summary>
        /// <returns><c>true</c>, if shoot was checked, <c>false</c> otherwise.</returns>
        public bool CheckShoot() {
            // The money gate returns 0 when the user's money is within the allowed range, a
            // negative value when it is below the minimum, and a positive value when it is above
            // the maximum.
            int ret = 0;
            if ( (ret = this.m_LocalUser.CheckUserMoneyGate() ) != 0 ) {
                // Any money failure also switches off auto-shoot, so auto mode does not keep
                // retrying.
                WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_TOGGLE_AUTO_SHOOT, this, false);
                if ( ret < 0)
                    TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm, lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.JOINGAME_MONEY_IS_BELOW_MINIMUM));
                else
                    TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm, lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.JOINGAME_MONEY_IS_ABOVE_MAXIMUM));
                
                return false;
            }
            // Checked only after the gate passes. This is the per-shot balance check, with its own
            // error message.
            if (!this.m_LocalUser.CheckUserMoney()) {
                
                WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_TOGGLE_AUTO_SHOOT, this, false);
                TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical, TopViewModel.MessageUI_BtnType.OnlyConfirm, lannelio.GameErrorCode.instance.GetMsg(lannelio.GameErrorCode.ERRORID_COIN_NOT_ENOUGH));
                return false;
            }
            // Reaching the in-flight limit only refuses the shot. No message is shown and
            // auto-shoot stays on.
            if (this.m_BulletSpawnedCount >= MAX_BULLET_SPAWNED)
                return false;
            return true;
        }

        /// <summary>
        /// CheckShoot does not charge. The caller pays through this method once the shot goes
        /// ahead.
        /// </summary>
        public void CostUserCredit() {
            this.m_LocalUser.CostUserCredit();
        }
        
        /// <summary>
        /// auto-shoot
        /// </summary>
        public FishBase GetCannonTarget(int fishSID, FishBase.enumFishKind fishKind) {
            // Looks up the exact fish first. If it is gone, it falls back to the first fish of the
            // same kind, and returns null when neither exists.
            FishBase fish = WelbeBex_FishSystem.Instance.FocusFish(fishSID);
            if ( fish == null) {
                var focusList = WelbeBex_FishSystem.Instance.FocusFish(fishKind);
                if ( focusList != null && focusList.Length > 0) {
                    fish = focusList[0];
                }
            }
            return fish;
        }

        /// <summary>
        /// Looks the fish up by SID only, with no fallback by kind.
        /// </summary>
        public FishBase GetCannonTarget(int fishSID) {
            FishBase fish = WelbeBex_FishSystem.Instance.GetFishInScene(fishSID, true, true);
            return fish;
        }

        public BulletBase SpawnLocalFlameBullet(Vector2 position) {
            // The flame serial comes from the flame controller for the local seat, not from
            // m_BulletID. The cannon type is encoded twice, as in SpawnLocalBullet.
            var serial = this.m_FlameBonusCtrl.GetBulletCode(m_LocalUser.ID);
            var bulletId = serial < 0 ? serial : BulletHelper.Code(m_LocalUser.ID, (int)ENUM_CANNON_TYPE.CANNON_FLAME, (int)ENUM_CANNON_TYPE.CANNON_FLAME, serial);
            // A negative serial from the flame controller returns null before any shoot request is
            // sent, so callers must handle null.
            if (bulletId < 0) {
                Utility.Debug.Log("FortSystem - the flame bullet id is error: "+ bulletId, Utility.Debug.ENUM_LOG_MODE.WARNING);
                return null;
            }
            // Flame shots are sent with bet 0 and focus fish -1.
            SingletonMono<WelbeBex_MainGame>.Instance.Send_shoot_req(0, ENUM_CANNON_TYPE.CANNON_FLAME, ENUM_BULLET_TYPE.BULLET_FLAME, bulletId, position, -1);
            var bullet = m_BulletPool.Spawn<BulletBase>("flameBullet");
            bullet.isLocalPlayer = true;
            bullet.Initialize(bulletId, ENUM_CANNON_TYPE.CANNON_FLAME, ENUM_BULLET_TYPE.BULLET_FLAME, OnRecycle, OnHit, OnError);
            // Flame bullets are recorded in the sync list but are not counted in
            // m_BulletSpawnedCount.
            OnCreateBullet(bulletId);
            return bullet;
        }

        /// <summary>
        /// Not added to the sync list here. Cmd_SyncPlayerShoot records the code after the fort's
        /// Cmd_Shoot, which covers flame.
        /// </summary>
        public BulletBase SpawnRemoteFlameBullet(int bulletCode) {
            var bullet = m_BulletPool.Spawn<BulletBase>("flameBullet");
            bullet.isLocalPlayer = false;
            bullet.Initialize(bulletCode, ENUM_CANNON_TYPE.CANNON_FLAME, ENUM_BULLET_TYPE.BULLET_FLAME, OnRecycle, OnHit, OnError);
            return bullet;
        }

        /// <summary>
        /// spawn the local player's bullet
        /// </summary>
        /// <param name="cannonType">cannon type</param>
        /// <param name="position">the spawn position</param>
        /// <param name="focusFish">FocusFish SID</param>
        public BulletBase SpawnLocalBullet(ENUM_CANNON_TYPE cannonType, Vector2 position, int focusFish) {

            // IDs 1..499 are used. After 499 is issued the counter becomes 500, and the next call
            // resets it to 1, so old codes can recur.
            if (m_BulletID >= MAX_BULLET_ID) {
                m_BulletID = INIT_BULLET_ID;
            }

            // The cannon type fills two fields of the code, and the bullet type is the cannon type
            // cast directly. The two enums are therefore assumed to share values for these
            // cannons.
            var bulletId = BulletHelper.Code(m_LocalUser.ID, (int)cannonType, (int)cannonType, this.m_BulletID);
            // The shoot request is sent with the user's bet before the pool spawn, so a failed
            // spawn below throws after the request has gone out.
            SingletonMono<WelbeBex_MainGame>.Instance.Send_shoot_req(m_LocalUser.Bet, cannonType, (ENUM_BULLET_TYPE)cannonType, bulletId, position, focusFish);
            BulletBase bullet = null;

            // Only fast and targeted cannons have a local prefab here. Any other cannon type
            // leaves bullet null and reaches the throw.
            switch(cannonType) {
                case ENUM_CANNON_TYPE.CANNON_FAST:
                    bullet= m_BulletPool.Spawn<BulletBase>("bullet_01");
                    break;
                case ENUM_CANNON_TYPE.CANNON_TARGETED:
                    bullet = m_BulletPool.Spawn<FocusedBullet>("focusedBullet_01");
                    break;
            }

            if (bullet == null) {
                Utility.Debug.Log("FortSys - failed to spawn bullet: null", Utility.Debug.ENUM_LOG_MODE.ERROR);
                throw new NullReferenceException("FortSys - failed to spawn bullet");
            }

            bullet.isLocalPlayer = true;
            bullet.Initialize(bulletId, cannonType, (ENUM_BULLET_TYPE)cannonType, OnRecycle, OnHit, OnError);
            OnCreateBullet(bulletId);
            // The serial and the in-flight count advance only after a successful spawn and
            // registration.
            this.m_BulletID++;
            this.m_BulletSpawnedCount++;
            return bullet;
        }

        /// <summary>
        /// The bomb code comes from the caller, not from m_BulletID, and the bomb is not counted in
        /// m_BulletSpawnedCount. No shoot request is sent here.
        /// </summary>
        public Bomb SpawnLocalBomb(int bulletCode) {
            var bomb = m_BulletPool.Spawn<Bomb>("bomb");
            if (bomb == null) {
                Utility.Debug.Log("FortSys - failed to spawn bullet: null", Utility.Debug.ENUM_LOG_MODE.ERROR);
                throw new NullReferenceException("FortSys - failed to spawn bullet");
            }
            bomb.isLocalPlayer = true;
            bomb.Initialize(bulletCode, ENUM_CANNON_TYPE.CANNON_BOMB, ENUM_BULLET_TYPE.BULLET_BOMB, OnRecycle, OnHit, OnError);
            OnCreateBullet(bulletCode);
            return bomb;
        }

        /// <summary>
        /// Same pattern as SpawnLocalBomb, using the electric prefab and types.
        /// </summary>
        public Electric SpawnLocalElectric(int bulletCode) {
            var electric = m_BulletPool.Spawn<Electric>("electric");
            if (electric == null) {
                Utility.Debug.Log("FortSys - failed to spawn bullet: null", Utility.Debug.ENUM_LOG_MODE.ERROR);
                throw new NullReferenceException("FortSys - failed to spawn bullet");
            }
            electric.isLocalPlayer = true;
            electric.Initialize(bulletCode, ENUM_CANNON_TYPE.CANNON_ELECTRIC, ENUM_BULLET_TYPE.BULLET_ELECTRIC, OnRecycle, OnHit, OnError);
            OnCreateBullet(bulletCode);
            return electric;
        }

        /// <summary>
        /// Frozen has no projectile. The code is recorded and a blast request is sent at once, with
        /// the given fish SIDs and a zero direction.
        /// </summary>
        public void SpawnLocalFrozen(int bulletCode, short[] fishes) {
            OnCreateBullet(bulletCode);
            SingletonMono<WelbeBex_MainGame>.Instance.Send_blast_req(ENUM_CANNON_TYPE.CANNON_FROZEN, ENUM_BULLET_TYPE.BULLET_FROZEN, bulletCode, fishes, 0f, 0f);
        }

        /// <summary>
        /// Shooting is delegated to the torpedo controller. SpawnLocalTorpedo is expected to be
        /// reached through that controller.
        /// </summary>
        public void PlayerShootTorpedo(Vector2 screenPos) {
            this.m_TorpedoBonusCtrl.Shoot (screenPos);
        }

        public void SpawnLocalTorpedo(int bulletCode, Vector2 targetPos) {
            var fishes = new List<short>();

            // find the target fishes inside the scene to lock
            var hits = Physics2D.CircleCastAll( targetPos, 350f, Vector2.right, 350f, 1 << 10 );
            // Each hit collider is assumed to sit two levels under the object holding
            // FishIdentifier. Bonus fish and colliders outside the screen are skipped.
            if (hits != null) {
                var fishCount = 0;
                var length = hits.Length;

                for (int i = 0; i < length; i++) {
                    var fish = hits[i].transform.parent.parent.GetComponent<FishIdentifier>();
                    if (fish != null && !fish.isBonus && FishBase.IsInsideScreen(hits[i].transform.position)) { 
                        // One fish can have several colliders, so SIDs are de-duplicated. At most
                        // 20 distinct fish are sent.
                        if (fishes.Contains((short)fish.SID)) {
                            continue;
                        }
                        fishes.Add( (short)fish.SID );
                        fishCount++;
                        if (fishCount >= MAX_BULLET_SPAWNED) {
                            break;
                        }
                    }
                }
            }

            // The torpedo is resolved immediately as a blast request with the locked fish list and
            // a zero direction.
            OnCreateBullet(bulletCode);
            SingletonMono<WelbeBex_MainGame>.Instance.Send_blast_req(ENUM_CANNON_TYPE.CANNON_TORPEDO, ENUM_BULLET_TYPE.BULLET_TORPEDO, bulletCode, fishes.ToArray(), 0f, 0f);
        }

        /// <summary>
        /// spawn the remote player's bullet
        /// </summary>
        /// <param name="cannonType">cannon type</param>
        public BulletBase SpawnRemoteBullet(ENUM_CANNON_TYPE cannonType, int bulletCode) {
            // Remote fast bullets use a different prefab (bullet_02) from local ones. Targeted
            // bullets share focusedBullet_01.
            BulletBase bullet = null;

            switch(cannonType) {
                case ENUM_CANNON_TYPE.CANNON_FAST:
                    bullet = m_BulletPool.Spawn<BulletBase>("bullet_02");
                    break;
                case ENUM_CANNON_TYPE.CANNON_TARGETED:
                    bullet = m_BulletPool.Spawn<FocusedBullet>("focusedBullet_01");
                    break;
            }

            // Remote bullets are never counted in m_BulletSpawnedCount, and their codes are
            // recorded by Cmd_SyncPlayerShoot, not here.
            bullet.isLocalPlayer = false;
            bullet.Initialize(bulletCode, cannonType, (ENUM_BULLET_TYPE)cannonType, OnRecycle, OnHit, OnError);

            return bullet;
        }
        /// <summary>
        /// Unlike SpawnRemoteBullet, this method records the code itself.
        /// </summary>
        public Bomb SpawnRemoteBomb(int bulletCode) {
            var bomb = m_BulletPool.Spawn<Bomb>("bomb");
            if (bomb == null) {
                Utility.Debug.Log("FortSys - failed to spawn bullet: null", Utility.Debug.ENUM_LOG_MODE.ERROR);
                throw new NullReferenceException("FortSys - failed to spawn bullet");
            }
            bomb.isLocalPlayer = false;
            bomb.Initialize(bulletCode, ENUM_CANNON_TYPE.CANNON_BOMB, ENUM_BULLET_TYPE.BULLET_BOMB, OnRecycle, OnHit, OnError);
            OnCreateBullet(bulletCode);
            return bomb;
        }

        public Electric SpawnRemoteElectric(int bulletCode) {
            var electric = m_BulletPool.Spawn<Electric>("electric");
            if (electric == null) {
                Utility.Debug.Log("FortSys - failed to spawn bullet: null", Utility.Debug.ENUM_LOG_MODE.ERROR);
                throw new NullReferenceException("FortSys - failed to spawn bullet");
            }
            electric.isLocalPlayer = false;
            electric.Initialize(bulletCode, ENUM_CANNON_TYPE.CANNON_ELECTRIC, ENUM_BULLET_TYPE.BULLET_ELECTRIC, OnRecycle, OnHit, OnError);
            OnCreateBullet(bulletCode);
            return electric;
        }

        /// <summary>
        /// Remote frozen and torpedo only record the code, so later sync messages for it are
        /// ignored. No object is spawned.
        /// </summary>
        public void SpawnRemoteFrozen(int bulletCode) {
            OnCreateBullet(bulletCode);
        }

        public void SpawnRemoteTorpedo(int bulletCode) {
            OnCreateBullet(bulletCode);
        }

        /// <summary>
        /// sync the other player shooting
        /// </summary>
        /// <param name="bulletInfo">the bullet was shot</param>
        public void Cmd_SyncPlayerShoot(BulletInfo bulletInfo) {
            // The decoded array holds the shooter's seat at index 0 and the cannon type at index
            // 2, as used below.
            var bulletDecode = BulletHelper.Decode(bulletInfo.m_BulletCode);

            // 不要重複建立
            if ( FindSyncBullet(bulletInfo.m_BulletCode) ) {
                return;
            }

            // Own shots are already spawned locally, so echoes of them are dropped.
            if ( bulletDecode[0] == this.m_LocalUser.ID) {
                return;
            }

            // Fast, targeted and flame shots are replayed by the shooter's fort, with the tap
            // position and focus fish. Any cannon type not handled here or in the torpedo branch
            // is ignored.
            if (bulletDecode[2] <= (int)ENUM_CANNON_TYPE.CANNON_TARGETED || bulletDecode[2] == (int)ENUM_CANNON_TYPE.CANNON_FLAME) {
                this.m_FortList[bulletDecode[0]].Cmd_Shoot(bulletInfo.m_BulletCode, new Vector2((float)bulletInfo.m_tapX, (float)bulletInfo.m_tapY), bulletInfo.m_FishSID);
                OnCreateBullet(bulletInfo.m_BulletCode);
                return;
            }

            // Torpedo shoot method is different
            if (bulletDecode[2] == (int)ENUM_CANNON_TYPE.CANNON_TORPEDO) {
                this.m_TorpedoBonusCtrl.SyncShoot(bulletInfo.m_BulletCode, new Vector2((float)bulletInfo.m_tapX, (float)bulletInfo.m_tapY));
                OnCreateBullet(bulletInfo.m_BulletCode);
                return;
            }
        }

        /// <summary>
        /// sync the players
        /// </summary>
        /// <param name="playerList"></param>
        public void Cmd_SyncPlayers(List<PlayerInfo> playerList) {
            // Builds a fresh array instead of editing in place. syncPlayers may have made the
            // record array the same object as the status array, and in-place edits would hide the
            // change.
            var tmpStatus = new bool[MAX_FORT_COUNT];
            var playerCount = playerList.Count;
            for (int i = 0; i < playerCount; i++) {
                // Each m_PlayerID must be within 0..3, or the index throws. Duplicate IDs just set
                // the same flag again.
                tmpStatus[(int)playerList[i].m_PlayerID] = true;
            }
            this.m_GameFortStatus = tmpStatus;
        }
        #region bonus

        public void CreateBonusBomb(FishBase fish, int playerID, int bet, int initWin) {
            // Every bonus creator routes by seat. The local player's bonus goes to the normal
            // creator, and any other seat goes to the sync variant.
            if (this.m_LocalUser.ID == playerID) {
                // The as cast yields null when the fish is not a BombFish. The controller then
                // receives null.
                this.m_BombBonusCtrl.CreateBomb(fish as BombFish, playerID, bet, initWin);
            } else {
                m_BombBonusCtrl.CreateSyncBomb(fish as BombFish, playerID, bet, initWin);
            }
        }

        public void CreateBonusElectric(ElectricJellyFish fish, int playerID, int bet, int bulletCode, int initWin) {
            if (this.m_LocalUser.ID == playerID) {
                this.m_ElectricBonusCtrl.CreateElectric(fish, playerID, bet, bulletCode, initWin);
            } else {
                m_ElectricBonusCtrl.CreateSyncElectric(fish, playerID, bet, bulletCode, initWin);
            }
        }

        public void CreateBonusFrozen(FrozenFish fish, int playerID, int bet, int totalKillFishes, int totalOdds) {
            if (this.m_LocalUser.ID == playerID) {
                this.m_FrozenBonusCtrl.CreateFrozen(fish, playerID, bet, totalKillFishes, totalOdds);   
            } else {
                this.m_FrozenBonusCtrl.CreateSyncFrozen(fish, playerID, bet, totalKillFishes, totalOdds);
            }
        }

        public void CreateBonusTorpedo(TorpedoFish fish, int playerID, int bet, int initWin) {
            if (this.m_LocalUser.ID == playerID) {
                this.m_TorpedoBonusCtrl.CreateTorpedo(fish, playerID, bet, initWin);
            } else {
                this.m_TorpedoBonusCtrl.CreateSyncTorpedo(fish, playerID, bet, initWin);
            }
        }

        public void CreateBonusFlame(int playerID, int bet, int bulletCode, int time, int odds) {
            if (this.m_LocalUser.ID == playerID) {
                this.m_FlameBonusCtrl.CreateFlame(playerID, bet, bulletCode, time, odds);
            } else {
                this.m_FlameBonusCtrl.CreateSyncFlame(playerID, bet, bulletCode, time, odds);
            }
        }
        #endregion // bonus

        public void UpdateBonusState( BlastResultInfo blast ) {
            // The bonus is chosen by the cannon type decoded from the blast's bullet code. Codes
            // for fast or targeted cannons fall through the switch unchanged.
            var bulletDecode = BulletHelper.Decode( blast.m_BulletCode );

            switch( (ENUM_CANNON_TYPE)bulletDecode[2] ) {
                case ENUM_CANNON_TYPE.CANNON_BOMB:
                    this.m_BombBonusCtrl.UpdateState( blast.m_BulletCode, blast.m_DieResultList, blast.m_PlayerState, blast.m_Bet);
                    break;
                case ENUM_CANNON_TYPE.CANNON_ELECTRIC:
                    this.m_ElectricBonusCtrl.UpdateState( blast.m_BulletCode, blast.m_DieResultList, blast.m_Bet );
                    break;
                case ENUM_CANNON_TYPE.CANNON_FROZEN:
                    this.m_FrozenBonusCtrl.UpdateState( blast.m_BulletCode, blast.m_DieResultList, blast.m_Bet );
                    break;
                case ENUM_CANNON_TYPE.CANNON_TORPEDO:
                    this.m_TorpedoBonusCtrl.UpdateState ( blast.m_BulletCode, blast.m_DieResultList, blast.m_Bet );
                    break;
                case ENUM_CANNON_TYPE.CANNON_FLAME:
                    // Flame also receives the shooter's seat from the code, plus the rush odds and
                    // time from the blast.
                    this.m_FlameBonusCtrl.UpdateState ( blast.m_BulletCode, bulletDecode[0], blast.m_DieResultList, blast.m_PlayerState, blast.m_RushOdds, blast.m_RushTime );
                    break;
            }
        }

        /// <summary>
        /// find the sync bullet exist
        /// </summary>
        /// <returns><c>true</c>, if sync bullet was found, <c>false</c> otherwise.</returns>
        /// <param name="bulletCode">Bullet code.</param>
        public bool FindSyncBullet ( int bulletCode ) {
            var isFound = this.m_syncBulletList.ContainsKey( bulletCode );
            return isFound;
        }

        /// <summary>
        /// Returns whether the code was present, so callers can tell a removal from a no-op.
        /// </summary>
        public bool RemoveSyncBullet( int bulletCode ) {
            if ( this.m_syncBulletList.ContainsKey(bulletCode) ) {
                this.m_syncBulletList.Remove (bulletCode);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the bullet's transform to the pool. The object is not destroyed.
        /// </summary>
        public void RecycleBullet(BulletBase bullet) {
            m_BulletPool.Despawn(bullet.transform);
        }
        #endregion // public method

        #region private method
        /// <summary>
        /// the position is in range
        /// </summary>
        /// <returns><c>true</c>, if position was checked, <c>false</c> otherwise.</returns>
        /// <param name="index">Position.</param>
        private bool CheckFortIndex(int index) {
            // Also returns false before Initialize, while the fort array is still null.
            return ( m_FortList != null && (index >= 0 && index < m_FortList.Length) );
        }

        /// <summary>
        /// Recycle callback passed to every bullet. Remote fast and targeted codes are removed from
        /// the sync list, so a later reuse of the code can be replayed. Local fast and targeted
        /// bullets instead free a slot in the in-flight count.
        /// </summary>
        private void OnRecycle(BulletBase bullet) {
            if (!bullet.isLocalPlayer) {
                if ( bullet.BulletType <= ENUM_BULLET_TYPE.BULLET_TARGETED ) {
                    RemoveSyncBullet(bullet.BulletCode);
                }
                RecycleBullet(bullet);
                return;
            }
            if ( bullet.BulletType <= ENUM_BULLET_TYPE.BULLET_TARGETED ) {
                this.m_BulletSpawnedCount--;
            }
            RecycleBullet(bullet);
        }

        /// <summary>
        /// Only local bullets report hits to the server, sending the bullet's up vector as the
        /// direction. Remote bullets just explode, because their owner's client reports them.
        /// </summary>
        private void OnHit(BulletBase bullet, short[] hitFishes) {
            if (!bullet.isLocalPlayer) {
                bullet.Explode();
            } else {
                Vector2 tapPos = bullet.transform.up;
                SingletonMono<WelbeBex_MainGame>.Instance.Send_blast_req( bullet.CannonType, bullet.BulletType, bullet.BulletCode, hitFishes, tapPos.x, tapPos.y );
                bullet.Explode();
            }
            if ( onHit != null ) {
                onHit.Invoke(bullet.BulletType, hitFishes);
            }
        }

        /// <summary>
        /// Error callback for every bullet. It drops the code from the sync list, frees a slot for
        /// local fast and targeted bullets, and returns the bullet to the pool.
        /// </summary>
        private void OnError(BulletBase bullet) {
            int bulletID = bullet.BulletCode;
            Utility.Debug.Log("Error bullet: "+ bulletID, Utility.Debug.ENUM_LOG_MODE.ERROR);
            // The error path drops the code from the sync list for every bullet; OnRecycle does so
            // only for remote fast and targeted bullets.
            if ( m_syncBulletList.ContainsKey(bulletID) ) {
                m_syncBulletList.Remove(bulletID);
            }
            if ( bullet.isLocalPlayer && bullet.BulletType <= ENUM_BULLET_TYPE.BULLET_TARGETED ) {
                this.m_BulletSpawnedCount--;
            }
            RecycleBullet(bullet);
        }

        #region IEventListener
        /// <summary>
        /// Both actions target the local player's fort, so SetLocalPlayer must have run. The
        /// auto-shoot event's param must be a bool, or the cast throws.
        /// </summary>
        public void OnEvent(ENUM_EVENT_ID evt, object sender, object param) {
            switch( evt ) {
                case ENUM_EVENT_ID.EVENT_CLICK_AUTO_SHOOT_BTN:
                    m_FortList[(int)m_LocalUser.ID].ToggleAuto((bool)param);
                    break;
                case ENUM_EVENT_ID.EVENT_CLICK_CHANGE_CANNON_BTN:
                    m_FortList[(int)m_LocalUser.ID].ChangeCannon();
                    break;
            }
        }
        #endregion // IEventListener

        /// <summary>
        /// Bullet codes repeat once the ID counter wraps, and a normal recycle of a local bullet leaves
        /// the code in this list. A code already present is therefore expected; it is re-added with the current
        /// time instead of failing on the duplicate key.
        /// </summary>
        public void OnCreateBullet( int bulletCode ) {
            // The stored value is Unity's time since the level loaded, in seconds, at the moment
            // the code was recorded.
            if (!m_syncBulletList.ContainsKey(bulletCode)) {
                m_syncBulletList.Add(bulletCode, Time.timeSinceLevelLoad);
            } else {
                Utility.Debug.Log("FortSystem - the bullet id is existed: "+ bulletCode, Utility.Debug.ENUM_LOG_MODE.WARNING);
                m_syncBulletList.Remove(bulletCode);
                m_syncBulletList.Add(bulletCode, Time.timeSinceLevelLoad);
            }
        }

        /// <summary>
        /// Compares the server-reported status with the last applied record seat by seat. A seat
        /// that turned on enters with the fast cannon and raises onJoin. A seat that turned off is
        /// deactivated and raises onLeave.
        /// </summary>
        private void syncPlayers() {
            // check player enter
            for (int i = 0; i < MAX_FORT_COUNT; i++) {
                if (m_GameFortStatusRecord[i] != m_GameFortStatus[i]) {
                    if (m_GameFortStatus[i]) {
                        this.ActiveFort(i, ENUM_CANNON_TYPE.CANNON_FAST);
                        if (onJoin != null) {
                            onJoin.Invoke(i);
                        }
                    } else {
                        this.InactiveFort(i);
                        if (onLeave != null) {
                            onLeave.Invoke(i);
                        }
                    }
                }
            }
            // The record now refers to the same array as the status. Later changes must come from
            // Cmd_SyncPlayers replacing m_GameFortStatus with a new array.
            this.m_GameFortStatusRecord = this.m_GameFortStatus;
        }
        #endregion // private method
    }
}
