/*
 * Drives one seat's cannon platform. It slides the fort in and out, holds a four-slot cannon set,
 * and fires either from local input or from a queue of shots received for a remote player. Each
 * frame, Update counts down an optional one-shot timer. Then, unless frozen, it ticks every cannon
 * and either replays one queued remote shot or reads touch, auto and flame modes for the local
 * player. A state machine gates firing: shots start only in IDLE, a cannon's success callback
 * moves to SHOOT, and its end callback returns to IDLE. Lock and Unlock hold the fort in LOCK
 * while lock flags remain.
 */
using WelbeBex.Data;
using WelbeBex.Event;
using Utility;
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using WelbeBex.Network;
using lannelio;

namespace WelbeBex
{
	public class Fort
	{
		/// <summary>
		/// One shot reported for a remote player, queued by Cmd_Shoot and replayed by Shoot once
		/// the fort is IDLE; bulletCode is split by BulletHelper.Decode to pick the cannon type.
		/// </summary>
		public class SyncBulletData
		{
			public int bulletCode;
			public Vector2 shootPosition;
			public int fishSID;
			
			public SyncBulletData(int bulletCode, Vector2 shootPosition, int fishSID)
			{
				this.bulletCode = bulletCode;
				this.shootPosition = shootPosition;
				this.fishSID = fishSID;
			}
		}
		
		/************************************
		/*	Enum
		/***********************************/
		public enum ENUM_FORT_STATE
		{
			/// <summary>
			/// Only IDLE, ENTER, BREAK and SHOOT have entry handlers in OnStateEntry, so entering
			/// NONE or LOCK runs nothing.
			/// </summary>
			NONE = 0,

			IDLE,
			ENTER,
			BREAK,
			SHOOT,

			LOCK
		}
		
		#region Fort Lock Status
		/// <summary>
		/// Bits combine, and Unlock returns the fort to IDLE only once no bit is left; LOCK_SYSTEM
		/// is not part of LOCK_ALL, so Unlock(LOCK_ALL) leaves it set.
		/// </summary>
		[Flags]
		public enum ENUM_LOCK_STATUS
		{
			LOCK_NONE = 0,

			LOCK_BOMB = 1 << 0,
			LOCK_ELECTRIC = 1 << 1,
			LOCK_FROZEN = 1 << 2,
			LOCK_TORPEDO = 1 << 3,
			LOCK_FLAME = 1 << 4,
			LOCK_SYSTEM = 1 << 5,
			
			LOCK_ALL = LOCK_BOMB | LOCK_ELECTRIC | LOCK_FROZEN | LOCK_TORPEDO | LOCK_FLAME
		}
		#endregion Fort Lock Status
		
		/************************************
		/*	Object Variables
		/***********************************/
		#region Object Variables
		#region Constant
		private const int MAX_PULLBACK_POINT = 5;
		private const int MOVE_DISTANCE = 175;
		private const int FISH_PULLBACK_DISTANCE = 150;
		private const int MAX_CANNON = 4;
		private readonly Vector3 DEFAULT_CANNON_POSITION = new Vector3(0f,-35f,0f);
		private readonly Vector3 TARGETED_CANNON_POSITION = new Vector3(0f,-20f,0f);
	
		private const float IDLE_MAX_TIME = 180f;
		#endregion Constant
		
		public const ENUM_CANNON_TYPE INIT_CANNON = ENUM_CANNON_TYPE.CANNON_FAST;
	
		// Fort Reference
		private Transform m_Transform; // Fort Transform
		private Transform m_CannonTransform; // Cannon Transform
		private WelbeBex_FortSystem m_FortSystem; // Fort System
		private WelbeBex_InputManager m_InputMgr; // Input Manager
		
		// Cannon Setup
		private CannonBase[] m_CannonList; // Cannon Types
		private ENUM_CANNON_TYPE m_ActiveCannon; // Actived Cannon Type
		private WelbeBex_FortAnimationController m_AnimCtrl; // Animation controller
		
		// Flame Setup
		private GameObject m_FlameIcon; // Flame Icon

