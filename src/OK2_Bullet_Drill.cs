/*
 * Drives a drill bullet that bounces inside the screen. setDXY or setShootContinue sets its
 * position, heading and status code, and each frame _move moves it, reflects it off the screen
 * edges and lays a trail of sprites along its recent positions. Each bounce counts down a hit
 * budget set by setCanHitTimes. When the budget runs out, the status moves to a going-to-explode
 * stage and then a die countdown. For the local player's cannon, each bounce is also reported
 * through m_shootReqCB. Status 5 starts a periodic spin, and status 6 schedules _toExploOK, which
 * stops motion and calls the callback given to setCanHitTimes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


//=======================================================================================
public class OK2_Bullet_Drill : OK2_BulletHnd {

	public    iG_UISpriteAnimation  m_aniToExplo;
	public    iG_UISpriteAnimation  m_aniExplo;
	


	/// <summary>
	/// Bounces held back from the budget given to setCanHitTimes and spent in the die phase; see
	/// the trace there.
	/// </summary>
	private   readonly  int    DEF_DIE_HIT_TIMES       = 5;
	private   readonly  float  DEF_DIE_ROTATE_INTERVAL = 0.2f;   // ぶつかった後、N秒轉一次掉
	public    readonly  int    DEF_EXPLO_R = 300;                   // 爆炸半徑
	
	   /// <summary>
	   /// An empty prefix makes Awake turn every sprite in the atlas into a tail segment.
	   /// </summary>
	   string            m_szTailNamePrefix = "taileff_";    // 鑽頭尾巴的 prefix

	/// <summary>
	/// Status sent with each bounce report and fed back into setShootContinue; setDXY resets it to
	/// DRILL, and _move changes it to DRILL_GOING_EXPLO and DRILL_EXPLO.
	/// </summary>
	OceanKing2.GameDefine.BulletTypeID m_sStu = OceanKing2.GameDefine.BulletTypeID.DRILL;
	

	// 要送給GS的子彈是第幾個, 會是鑽頭碰過的所有子彈
	public  List < Int32 > vecBulletID {
		get {
			// Returns the live list, so anything added through it fills the same queue that
			// BulletIDToSend drains.
			return  m_vecBulletID;
		}
	}   // vecBulletID


	public  int  BulletIDToSend {
		get {
			// IDs leave oldest first, and -1 signals an empty queue.
			if ( m_vecBulletID.Count == 0 ) {
				return  -1;
			}

			int     rA = m_vecBulletID[ 0 ];
			m_vecBulletID.RemoveAt( 0 );
			return  rA;
		}   // get 
	}   // BulletIDToSend

	/// <summary>
	/// Half the screen size in the same local units as m_v3; _move treats plus and minus these
	/// values as the walls, and setShootContinue compares start coordinates against them exactly.
	/// </summary>
	int                    m_iHalfScrH;
	int                    m_iHalfScrW;

	Transform              m_tfPos;      // 由尾巴送player
	List < Transform >     m_vecTail;	 // 鑽頭尾巴
	List < Vector3 >       m_vecTailPos;   // 尾巴 xyz的紀錄表
	List < Vector3 >       m_vecTailRot;   // 尾巴 rot的紀錄表
	List < GameObject >    m_vecEfftPool; // 鑽頭撞牆的特效池
	bool                   m_isMyFort; // 是不是自己的大砲
	/// <summary>
	/// Goes to zero and then negative; after that, each bounce counts down m_iDieHitTimes instead.
	/// </summary>
	int                    m_iCanHitTimes; // 鑽頭能撞幾次牆才死
	int                    m_iDieHitTimes; // 鑽頭死掉時會折幾次角
	int                    m_iDieRoteValue; // 死掉時每次轉的度數
	/// <summary>
	/// Number of leading tail segments hidden; it grows by one each frame once m_iCanHitTimes is no
	/// longer positive, so the trail vanishes segment by segment.
	/// </summary>
	int                    m_iTailStartIdx; // 尾巴要開始顯示的idx

	List < Int32 >         m_vecBulletID;         // 鑽頭碰到的粒子, 要送給GS扣血的

	//==========
	// 用在iG_UISpriteAnimation的onStop
	// 最後一格圖播完之後會播的function 
	// 在Stop()時 : 1.無敵狀態終止 2.開始找新目標 3.關掉這個鑽頭 => clear() 
	iG_UISpriteAnimation.cbFunc  m_cbToExploOK = null;    

	// 撞牆後要求產生繼續飛行的新子彈
	public  shootReqFunc  m_shootReqCB;

	//=============== 分隔線 ================


	private void Awake() {

		base.Awake();


		//--------------------
		// 鑽頭的尾巴會重複此角色的動畫
		m_vecTail    = new List < Transform > ();  // 鑽頭尾巴
		m_vecTailPos = new List < Vector3 > ();    // 尾巴 xyz的紀錄表
		m_vecTailRot = new List < Vector3 > ();    // 尾巴 rot的紀錄表

		// One tail segment is made for each matching atlas sprite, so the trail length equals the
		// number of sprites whose names carry the prefix.
		List < UISpriteData > vecAtlas = m_sptBullet.atlas.spriteList;
		for ( int iA = 0, iMax = vecAtlas.Count ; iA < iMax ; ++ iA  ) {
			UISpriteData    aData = vecAtlas[ iA ];

			if ( String.IsNullOrEmpty( m_szTailNamePrefix ) || aData.name.StartsWith( m_szTailNamePrefix ) ) {
				//--------------------
				// Create the tails.

				// 製作 鑽頭尾巴
				GameObject  goSprite = NGUITools.AddChild( base.gameObject, true );

				UISprite  sptNext  = goSprite.AddComponent < UISprite > ();
				sptNext.atlas       = m_sptBullet.atlas;
				sptNext.name        = aData.name;
				sptNext.spriteName  = aData.name;

				// Drawn just beneath the drill, at twice its pixel-perfect height.
				sptNext.depth       = m_sptBullet.depth - 1;
				sptNext.MakePixelPerfect();
				sptNext.height *= 2;

				m_vecTail.Add( goSprite.transform );

				// Segments start hidden; _move shows them once positions have been recorded.
				goSprite.SetActive( false );
			}
		}   // for


		GameObject   goSmoke = NGUITools.AddChild( base.gameObject, true );
		goSmoke.name = "_PosTrans_";
		m_tfPos = goSmoke.transform;
		goSmoke.SetActive( false );

		m_iHalfScrH = (int)( OK2_GameData.Instance.DEF_SCREEN_HEIGHT * 0.5f );
		m_iHalfScrW = (int)( OK2_GameData.Instance.DEF_SCREEN_WIDTH * 0.5f );

		m_vecEfftPool     = new List < GameObject > ();
		m_vecBulletID     = new List < Int32 > ();

	}   // Awake()


	protected override void OnEnable() {
		// 先不讓他做BoxCollider剛開始的事情 以減少計算量
	}   // OnEnable()



	//-------------------------------------------
	//      清除子彈, 並關掉尾巴
	public override void  clear ( float DespawnDelay = 0 ) {
		// DespawnDelay is not passed on, so the base clear always runs with zero delay.
		base.clear( 0 );

		// Stops the 60-second timeout, the die rotation and the pending explosion, so a reused
		// drill is not cleared, spun or exploded by a previous shot.
		CancelInvoke( "clear" );
		CancelInvoke( "_dieRotate" );
		CancelInvoke( "_toExploOK" );
		StopAllCoroutines();

		// _move reparents the tail segments to the drill's parent, so deactivating the drill would
		// not hide them; they are hidden here one by one.
		for ( int iNow = 0, iMax = m_vecTail.Count ; iNow < iMax ; ++ iNow ) {
			m_vecTail[ iNow ].gameObject.SetActive( false );
		}

	}   // clear


	//-------------------------------------------
	public override void showGetEffect ( int FortID ) {

		// Takes a pooled or new hit effect placed at the drill's current position and angle; the
		// coroutine returns it to the pool after one second.
		GameObject  goEfft = _getEfft();

		StartCoroutine(   _waitToDelEfft( goEfft )   );
		
	}   // showGetEffect



	//=========================================
	// 鑽頭撞牆剛好死掉的特效
	public void  showExplo(   iG_UISpriteAnimation.cbFunc  callback   ) {

		// Sound order 3 is the slot used by the going-to-explode sound started in _move, so it is
		// stopped before the explosion sound plays.
		if ( m_isMyFort ) {
			OK2_GlobalResource.Instance.SndMgr.StopSoundByOrder(3);
			OK2_GlobalResource.Instance.SndMgr.Play( OK2_GlobalResource.Instance.SndMgr.SE_DRILL_EXPLO ,false, -1 ,0f, false );
		}

		m_sptBullet.enabled = false;
		m_aniToExplo.gameObject.SetActive( false );

		// callback runs when the explosion animation finishes.
		m_aniExplo.callWhenFinished     = callback;
		m_aniExplo.gameObject.SetActive( true );
		m_aniExplo.enabled      = true;

	}   // showExplo



	//==============================================
	public  void  setCanHitTimes(   int   times   ,   iG_UISpriteAnimation.cbFunc cbToExploOK   ) 
	{
		// For example, times 12 gives a budget of 7 and 5 die bounces. Times 3 gives -2 and 3, so
		// the first bounce in _move already counts down the die phase.
		m_iCanHitTimes = times - DEF_DIE_HIT_TIMES;
		m_iDieHitTimes = ( times >= DEF_DIE_HIT_TIMES )   ?   DEF_DIE_HIT_TIMES   :   times;
		m_cbToExploOK  = cbToExploOK;

		CancelInvoke( "clear" );
		// Restarts the 60-second timeout, so a drill that never reaches its explosion is still
		// cleared; clear cancels the timer again.
		Invoke      ( "clear"      ,    60     );    // 60 秒如果還沒消失 就刪掉它

	}   // setCanHitTimes



	//----------------------------------------------
	// 設定這個鑽頭是不是我的

	public  void  setIsMyFort (  bool  isMyFort   ) {
		m_isMyFort = isMyFort;
	}   // setIsMyFort



	//-------------------------------------------
	// 重寫把子彈放到播放動畫的位置
	public override  void  setDXY (   Vector3  v3St ,  float  toX  ,  float  toY  , 
	                         		  Vector3  v3R  )  
	{
		base.setDXY( v3St,  toX,  toY,  v3R );


		// A new shot resets the trail history, status, spin and both explosion animations, so a
		// reused drill shows nothing from its last shot.
		m_vecTailPos.Clear();
		m_vecTailRot.Clear();
		m_iTailStartIdx = 0;

		m_sStu = OceanKing2.GameDefine.BulletTypeID.DRILL;

		CancelInvoke( "_dieRotate" );

		// 所有鑽頭特效停 
		m_sptBullet.enabled = true;
		m_aniToExplo.gameObject.SetActive( false );
		m_aniToExplo.ResetToBeginning( false );
		m_aniExplo.gameObject.SetActive( false );
		m_aniExplo.ResetToBeginning( false );

	}   // setDXY



	//-------------------------------------------

	public  void  setShootContinue (    int   iStartX   ,   int   iStartY  ,   
	                             		int   vX        ,   int   vY       ,    sbyte   stu  ,  bool  bSetDXY = false  ) 
	{
		m_v3.x = iStartX;
		m_v3.y = iStartY;
		// Heading in degrees, with 57.295776 converting from radians. For example, vX 0 and vY 100
		// give atan2(100, 0) = 90 and z 0, while vX 100 and vY 0 give atan2(0, -100) = 180 and z
		// -90.
		m_v3R.z = (   90f -  Mathf.Atan2(  ( float )vY  ,  ( float )( -vX ) ) *  57.295776f   );



		// With bSetDXY, the base setDXY gets a target one velocity step from the start. Otherwise
		// only the velocity is replaced and the trail history is kept.
		if ( bSetDXY ) {
			setDXY( m_v3 , ( float )( iStartX + vX )  ,  ( float )( iStartY + vY )  ,  m_v3R );

		}else {
			m_fVx = vX;
			m_fVy = vY;
		}   // if

		//----------

		if ( m_v3R.z > 180f ) {
			m_v3R.z -= 360f;
		}

		if ( m_v3R.z <= -180f ) {
			m_v3R.z += 360f;
		}



		// Only stu 4, 5 and 6 change state here; any other value leaves m_bLife and the timers as
		// they are.
		switch( stu ) {
		case  4:
			// While m_bLife is set, _move mirrors the heading on each bounce.
			m_bLife = true;
			m_tf.localEulerAngles = m_v3R;   // targeted 要依子彈的角度轉向
			break;

		case  5:
			// With m_bLife false, _move stops mirroring the heading and rotation is left to
			// _dieRotate.
			m_bLife = false;

			if (    !m_aniToExplo.gameObject.activeInHierarchy    ) {
				m_aniToExplo.gameObject.SetActive( true );
			}

			//----------
			//------
			if ( iStartX == -m_iHalfScrW ) {
			   m_iDieRoteValue = ( int )( ( m_v3R.z == 90f )   ?  
			   							  0f : 
			   							  (   ( m_v3R.z < 90f  )?    0f - m_v3R.z   :   180 - m_v3R.z   ) );
			}

			//------
			if ( iStartX == m_iHalfScrW ) {
			   m_iDieRoteValue = ( int )( ( m_v3R.z == -90 )   ?  
			   							  0f : 
			   							  (   ( m_v3R.z > -90f  )?    0f - m_v3R.z   :   -180 - m_v3R.z   ) );
			}

			//------
			if ( iStartY == m_iHalfScrH ) {
			   m_iDieRoteValue = ( int )( ( m_v3R.z == 0f )   ?  
			   							  0f : 
			   							  (   ( m_v3R.z > 0f  )?    90f - m_v3R.z   :   m_v3R.z + 90 )   );
			}

			//------
			if ( iStartY == -m_iHalfScrH ) {
			   m_iDieRoteValue = ( int )( ( m_v3R.z == 180f )   ?  
			   							  0f : 
			   							  (   ( m_v3R.z > 0f  )?    90f - m_v3R.z   :   m_v3R.z + 90 )   );
			}

			// The guard stops repeated status-5 bounces from stacking spins; the first tick runs
			// at once, then every DEF_DIE_ROTATE_INTERVAL seconds.
			if ( !IsInvoking( "_dieRotate" ) ) {
				InvokeRepeating( "_dieRotate" ,0f ,  DEF_DIE_ROTATE_INTERVAL );
			}

			break;

		case  6:
			m_bLife = false;

			// Likewise, only one pending _toExploOK is allowed.
			if ( !IsInvoking( "_toExploOK" ) ) {
				Invoke      ( "_toExploOK"   ,    0.3f         );    // 收到stu之後0.3秒開始爆炸
			}

			break;
		}	// switch


	enabled = true ;
	}   // setShootContinue




	private GameObject _getEfft() {
		GameObject     goRe;

		// The pool is used front first. New effects are children of the drill's parent, so they
		// stay in place while the drill flies on.
		if ( m_vecEfftPool.Count > 0 ) {
			goRe = m_vecEfftPool[ 0 ];
			m_vecEfftPool.RemoveAt( 0 );
		} else {
			// 該角色的擊中特效
			goRe = NGUITools.AddChild(  ( m_tf.parent ).gameObject , m_goEfft[ 0 ]  );
			goRe.layer = m_tf.gameObject.layer;
		}

		goRe.transform.localPosition     = m_tf.localPosition;
		goRe.transform.localEulerAngles  = m_tf.localEulerAngles;

		TweenAlpha   twAlpha;
		// The effect prefab must carry both TweenAlpha and TweenScale; both are rewound so a
		// pooled effect replays from the start.
		twAlpha = goRe.GetComponent < TweenAlpha > ();
		twAlpha.ResetToBeginning();
		twAlpha.enabled = true;

		TweenScale   twScale;
		twScale = goRe.GetComponent < TweenScale > ();
		twScale.ResetToBeginning();
		twScale.enabled = true;

		goRe.SetActive( true );

		return  goRe;
	}   // _getEfft 


	//---
	private void _delEfft( GameObject goEfft  ) {
		goEfft.SetActive( false );

		m_vecEfftPool.Add( goEfft );
	}   // _delEfft 


	//---
	private IEnumerator  _waitToDelEfft(  GameObject  goEfft  ) {   
		yield return new WaitForSeconds(  1 );

		_delEfft( goEfft );
	}   // _waitToDelEfft



	//-------------------------------------------------
	// 鑽頭子彈移動,比普通子彈多了碰撞時的轉向
	protected override void  _move(  ) { 

		// Zero velocity, as set by _toExploOK, freezes both movement and the trail update.
		if(   m_fVx != 0  ||  m_fVy != 0   ) {
			bool   bSend = false;

			m_v3.x += m_fVx * Time.deltaTime;
			m_v3.y += m_fVy * Time.deltaTime;

			//--------------------------
			if ( m_v3R.z > 180f ) {
				m_v3R.z -= 360f;
			}

			if ( m_v3R.z <= -180f ) {
				m_v3R.z += 360f;
			}

			//----------
			if(   m_v3.x < -m_iHalfScrW   &&   m_fVx < 0   ) {
				m_v3.x  = -m_iHalfScrW;
				m_fVx  *= -1;

				if ( m_bLife ) {
					m_v3R.z = 0f - m_v3R.z;
				}

				bSend = true;

			}else if(   m_v3.x > m_iHalfScrW   &&   m_fVx > 0   ) {
				m_v3.x  = m_iHalfScrW;
				m_fVx  *= -1;

				if ( m_bLife ) {
					m_v3R.z = 0f - m_v3R.z;
				}

				bSend = true;
			}

			//----------
			if(    m_v3.y > m_iHalfScrH    &&   m_fVy > 0   ){
				m_v3.y  = m_iHalfScrH;
				m_fVy  *= -1;

				if ( m_bLife ) {
					m_v3R.z = 180f - m_v3R.z;
				}

				bSend = true;

			}else if(    m_v3.y < -m_iHalfScrH    &&   m_fVy < 0   ){
				m_v3.y  = -m_iHalfScrH;
				m_fVy  *= -1;

				if ( m_bLife ) {
					m_v3R.z = 180f - m_v3R.z;
				}

				bSend = true;
			}


			//----------
			m_tf.localPosition = m_v3;
			//----------
			if ( bSend ) {

				if ( m_isMyFort ) {
                    OK2_GlobalResource.Instance.SndMgr.Play( OK2_GlobalResource.Instance.SndMgr.SE_DRILL_HIT_WALL ,false, -1 ,0f, false );
				}

				iG_ShakeEffect.Instance.doShake(   -1   ,   2   ,   false  ,  null  ,  0.9f  ,  1   );    // 試試看把每個震動設置的時間縮短

				// With setCanHitTimes(7), bounce 1 leaves the count at 1 and reports DRILL with 6.
				// Bounces 2 and 3 bring it to 0 and -1 and report DRILL_GOING_EXPLO with 5.
				// Bounces 4 to 8 count m_iDieHitTimes from 4 to 0, and the last one reports
				// DRILL_EXPLO with 0. Bounce 9 gives -1 and is not reported.
				int            iCanHitTimes = 0;
				if (    m_iCanHitTimes >= 0    ) {
					// 鑽頭還沒按設置的次數去撞牆
					--  m_iCanHitTimes;

					if ( m_iCanHitTimes <= 0 ) {
						//--------------------
						if ( m_isMyFort ) {
	                        OK2_GlobalResource.Instance.SndMgr.StopSoundByOrder(3);
	                        OK2_GlobalResource.Instance.SndMgr.Play( OK2_GlobalResource.Instance.SndMgr.SE_DRILL_GOING_EXPLO ,false, 3 ,0f, true );
						}

						m_sStu = OceanKing2.GameDefine.BulletTypeID.DRILL_GOING_EXPLO;   // 鑽頭達設置的次數, 在撞牆即將爆炸的時候
						iCanHitTimes = DEF_DIE_HIT_TIMES;   // 死掉的時候how many time can hit
					}else {
						m_sStu = OceanKing2.GameDefine.BulletTypeID.DRILL;    // 鑽頭
						iCanHitTimes = m_iCanHitTimes + DEF_DIE_HIT_TIMES;   // 死掉時hit次數不一定有那麼多次了
					}
				}else {
					--  m_iDieHitTimes;
					iCanHitTimes = m_iDieHitTimes;   // 撞死獲得天賦時 以此值為主
					if ( m_iDieHitTimes == 0 ) {
						m_sStu = OceanKing2.GameDefine.BulletTypeID.DRILL_EXPLO;   // 折完角度重生時
					}else if ( m_iDieHitTimes > 0 ) {
						m_sStu = OceanKing2.GameDefine.BulletTypeID.DRILL_GOING_EXPLO;   // 折完角度正在生長期間
					}
				}


				// A negative value means the die countdown is over, so nothing is reported and the
				// status is not reapplied.
				if ( iCanHitTimes >= 0 ) {

					if ( m_isMyFort ) {
						// 產生繼續飛行的新子彈
						if(   m_shootReqCB   !=   null   ) {
							// Arguments go in the order velocity x, velocity y, status, position
							// x, position y, remaining hits, whatever the delegate's parameter
							// names say.
							m_shootReqCB(
								         BulletVx,   
										 BulletVy,   
										 ( sbyte )m_sStu,   
										 ( int )m_v3.x,   
										 ( int )m_v3.y,   
										 iCanHitTimes 
										);
						}
					}   // if


					// The same status is also applied locally at once, through the stu switch in
					// setShootContinue.
					setShootContinue(
					                 ( int )m_v3.x,   
					                 ( int )m_v3.y,   
					                 BulletVx,   
					                 BulletVy,   
					                 ( sbyte )m_sStu,   
					                 false
					                );

	            }   // if
	        }   // if


			//--------------------------

			// 將位置存入尾巴的List

			if ( m_vecTailPos.Count >= m_vecTail.Count ) {
				m_vecTailPos.RemoveAt( 0 );
				m_vecTailRot.RemoveAt( 0 );
			}

			// Once the hit budget is spent, no more positions are recorded and one more leading
			// segment is hidden each frame.
			if ( m_iCanHitTimes > 0 ) {
				m_vecTailPos.Add( m_v3 );
				m_vecTailRot.Add( m_v3R );
			}else {
				++ m_iTailStartIdx;
			}


			//--------------------
			// 位置存入List的陣列之後 顯示或設定角度
			int  iMaxCon = m_vecTail.Count;
			if (    m_iTailStartIdx < iMaxCon    ) {
				// Segments from m_iTailStartIdx onward take recorded positions newest first, so
				// the first visible segment sits nearest the drill; segments with no position left
				// stay hidden.
				int    iStPos = m_vecTailPos.Count - 1;

				for (   int   icon = 0;   icon < iMaxCon;   ++ icon   ) {


					if (    icon < m_vecTailPos.Count && iStPos >= 0    ) {
						Transform   tfNext = m_vecTail[ icon ];

						if ( icon >= m_iTailStartIdx ) {
							if (    tfNext.parent != m_tf.parent    ) {
								// Reparenting to the drill's parent puts the recorded local
								// positions in the same space as m_v3.
								tfNext.parent = m_tf.parent;
							}

							tfNext.localPosition = m_vecTailPos[ iStPos ];
							tfNext.localEulerAngles = m_vecTailRot[ iStPos ];

							//------------
							if (    !tfNext.gameObject.activeInHierarchy    ) {
								tfNext.gameObject.SetActive( true );
							}

							--  iStPos;

						}else   {
							if (    tfNext.gameObject.activeInHierarchy    ) {
								tfNext.gameObject.SetActive( false );
							}
						}   // if

					}else {
						if (    m_vecTail[ icon ].gameObject.activeInHierarchy    ) {
							m_vecTail[ icon ].gameObject.SetActive( false );
						}
						
					}
				}   // for 

			} else if (    m_iTailStartIdx == iMaxCon    ) {
				// Once every segment is hidden, the loop above no longer runs, so the last segment
				// is turned off here.
				if (    m_vecTail[ iMaxCon - 1 ].gameObject.activeInHierarchy    ) {
					m_vecTail[ iMaxCon - 1 ].gameObject.SetActive( false );
				}
			}

		}   // if

	}   // _move 

	//-------------------------------------------------

	//-------------------------------------------------
	private void  _dieRotate(  ) {
		// Reads the current rotation so each tick adds m_iDieRoteValue to it; for example, a step
		// of -30 every 0.2 s turns the drill 150 degrees a second.
		m_v3R = m_tf.localEulerAngles;

		m_v3R.z += m_iDieRoteValue;

		// 轉向 
    	m_tf.localEulerAngles = m_v3R;
	}   // _dieRotate 



	//=========================================
	private void _toExploOK() {
		// Stopping the spin and zeroing velocity keeps _move from moving the drill or updating the
		// trail while the explosion plays.
		CancelInvoke( "_dieRotate" );

		m_fVx = 0f;
		m_fVy = 0f;

		iG_ShakeEffect.Instance.doShake(   8   ,   10   ,   false  ,  null  ,  0.9f  ,  1   );

		//--------
		// 收到類型6 => 特效動畫  定位  碰撞判斷到此類型6 會開始爆炸
		// 在Stop()時 : 1.無敵狀態終止 2.開始找新目標 3.關掉這個鑽頭 => clear() 
		if(   m_cbToExploOK   !=   null   ) {
			m_cbToExploOK();
		}


	}   // _toExploOK 


	//=========================================
	public delegate void shootReqFunc( int iLocationX, int iLocationY, sbyte BulletTypeID, int iStartLocationX, int iStartLocationY, int iCanHitTimes );


}   // OK2_Bullet_Drill
