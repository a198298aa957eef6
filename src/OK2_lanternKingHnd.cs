/*
 * A king fish whose mask container follows its current animation frame and stays inside a fixed
 * rectangle. Offsets per frame name come from the swim frames and, if a get prefix is set, the get
 * frames. FixedUpdate places the mask while the fish manager allows updates. OnDisable parks the
 * mask at a fixed corner. Dying plays the get animation, spins the fish, then shows coins and a
 * head.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OK2_lanternKingHnd : OK2_KingFishCtrl
{
	public			List<Vector3>					m_vecSwimMaskPos;
	public			List<Vector3>					m_vecGetMaskPos;
	private			Dictionary<string , Vector3>	m_dicMaskPos;
	public			Transform						m_tfMaskCntr;
	
	/// <summary>
	/// Clamp bounds keep local x within ±1800 and y within ±900; OnDisable also uses this value as
	/// the parking spot.
	/// </summary>
	private readonly	Vector3						DEF_POSITION	= new Vector3(1800.0f , -900.0f , 0.0f);
	
	private 			Vector3						m_v3Tmp			= Vector3.zero;
	
	protected override void Awake()
	{
		base.Awake();
		
		if(m_vecSwimMaskPos.Count == 0){
			Debug.LogError("m_vecSwimMaskPos.Count is 0");
		}
		if(m_vecGetMaskPos.Count == 0){
			Debug.LogError("m_vecGetMaskPos.Count is 0");
		}
		
		m_dicMaskPos = new Dictionary<string, Vector3>();
	}

	void Start()
	{
		// Starts disabled; _onFadeInOK enables per-step placement after the fade-in delay.
		this.enabled = false;
		if(m_dicMaskPos.Count == 0){
			initMaskPos();
		}
	}

	void FixedUpdate()
	{
		if(!OK2_GlobalResource.Instance.AllFishMgr.m_bUpdateFish){
			return ;
		}
		
		// An unknown frame name rebuilds the table and skips this step; names already present are
		// not added again.
		if(!m_dicMaskPos.ContainsKey(m_AniScript.sprite.spriteName)){
			initMaskPos();
			return ;
		}
		if(m_tfMaskCntr != null){
			
			if(!m_tfMaskCntr.gameObject.activeSelf){
				m_tfMaskCntr.gameObject.SetActive(true);
			}
			
			// Offsets are in the fish's local space. Parenting to the fish applies them, and
			// moving back to the fish's parent keeps the world position for the clamp below.
			m_tfMaskCntr.parent = m_tf;
			m_tfMaskCntr.localPosition = m_dicMaskPos[m_AniScript.sprite.spriteName];
			m_tfMaskCntr.parent = m_tf.parent;
			
			m_v3Tmp = m_tfMaskCntr.localPosition;
			bool bSet	= false;
			// For example, (2000, 100) becomes (1800, 100) and is written back; inside the bounds
			// nothing is written.
			if(m_v3Tmp.x > DEF_POSITION.x){
				m_v3Tmp.x	= DEF_POSITION.x;
				bSet		= true;
			}
			if(m_v3Tmp.y < DEF_POSITION.y){
				m_v3Tmp.y	= DEF_POSITION.y;
				bSet		= true;
			}
			if(m_v3Tmp.x < -DEF_POSITION.x){
				m_v3Tmp.x	= -DEF_POSITION.x;
				bSet		= true;
			}
			if(m_v3Tmp.y > -DEF_POSITION.y){
				m_v3Tmp.y	= -DEF_POSITION.y;
				bSet		= true;
			}

			if(bSet){
				m_tfMaskCntr.localPosition = m_v3Tmp;
			}
		}
	}

	public void OnDisable()
	{
		if(m_tfMaskCntr != null){
			m_tfMaskCntr.parent = m_tf.parent;
			m_tfMaskCntr.localPosition = DEF_POSITION;
		}
	}

	protected override IEnumerator _onFadeInOK()
	{
		yield return new WaitForSeconds(DEF_SHOW_ALPHA_TIME);
		
		m_bLife = true;
		this.enabled		= true;
	}


	private void initMaskPos()
	{
		string szOld = m_AniScript.namePrefix;
		
		m_AniScript.namePrefix = m_aniInfo_Swim.Prefix;
		for(int i = 0 , loop = m_vecSwimMaskPos.Count ; i < loop ; i++){
			m_AniScript.ChangeSprite(i);
			if(!m_dicMaskPos.ContainsKey(m_AniScript.sprite.spriteName)){
				m_dicMaskPos.Add(m_AniScript.sprite.spriteName , m_vecSwimMaskPos[i]);
			}
		}
		
		// Get frames are added only when a get prefix is configured.
		if(m_aniInfo_Get.Prefix != string.Empty){
			m_AniScript.namePrefix = m_aniInfo_Get.Prefix;
			for(int i = 0 , loop = m_vecGetMaskPos.Count ; i < loop ; i++){
				m_AniScript.ChangeSprite(i);
				
				if(!m_dicMaskPos.ContainsKey(m_AniScript.sprite.spriteName)){
					m_dicMaskPos.Add(m_AniScript.sprite.spriteName , m_vecGetMaskPos[i]);
				}
			}
		}
		
		// Falls back to the shared mask container when none is assigned.
		if(m_tfMaskCntr == null){
			m_tfMaskCntr = OK2_GlobalResource.Instance.m_tfMaskCntr;
		}
	
		m_AniScript.namePrefix = szOld;
	}
	
	public override void Die(cbFunc callback = null , bool dieRightNow = false)
	{
		if(! m_bLife){return ;}
		m_cbDie = callback;
		
		m_bLife = false;
		_beGotten(dieRightNow);
		
		// The rotation tween is created once, left disabled and reused on later deaths.
		if(m_twRot == null){
			m_twRot = gameObject.AddComponent<TweenRotation>();
			m_twRot.enabled = false;
			m_twRot.style		= UITweener.Style.Loop;
			m_twRot.duration	= DEF_DIE_FISH_ROT_TIME;
			m_twRot.ignoreTimeScale = true;
		}
		Vector3 v3 = m_tf.localEulerAngles;
		m_twRot.from = v3;
		// Adds 1080 degrees, three full turns, from the current angle, and the tween loops.
		v3.z += 1080.0f;
		m_twRot.to	= v3;
		m_twRot.enabled = true;
	}
	
	protected override void _beGotten(bool dieRightNow = false)
	{
		// Fallback clear after 10 seconds in case the get animation never finishes.
		Invoke("setCanClear" , 10.0f);
		_setAniInfo(m_atlas_get , m_aniInfo_Get);
		// Assigned after _setAniInfo so this is the callback in effect when the get clip ends.
		m_AniScript.callWhenFinished = _onGottenAniFinish;
		
	}
	
	private void _onGottenAniFinish()
	{
		_showCoin();
		_showHead(OK2_winHeadHnd.winHeadType.Lantern);
		setCanClear();
	}
}