		// Fort Status
		private WelbeBex_StateMachine<ENUM_FORT_STATE> m_State;
		private int m_ID; // Player seated ID
		private ENUM_LOCK_STATUS m_LockStatus; // Lock status
		private Queue<SyncBulletData> m_SyncBulletQueue; // Bullet Queue for magic bullet to sync
		private bool m_frozen; // Frozen Fort actions
		private bool m_autoShoot; // Auto mode
		/// <summary>
		/// Set only by SetAsLocalPlayer and cleared on the first SHOOT entry, so EVENT_PLAYER_READY
		/// is posted once per call.
		/// </summary>
		private bool m_firstShoot; // First shoot, for server sync
		/// <summary>
		/// Set when ChangeCannon() is asked for during SHOOT; OnShootEnd replays the request once
		/// the fort is back in IDLE.
		/// </summary>
		private bool m_readyChangeCannon; // Change cannon
		private bool m_bMouseMove; // Token to check if player's mouse is moving
		private bool m_flameShoot; // Contnuous shooting
		private float m_idleTimer; // User idle timer
		private bool m_IsLocalPlayer; // Local player token
        
        /// <summary>
        /// Last aim point; auto and flame firing reuse it, so they keep shooting where the player
        /// last touched until ChangeCannon resets it.
        /// </summary>
        private Vector2 m_touchPos; // Mouse click position in world space
        private Vector3 m_startPos; // The start position
		
		// Fish Pullback Vector
		private int m_pullbackIndex;
		#endregion Object Variables
		
		public Fort(int id, Transform transform, WelbeBex_FortSystem fortSystem, Camera gameCamera)
		{			
			// Store seated player ID
			m_ID = id;
			
			// Create Bullet SyncQueue
			m_SyncBulletQueue = new Queue<SyncBulletData>();	
				
			// Assign Fort Transform and Neutralize Parent Scale
			m_Transform = transform;
			m_Transform.localScale = new Vector3(AutoScreenSize.ScreenScale(),AutoScreenSize.ScreenScale(),1f);


			// Example: a screen scale of 0.8 gives deltaWidth 1 + 0.2 × 0.5 = 1.1, so x shrinks to
			// 0.8 of its value while y grows by 1.1.
			float deltaWidth = 1f +  (1f - AutoScreenSize.ScreenScale()) * 0.5f;
			
			// Update Fort's position
			Vector3 destPosition = m_Transform.position;
			destPosition = new Vector3(destPosition.x * AutoScreenSize.ScreenScale(), destPosition.y * deltaWidth, destPosition.z);
			
			// Assign cannon transform
			m_CannonTransform = m_Transform.FindChild("cannon");
			
			// Update the cannon position
			destPosition.y += (id < 2 ? -MOVE_DISTANCE : MOVE_DISTANCE);
			// Seats 0 and 1 start MOVE_DISTANCE lower and the rest higher; OnEnter later slides
			// the fort the same distance back.
			m_Transform.position = destPosition;
			
			// Every Enter restarts its slide from this offset position.
			m_startPos = destPosition;
			
			// Assign Fort System reference
			m_FortSystem = fortSystem;
			
			// Assign Animation Controller			
			m_AnimCtrl = new WelbeBex_FortAnimationController(
				m_CannonTransform.FindChild("body").GetComponent<WelbeBex_SpriteAnimation>(),
				m_CannonTransform.FindChild("muzzle").GetComponent<WelbeBex_SpriteAnimation>());
			
			// Create cannon list
			m_CannonList = new CannonBase[MAX_CANNON];
			m_CannonList[(int)ENUM_CANNON_TYPE.CANNON_COMMON] = new Cannon_Common(this, gameCamera, m_CannonTransform, ENUM_CANNON_TYPE.CANNON_COMMON);
			m_CannonList[(int)ENUM_CANNON_TYPE.CANNON_FAST] = new Cannon_Fast(this, gameCamera, m_CannonTransform, ENUM_CANNON_TYPE.CANNON_FAST);
			m_CannonList[(int)ENUM_CANNON_TYPE.CANNON_TARGETED] = new Cannon_Targeted(this, gameCamera, m_CannonTransform, ENUM_CANNON_TYPE.CANNON_TARGETED);
			// The flame cannon lands in slot 3 (MAX_CANNON - 1) via GetCannonIndex; the loop below
			// needs all four slots filled.
			m_CannonList[GetCannonIndex(ENUM_CANNON_TYPE.CANNON_FLAME)] = new Cannon_Flame(this, gameCamera, m_CannonTransform, ENUM_CANNON_TYPE.CANNON_FLAME);
									
			// Register Cannon Callback
			for (int index = 0; index < MAX_CANNON; ++index)
			{
				m_CannonList[index].onShootSuccess += OnShootSuccess;
				m_CannonList[index].onShootEnd += OnShootEnd;
			}
			
			// Initialize
			Initialize();
			
			// Assign flame icon reference
			m_FlameIcon = m_Transform.FindChild("flameIcon").gameObject;
			ToggleFlameIcon(false);
			
			// State Machine Setup
			m_State.OnEntryAction = OnStateEntry;
            
            // Starting in NONE means Lock, Unlock and Break leave the state alone until Enter
            // moves the fort to ENTER.
            m_State.Transition(ENUM_FORT_STATE.NONE);
		}
		
