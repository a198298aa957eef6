/*
 * Shows a targeted shot as one sprite stretched from the cannon to the aimed point, with a
 * crosshair effect at that point. shoot activates it and restarts the clock, setDXY sizes and
 * turns the sprite and shows the effect, and setCanHide allows an earlier fade. Each FixedUpdate
 * checks wall-clock time and may start a one-shot alpha fade. When the fade finishes, _onFadeOutOK
 * clears and deactivates the object.
 */
using UnityEngine;

public class OK2_Bullet_Targeted : OK2_BulletHnd {
	long         m_lShowTime;
	TweenAlpha   m_twAlpha;
	bool         m_bIsMyFort; // 是不是自己的大砲
	/// <summary>
	/// Set by setCanHide and reset by shoot; until it is set, only the maximum show time can start
	/// the fade.
	/// </summary>
	bool         m_bCanHide;  // 如果為false,時間到

	protected override void Awake() {
		base.Awake();

		// The fade sits on the sprite's object, stays disabled here and is started by _show.
		m_twAlpha = m_sptBullet.gameObject.AddComponent < TweenAlpha > ();
		m_twAlpha.enabled  = false;
		m_twAlpha.duration = OK2_GameData.Instance.DEF_TAGT_BULLET_FADE_OUT_TIME;
		m_twAlpha.from     = 1f;
		m_twAlpha.to       = 0f;
		m_twAlpha.style    = UITweener.Style.Once;
		m_twAlpha.eventReceiver = gameObject;
		m_twAlpha.callWhenFinished = "_onFadeOutOK";

	}   // Awake()


	//=======================================
	protected override void Start() {
		base.Start();

		// The object starts hidden until shoot is called.
		clear( 0f );
	}   // Start()	


	//=======================================
	protected override void FixedUpdate() {

		// The base FixedUpdate is not called; only the timed fade check runs.
		_show();

	}   // FixedUpdate() 


	//=======================================
	protected override void OnDisable() {
		base.OnDisable();

		// Rewinding the fade makes the next use start fully visible.
		m_twAlpha.ResetToBeginning();

	}   // OnDisable()


	//-------------------------------------------
	public override   void   clear  ( float DespawnDelay = 0 ) {

		// 150421 : 沒有被射中的時候 準心的效果將關閉
		m_goEfft[ 0 ].SetActive( false );
		// The base clear is not called, so DespawnDelay has no effect; the crosshair and the whole
		// object are simply hidden.
		gameObject.SetActive( false );

	}  // clear 

	
	//=======================================
	//=======================================
	//=======================================
	public    void  shoot () {
		m_bCanHide   = false;
		// Wall-clock ticks, so the show times checked in _show do not depend on Time.timeScale.
		m_lShowTime  = System.DateTime.Now.Ticks;
		m_sptBullet.alpha = 1f;
		m_twAlpha.enabled = false;

		if (   !gameObject.activeInHierarchy   ) {
			gameObject.SetActive( true );
		}
	}   // shoot

	//---------------------
	public    void  setCanHide () {
		m_bCanHide = true;
	}   // setCanHide

	//---------------------
	public    void  setIsMyFort (   bool  isMyFort   ) {
		m_bIsMyFort  = isMyFort;
	}   // isMyFort


	//-------------------------------------------
	// 重寫把子彈放到播放動畫的位置
	public override   void  setDXY (   Vector3  v3St   ,   float  toX   ,   float  toY   ,   
	                         		  Vector3  v3R   ) {
	
		//-----------
		// 先把自己設置在大炮位置
		transform.localPosition = Vector2.zero;
		
		//-----------
		m_v3 = v3St;
		//再從起點與終點算出體積 與 方向
		float fX = toX - v3St.x,
			  fY = toY - v3St.y;
		// Sprite length equals the cannon-to-target distance; for example, a target 300 right and
		// 400 up gives 500.
		int iWidth  = ( int )Mathf.Sqrt( fX * fX + fY * fY );
		// 影片設計的角度從砲台 不是子彈中心
		m_sptBullet.height  = iWidth;   // m_bulletScale * 360 / 365 = 砲台位置 
		m_v3R = Vector3.zero;
		// For example, a target straight up gives atan2(fY, -0) = 90 and z 0, and a target
		// straight right gives z -90.
		m_v3R.z = 90 - Mathf.Atan2( fY  , -fX ) * 57.295776f;   // -90 如果長度為 730 的話 從中間位置開始發射 

		// 砲台指到的目標位置 會在 730 長度的子彈的正中間 , 發射的位置在子彈底部
		// 發射時,子彈的中間位置要算出
		// 當做位置移動時,要移動至一半的長度= 730  /  2 = 365

		//------------
		m_sptBullet.transform.localEulerAngles  = m_v3R;   // 轉向往目標飛
		m_sptBullet.transform.localPosition  = m_v3;   // 放置於大炮的位置

		//-------
		m_bLife = true;
		m_v3.x  = toX;
		m_v3.y  = toY;
		// m_v3 now holds the target, so the crosshair appears at the aimed point.
		m_goEfft[ 0 ].transform.localPosition = m_v3;   // 需在大炮發射時立刻顯示

		// The shot sound plays only when the effect was hidden, so repeated setDXY calls while it
		// shows do not restart it. It uses sound order 1, which _onFadeOutOK stops.
		if (   !m_goEfft[ 0 ].activeInHierarchy   ) {

			if ( m_bIsMyFort ) {
                OK2_GlobalResource.Instance.SndMgr.Play( OK2_GlobalResource.Instance.SndMgr.SE_TAGT_SHOOT ,false, 1 , 0f, true );
			}

			m_goEfft[ 0 ].SetActive( true );
		}


		if(   m_aniEfft[ 0 ]   !=   null   ) {
			m_aniEfft[ 0 ].enabled = true;
		}

	}   // setDXY 


	//-------------------------------------------------
	// 顯示 or 時間到淡出消失
	private   void  _show(  ) { 
		

		long   lNow = System.DateTime.Now.Ticks;

		if (   !m_twAlpha.enabled   ) {

			//-----
			// 判斷時間是否超過該停留或淡出
			// 時間要超過最短停留時間且可射擊到大魚了 才能淡出消滅
			// 或是時間來到"最大"停留時間
			// Ticks 的單位是 1 / 10000000 秒, 所以除以 10^7
			double   dbl = ( lNow - m_lShowTime ) / 10000000.0;
			// With setCanHide called, the fade starts at the minimum show time; without it, the
			// fade waits for the maximum show time.
			if (  ( m_bCanHide  &&  ( dbl >= OK2_GameData.Instance.DEF_TAGT_BULLET_SHOW_TIME ) )   ||
			      ( dbl >= OK2_GameData.Instance.DEF_TAGT_BULLET_MAX_SHOW_TIME )   ) {

				// from and value are set before rewinding so the fade starts at full alpha.
				m_twAlpha.from  = 1f;
				m_twAlpha.value = 1f;
				m_twAlpha.ResetToBeginning();
				m_twAlpha.to    = 0f;
				m_twAlpha.enabled = true;
			}
		}   // if

	}   // _show 

	//--------
	//--------
	//--------
	// 名稱不要亂改,TweenAlpha的callWhenFinished會呼叫此function
	private   void  _onFadeOutOK(  ) {
		m_bLife = false;

		clear( 0f );

		if ( m_bIsMyFort ) {
            OK2_GlobalResource.Instance.SndMgr.StopSoundByOrder( 1 );
		}

	}   // _onFadeOutOK


}   // OK2_Bullet_Targeted 