		#region Properties		
		public Transform transform { 
			get { return m_Transform; } 
		}
		
		public ENUM_CANNON_TYPE ActiveCannon
		{
			get { return m_ActiveCannon; }
		}
		
		public int ID
		{
			get { return m_ID; }
		}
		
		public ENUM_LOCK_STATUS LockStatus
		{
			get { return m_LockStatus; }
		}
		
		/* True if this fort is owned by local player */
		public bool isLocalPlayer
		{
			get { return m_IsLocalPlayer; }
		}
		#endregion Properties
		
		#region Public Methods		
		#region Fort System Methods
		/// <summary>
		/// Clears local ownership and modes, adds every LOCK_ALL flag, and aims 200 units along the
		/// cannon's up so auto fire has a target before any touch.
		/// </summary>
		public void Initialize()
		{
			m_IsLocalPlayer = false;
			m_autoShoot = false;
			m_frozen = false;
			m_firstShoot = false;
			
			Lock(ENUM_LOCK_STATUS.LOCK_ALL);
			
			// Default Target Position
			m_touchPos = m_CannonTransform.position + m_CannonTransform.up * 200f;
		}
		
		/*
		 * Restore all fort property to init value
		 */
		public void Release()
		{
			// Unlike Initialize, this also drops queued remote shots, a pending cannon change and
			// the idle timer, but leaves the aim point and the ready-event flag as they are.
			m_flameShoot = false;
			m_autoShoot = false;
			m_frozen = false;
			m_readyChangeCannon = false;
			m_idleTimer = 0f;
			m_IsLocalPlayer = false;
			

			m_SyncBulletQueue.Clear();
			Lock(ENUM_LOCK_STATUS.LOCK_ALL);
		}

		public void Reset()
		{
			Cannon_Targeted target = m_CannonList[(int)ENUM_CANNON_TYPE.CANNON_TARGETED] as Cannon_Targeted;
			if (target != null)
				target.ResetFocusTarget();
		}

		public void Update(float deltaTime)
		{
			// update countdown to callback when timertime is reached
			if (_timerEnabled) {
				// The timer runs before the frozen check, so it keeps counting while the idle
				// prompt is shown; it fires once and passes the seat ID.
				_timer -= deltaTime;
				if (_timer <= 0f) {
					_timerEnabled = false;
					if (_timerCallback != null)
						_timerCallback(m_ID);
				}
			}

			// update only if active
			if (m_frozen )
				return;
			
			//process all cannon update
			int size = m_CannonList.Length;
			for (int index = 0; index < size; ++index)
			{
				m_CannonList[index].Update(deltaTime);
			}
			
			if (!isLocalPlayer)
			{
				// Only one queued shot is replayed per frame, and only from IDLE; once a shot
				// moves the fort to SHOOT, the next waits until OnShootEnd returns it to IDLE.
				if (m_State.Current == ENUM_FORT_STATE.IDLE && m_SyncBulletQueue.Count > 0)
					Shoot(m_SyncBulletQueue.Dequeue());
			}
			else
			{
				// Idle check
				if (UserIdleCheck(deltaTime) && TopViewModel.Instance()!=null)
				{
					// After IDLE_MAX_TIME (180 s) without touch or auto fire, the fort freezes and
					// the prompt offers Resume, with Timeout leaving the game.
					m_frozen = true;
					TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Critical
						, TopViewModel.MessageUI_BtnType.OnlyConfirm
						, GameErrorCode.instance.GetMsg(GameErrorCode.CLIENT_WARNING_IDLE_TOO_LONG_NEW)
						, Resume
						, null
						, 30
						, Timeout);
				}
				else if (m_InputMgr.isTouch)	// Touch shoot
				{
					m_idleTimer = 0f;
					
					m_touchPos = m_InputMgr.touchPosition;
					if (m_State.Current != ENUM_FORT_STATE.IDLE)
						return;
					
					if (!m_FortSystem.CheckShoot())
						return;
					
					m_CannonList[GetCannonIndex(m_ActiveCannon)].Rotate(m_touchPos);
					m_CannonList[GetCannonIndex(m_ActiveCannon)].Shoot(m_touchPos);
				}
				else if (m_autoShoot || m_flameShoot)
				{
					m_idleTimer = 0f;
					
					if (m_State.Current != ENUM_FORT_STATE.IDLE)
						return;
					
					if (!m_FortSystem.CheckShoot())
						return;
						
					m_CannonList[GetCannonIndex(m_ActiveCannon)].Rotate(m_touchPos);
					m_CannonList[GetCannonIndex(m_ActiveCannon)].Shoot(m_touchPos);
				}
			}
		}
		
		void Resume()
		{
			m_frozen = false;
			m_idleTimer = 0f;
		}

		void Timeout()
		{
			if (lannelio.SoundManager.Instance() != null) {
                AudioClip uiSound = lannelio.SoundManager.Instance().GetSoundFromDic(lannelio.IG_ResourceLoad.SOUND_SYSTEM_DEF_BTN_CLICKED);
                if (uiSound != null) {
                    lannelio.SoundManager.Instance().PlaySoundByOrder(uiSound);
                }

            }
			WelbeBex_Client.Instance.Leave();
			WelbeBex_Client.Instance.OnReturnSelectGame();
		}

		bool UserIdleCheck(float deltaTime)
		{
			// Grows only on unfrozen local frames; touch and auto fire reset it, and once the fort
			// freezes it stops until Resume zeroes it.
			m_idleTimer += deltaTime;
			
			if (m_idleTimer >= IDLE_MAX_TIME)
				return true;

			return false;
		}
		
		/// <summary>
		/// A second call replaces the pending time and callback.
		/// </summary>
		public void StartTimer(int time, Action<int> callback)
		{
			_timerEnabled = true;
			_timer = time;
			_timerCallback = callback;
		}
		
		/// <summary>
		/// Cycles through five points around a spot FISH_PULLBACK_DISTANCE (150) along the fort's
		/// up. Index 0 is that spot. Each later index adds a quarter (37.5) sideways and up or
		/// down: 1 gives left-up, 2 right-up, 3 left-down and 4 right-down, after which the index
		/// wraps to 0.
		/// </summary>
		public Vector2 GetPullbackPosition()
		{
			if (m_pullbackIndex >= MAX_PULLBACK_POINT)
				m_pullbackIndex = 0;
			
			Vector2 defaultPosition = transform.position + transform.up * FISH_PULLBACK_DISTANCE;
			
			if (m_pullbackIndex == 0)
			{
				++m_pullbackIndex;
				return defaultPosition;
			}
			
			Vector2 hMoveDist = (m_pullbackIndex % 2 == 0 ? transform.right * FISH_PULLBACK_DISTANCE * 0.25f : -1f * transform.right * FISH_PULLBACK_DISTANCE * 0.25f);
			Vector2 vMoveDist = (m_pullbackIndex <=2 ? transform.up * FISH_PULLBACK_DISTANCE * 0.25f : -1f * transform.up * FISH_PULLBACK_DISTANCE * 0.25f);
	
			++m_pullbackIndex;
			return defaultPosition + hMoveDist + vMoveDist;
		}
		
		public void ToggleFlameIcon(bool isOn)
		{
			m_FlameIcon.SetActive(isOn);
		}
		
		public void ToggleFlameShoot(bool isOn)
		{
			m_flameShoot = isOn;
		}
			
		/// <summary>
		/// Initialize and Release both clear local ownership, so this must be called again after
		/// either for the local seat to read input.
		/// </summary>
		public void SetAsLocalPlayer()
		{
			m_firstShoot = true;
			m_IsLocalPlayer = true;
			m_InputMgr = SingletonMono<WelbeBex_InputManager>.Instance;
		}
		
		public void Hide(bool isOn)
		{
			m_AnimCtrl.Hide(isOn);	 
		}
		#endregion Fort System Methods
		
		#region State Methods		
		/// <summary>
		/// The cannon switch first transitions to IDLE, which ENTER then replaces; OnEnter returns
		/// to IDLE when the slide ends.
		/// </summary>
		public void Enter(ENUM_CANNON_TYPE cannon)
		{
			m_flameShoot = false;
			ChangeCannon(cannon);
			
			m_State.Transition(ENUM_FORT_STATE.ENTER);	
		}

		/// <summary>
		/// Ignored while NONE, so a fort that is already broken or never entered does not replay
		/// the slide-out.
		/// </summary>
		public void Break()
		{
			m_flameShoot = false;
			if (m_State.Current != ENUM_FORT_STATE.NONE)
				m_State.Transition(ENUM_FORT_STATE.BREAK);
		}
		
		/// <summary>
		/// Adding any flag while active moves to LOCK, and no firing path runs outside IDLE.
		/// </summary>
		public void Lock(ENUM_LOCK_STATUS status)
		{
			m_LockStatus = m_LockStatus | status;
			
			if (m_State.Current != ENUM_FORT_STATE.NONE)
				m_State.Transition(ENUM_FORT_STATE.LOCK);
		}
		
		public void Unlock(ENUM_LOCK_STATUS status)
		{
			// Example: locked with LOCK_BOMB | LOCK_FROZEN, Unlock(LOCK_FROZEN) leaves LOCK_BOMB
			// set, so the fort stays in LOCK.
			m_LockStatus = m_LockStatus & ~status;
				
			if (m_LockStatus == ENUM_LOCK_STATUS.LOCK_NONE && m_State.Current != ENUM_FORT_STATE.NONE)
				m_State.Transition(ENUM_FORT_STATE.IDLE);	
		}

		public void ToggleAuto(bool isToggle)
		{
			m_autoShoot = isToggle;
		}
		
		public void ChangeCannon()
		{
			// During SHOOT the request is deferred through m_readyChangeCannon; in any state other
			// than SHOOT or IDLE it is dropped.
			if (m_State.Current == ENUM_FORT_STATE.SHOOT)
			{
				m_readyChangeCannon = true;
				return;
			}
			
			if (m_State.Current != ENUM_FORT_STATE.IDLE)
				return;
					
			m_readyChangeCannon = false;
			
			// Cycle between fast and targeted cannon
			int cannon = (int)m_ActiveCannon;
			// Advances the enum value by one and wraps to CANNON_FAST once past CANNON_TARGETED,
			// so CANNON_FLAME also goes to CANNON_FAST.
			if (++cannon > (int)ENUM_CANNON_TYPE.CANNON_TARGETED)
				cannon = (int)ENUM_CANNON_TYPE.CANNON_FAST;
			
			ChangeCannon((ENUM_CANNON_TYPE)cannon);
		}
		
		public void ChangeCannon(ENUM_CANNON_TYPE cannon)
		{
			// Releases the old cannon before setting up the new one and resets rotation and aim to
			// 200 units ahead; the state ends in IDLE whatever lock flags are set. Exceptions are
			// only logged, so callers see no failure.
			try
			{
				m_CannonList[GetCannonIndex(m_ActiveCannon)].Release();

				m_CannonTransform.localRotation = Quaternion.identity;
				m_touchPos = m_CannonTransform.position + m_CannonTransform.up * 200f;
								
				m_ActiveCannon = cannon;
				m_CannonList[GetCannonIndex(m_ActiveCannon)].Initialize();

				// Change anim sprite
				string animClip = cannon.ToString().ToLower();
				
				// Clip names are the lowercased enum name, e.g. "cannon_targeted", with "_local"
				// added for the local seat's targeted cannon.
				if (cannon == ENUM_CANNON_TYPE.CANNON_TARGETED)
				{
					// Local target cannon is different from remote target cannon
					if (isLocalPlayer)
					{
						animClip += "_local";
						// Local player's targeting cannon owns proper texture
						Cannon_Targeted targeting = m_CannonList[(int)ENUM_CANNON_TYPE.CANNON_TARGETED] as Cannon_Targeted;
						targeting.SetLocalSprites();
					}
				}
				
				m_AnimCtrl.ChangeCannon(animClip);
				m_State.Transition(ENUM_FORT_STATE.IDLE);
			}
			catch
			{
				Utility.Debug.Log("Failed to change cannon: " + cannon, Utility.Debug.ENUM_LOG_MODE.ERROR);
			}
		}
		#endregion State Methods

		#region Cannon Methods		
		/* Cannon position focus on fish position, Bullet focus on fish as well */
		public FishBase GetCannonTarget(int fishSID, FishBase.enumFishKind fishKind)
		{
			return m_FortSystem.GetCannonTarget(fishSID, fishKind);
		}
		
		/* Cannon position still focus on fish position, Bullet no longer focus on fish */
		public FishBase GetCannonTarget(int fishSID)
		{
			return m_FortSystem.GetCannonTarget(fishSID);
		}
				
		public BulletBase SpawnLocalBullet(ENUM_CANNON_TYPE cannon, Vector2 position, int focusFish = -1)
		{
			return m_FortSystem.SpawnLocalBullet(cannon, position, focusFish);
		}
		
		public BulletBase SpawnRemoteBullet(ENUM_CANNON_TYPE cannon, int bulletCode)
		{
			return m_FortSystem.SpawnRemoteBullet(cannon, bulletCode);
		}
		
		public BulletBase SpawnLocalFlameBullet(Vector2 position)
		{
			return m_FortSystem.SpawnLocalFlameBullet(position);
		}
		
		public BulletBase SpawnRemoteFlameBullet(int bulletCode)
		{
			return m_FortSystem.SpawnRemoteFlameBullet(bulletCode);
		}
		#endregion Cannon Methods
		
		#region Buffer Methods
		public void Cmd_Shoot(int bulletCode, Vector2 tapPosition, int fishSID)
		{
			m_SyncBulletQueue.Enqueue(new SyncBulletData(bulletCode, tapPosition, fishSID));
		}
		#endregion Buffer Methods

		#endregion Public Methods
		
		#region Private Methods		
		// Event handler when state is updated
		private void OnStateEntry()
		{	
			switch (m_State.Current)
			{
				case ENUM_FORT_STATE.IDLE: OnIdle(); break;
				case ENUM_FORT_STATE.ENTER: OnEnter(); break;
				case ENUM_FORT_STATE.BREAK: OnBreak(); break;
				case ENUM_FORT_STATE.SHOOT: OnShoot(); break;
			}
		}
		
		private void OnIdle()
		{			
		}
		
		private void OnEnter()
		{
			// Reset the position to start
			m_Transform.position = m_startPos;
			
			// Enter Sliding Effect
			Vector3 destPosition = m_Transform.localPosition;
			// Moves toward local y zero by MOVE_DISTANCE over 1.5 s; on completion it unlocks
			// LOCK_ALL and forces IDLE even if LOCK_SYSTEM remains.
			destPosition = destPosition.y > 0 ? destPosition - new Vector3(0f,MOVE_DISTANCE,0f) : destPosition + new Vector3(0f,MOVE_DISTANCE,0f);
			
			m_Transform.DOLocalMove(destPosition, 1.5f).SetEase(Ease.OutQuad).OnComplete(
				() => {
					Unlock(ENUM_LOCK_STATUS.LOCK_ALL);
					m_State.Transition(ENUM_FORT_STATE.IDLE);
				});
		}
		
		private void OnBreak()
		{
			// Entter Break Effect
			ToggleFlameIcon(false);
			
			// Sliding Effect
			Vector3 destPosition = m_Transform.localPosition;
			// Moves away from local y zero by MOVE_DISTANCE; unlike OnEnter, the state change does
			// not wait for the tween.
			destPosition = destPosition.y > 0f ? destPosition + new Vector3(0f,MOVE_DISTANCE,0f) : destPosition - new Vector3(0f,MOVE_DISTANCE,0f);
			
			m_Transform.DOLocalMove(destPosition, 1f).SetEase(Ease.OutQuad);
			
			// Locking while still in BREAK passes through LOCK before NONE, after which Lock,
			// Unlock and Break no longer change state until Enter.
			Lock(ENUM_LOCK_STATUS.LOCK_ALL);
			m_State.Transition(ENUM_FORT_STATE.NONE);
		}
		
		private void OnShoot()
		{
			if (m_firstShoot)
			{
				m_firstShoot = false;
				WelbeBex_EventSystem.Instance.PostEvent(ENUM_EVENT_ID.EVENT_PLAYER_READY, this, null);
			}
		}
        //=======================
		private void OnShootSuccess(ENUM_CANNON_TYPE cannon)
		{
			// Only the local seat pays credit, and flame shots never do; fast and flame shots play
			// their own sound, other cannons none.
			if (isLocalPlayer)
			{
                if (cannon != ENUM_CANNON_TYPE.CANNON_FLAME)
                {
                    m_FortSystem.CostUserCredit();
                }

				// Play shoot SFX
				if (m_ActiveCannon == ENUM_CANNON_TYPE.CANNON_FAST)
					SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.SFX_SHOOT_01, 7);
				else if (m_ActiveCannon == ENUM_CANNON_TYPE.CANNON_FLAME)
					SingletonMono<WelbeBex_SoundManager>.Instance.PlaySFX(ENUM_SFX_ID.FLAME_SHOOT, 7);
			}
			
			// Local and remote shots alike enter SHOOT, which blocks new shots and queued replays
			// until OnShootEnd.
			m_State.Transition(ENUM_FORT_STATE.SHOOT);
		}

        //=======================
		private void OnShootEnd(ENUM_CANNON_TYPE cannon)
		{
			// Returning to IDLE first lets the deferred ChangeCannon pass its IDLE check.
			if (m_State.Current == ENUM_FORT_STATE.SHOOT)
				m_State.Transition(ENUM_FORT_STATE.IDLE);
				
			if (m_readyChangeCannon)
				ChangeCannon();
		}
		
		private void Shoot(SyncBulletData syncBullet)
		{
			// Decoded field 2 filters out some bullet kinds and field 1 names the cannon type; a
			// skipped entry is already dequeued and is dropped.
			int[] bulletInfo = BulletHelper.Decode(syncBullet.bulletCode);
			// If magic card, just ignore
			if (bulletInfo[2] > 2 && bulletInfo[2] != 7)
				return;
				
			// Able to point and change cannon
			if (m_ActiveCannon != (ENUM_CANNON_TYPE)bulletInfo[1])
			{
				ChangeCannon((ENUM_CANNON_TYPE)bulletInfo[1]);
			}
						
			m_CannonList[GetCannonIndex(m_ActiveCannon)].Rotate(syncBullet.shootPosition);
			m_CannonList[GetCannonIndex(m_ActiveCannon)].Shoot(syncBullet);
		}

		public void ClearSyncBullets()
		{
			if (m_SyncBulletQueue != null)
			{
				m_SyncBulletQueue.Clear();
			}
		}
		
		#region Helper methods
		// Convert enum to index
		private int GetCannonIndex(ENUM_CANNON_TYPE cannon)
		{
			// Types up to CANNON_TARGETED use their enum value, CANNON_FLAME uses the last slot,
			// and any other value falls back to the CANNON_FAST slot.
			if (cannon <= ENUM_CANNON_TYPE.CANNON_TARGETED)
				return (int)cannon;
			if (cannon == ENUM_CANNON_TYPE.CANNON_FLAME)
				return MAX_CANNON - 1;

			return (int)ENUM_CANNON_TYPE.CANNON_FAST;
		}
		#endregion Helper methods
		#endregion Private Methods

		#region Timer Methods
		/// <summary>
		/// State for the one-shot timer set by StartTimer and counted down in Update.
		/// </summary>
		bool _timerEnabled;
		float _timer;
		Action<int> _timerCallback;
		#endregion Timer Methods
	}
}
