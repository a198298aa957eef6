/*
 * A king fish with a crosshair sprite that follows the current animation frame. A table from frame
 * name to local offset is built by stepping the animator through the appear and swim frames, and
 * LateUpdate places the crosshair from it each frame. Hit rects and position are taken from the
 * crosshair, not the fish body. init plays appear, which chains into swim. Retract lets the
 * current clip finish and then retracts. Die shakes the fish and, one second later, shows coins
 * and a head.
 */
using UnityEngine;
using System.Collections.Generic;

public class OK2_fishTacoKingHnd : OK2_KingFishCtrl
{
	private			int								m_iBaseDepth;
	public			Transform						m_tfCntrCrsshr;
	public			UISprite						m_sptCrosshair;
	public			List<Vector3>					m_vecCrsshrApprPos;
	public			List<Vector3>					m_vecCrsshrSwngPos;
	public 			OK2_fishHnd.aniInfo				m_aniInfo_Appear;
	public 			OK2_fishHnd.aniInfo				m_aniInfo_Retract;
	private			Transform						m_tfCrosshair;
	private			Dictionary<string , Vector3>	m_dicCrsshrPos;
	
	/// <summary>
	/// Crosshair depth while swimming; appear and retract use BaseDepth.
	/// </summary>
	private readonly	int							DEF_SWING_DEPTH = 60;
	
	public int BaseDepth
	{
		get{return m_iBaseDepth;}
		set{m_iBaseDepth = value;}
	}
	
	/// <summary>
	/// Recomputes each rect from its sprite size in atlas pixels, scale and offset, centred on the
	/// crosshair with y negated. A crosshair at (100, 50) with a 40x20 sprite, scale 1 and no
	/// offset gives x 80, y -60, width 40, height 20. m_vecRect needs at least as many entries as
	/// m_vecColliderInfo.
	/// </summary>
	public override List<Rect> vecRect 
	{
		get{
			
			for(int i = 0 ; i < m_vecColliderInfo.Count ; i++){
				
				colliderInfo info = m_vecColliderInfo[i];
				
				UISpriteData	data	= info.SpriteView.GetAtlasSprite();
				float			pxSize	= info.SpriteView.atlas.pixelSize;
				float			width	= ((float)data.width) * pxSize;
				float			height	= ((float)data.height) * pxSize;
				
				float w = width;
				float h = height;
				
				float sclx	= info.m_fScaleX;
				float scly	= info.m_fScaleY;
				float offx	= info.OffsetX;
				float offy	= info.OffsetY;
				
				Rect r = m_vecRect[i];
				r.x = m_tfCrosshair.localPosition.x -  w * 0.5f * sclx + offx;
				r.y = -m_tfCrosshair.localPosition.y - h * 0.5f * scly - offy;
				r.width		= w * sclx;
				r.height	= h * scly;
				
				m_vecRect[i] = r;
			}
			return m_vecRect;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		m_dicCrsshrPos		= new Dictionary<string, Vector3>();
		m_tfCrosshair	= m_sptCrosshair.transform;
		m_sptCrosshair.enabled = false;
	}

	void Start()
	{
		// After this the crosshair sits under the container, not under the fish.
		m_tfCrosshair.parent = m_tfCntrCrsshr;
		if(m_dicCrsshrPos.Count == 0){
			initCrsshrPos();
		}
	}
	void LateUpdate()
	{
		// Once the sprite is hidden or the fish is dead, the crosshair is hidden and per-frame
		// placement stops; Appear turns it back on.
		if(!m_AniScript.sprite.enabled || !isLife){
			m_sptCrosshair.enabled = false;
			this.enabled = false;
			return;
		}

		// An unknown frame name skips placement for this frame; an empty table is rebuilt first.
		if(!m_dicCrsshrPos.ContainsKey(m_AniScript.sprite.spriteName)){
			if(m_dicCrsshrPos.Count == 0){
				initCrsshrPos();
			}
			return ;
		}
		if(m_sptCrosshair.enabled == false){
			m_sptCrosshair.enabled = true;
		}
		// The stored offsets are in the fish's local space. The crosshair is parented to the fish
		// to apply them, then returned to its container, which keeps the world position.
		Transform tfParent = m_tfCrosshair.parent;
		m_tfCrosshair.parent = m_tf;
		m_tfCrosshair.localPosition = m_dicCrsshrPos[m_AniScript.sprite.spriteName];
		m_tfCrosshair.parent = tfParent;
	}

	public override void init(int iMainScriptID , int FishKind , bool dontDel = false)
	{
		// Clears timers left from an earlier use, so a reused fish does not get a late
		// setCanClear.
		StopAllCoroutines();
		CancelInvoke("setCanClear");
		
		m_iMainScriptID = iMainScriptID;
		m_bDontDel = dontDel;
		
		// m_bLife stays false until setup ends, so Die ignores this fish in the meantime.
		m_bLife			= false;
		m_bCanDel		= false;
		
		m_bHit			= false;
		m_vecAwardMsgID.Clear();
		m_winScoreHnd	= null;
		
		m_v3HeadShowPos = Vector3.zero;
		
		Appear();
		
		m_AniScript.sprite.color = DEF_NORMAL_TINT;
		if(m_twA != null){
			m_twA.enabled = false;
			m_twA.ResetToBeginning();
		}
			
		m_bLife = true;
	}

	/// <summary>
	/// For frames 0 to n-1 of the appear prefix, then of the swim prefix, this pairs each sprite
	/// name with the list entry at the same index. A name already present keeps its first position,
	/// and the original prefix is restored at the end.
	/// </summary>
	private void initCrsshrPos()
	{
		string szOld = m_AniScript.namePrefix;
		
		m_AniScript.namePrefix = m_aniInfo_Appear.Prefix;
		for(int i = 0 , loop = m_vecCrsshrApprPos.Count ; i < loop ; i++){
			m_AniScript.ChangeSprite(i);
			if(!m_dicCrsshrPos.ContainsKey(m_AniScript.sprite.spriteName)){
				m_dicCrsshrPos.Add(m_AniScript.sprite.spriteName , m_vecCrsshrApprPos[i]);
			}
		}
		
		m_AniScript.namePrefix = m_aniInfo_Swim.Prefix;
		for(int i = 0 , loop = m_vecCrsshrSwngPos.Count ; i < loop ; i++){
			m_AniScript.ChangeSprite(i);
			
			if(!m_dicCrsshrPos.ContainsKey(m_AniScript.sprite.spriteName)){
				m_dicCrsshrPos.Add(m_AniScript.sprite.spriteName , m_vecCrsshrSwngPos[i]);
			}
		}
		
		m_AniScript.namePrefix = szOld;
	}
	
	public override void clear(float delayTime = 0.3f)
	{
		if(m_twA != null){
			m_twA.enabled = false;
		}
		if(m_twPos != null){
			m_twPos.enabled = false;
		}
		if(m_twRot != null){
			m_twRot.enabled = false;
		}
		if(m_twColor != null){
			m_twColor.enabled = false;
		}
		if(m_winScoreHnd != null){
			m_winScoreHnd.clear();
			m_winScoreHnd = null;
		}
		
		m_vecAwardMsgID.Clear();
		
		// Pending score is paid out as coins from the crosshair and then zeroed, so a second clear
		// pays nothing.
		if(m_scoreInfo.Score > 0){
			
			OK2_GlobalResource.Instance.WinShowCtrl.showCoin(position , m_scoreInfo.Odds, m_scoreInfo.v3ToPos , m_scoreInfo.hitFort.isMyFort, m_cbDie);
			m_scoreInfo.Score = 0;
		}
		
		if(m_aniCoinEfft != null){
			OK2_PoolMgr.Instance.ClearCoinEfft(m_aniCoinEfft.transform , 0);
			m_aniCoinEfft = null;
		}

		m_sptCrosshair.enabled = false;
		
		m_AniScript.sprite.enabled = false;
		m_AniScript.enabled = false;

		if(m_cbDie != null){
			m_cbDie = null;
		}
	}
	
	public override Vector3 position{
		get{return m_tfCrosshair.localPosition;}
	}

	public void Appear()
	{
		// When the appear clip finishes, it chains into Swim.
		_setAniInfo(m_aniInfo_Appear , Swim);
		m_AniScript.sprite.enabled	= true;
		m_sptCrosshair.depth		= m_iBaseDepth;
		this.enabled				= true;
	}
	
	public override void Swim()
	{
		_setAniInfo(m_aniInfo_Swim , null);
		m_sptCrosshair.depth = DEF_SWING_DEPTH;
	}

	/// <summary>
	/// The current clip is not cut. Looping stops so the clip plays out, then _setToRetract starts
	/// the retract clip, which ends in setCanClear.
	/// </summary>
	public void Retract()
	{
		m_AniScript.loop				= false;
		m_AniScript.callWhenFinished	= _setToRetract;
	}

	private void _setToRetract()
	{
		_setAniInfo(m_aniInfo_Retract , setCanClear);
		m_sptCrosshair.depth = m_iBaseDepth;
	}
	
	public override void Die(cbFunc callback = null , bool dieRightNow = false)
	{
		// A dead fish ignores Die, so a second call cannot replace the callback or restart the
		// sequence.
		if(! m_bLife){return ;}
		m_cbDie = callback;
		
		m_bLife = false;
		_beGotten(dieRightNow);
	}
	
	protected override void _beGotten(bool dieRightNow = false)
	{
		// Fallback clear after 10 seconds; the normal path clears after 1 second in
		// _onGottenAniFinish.
		Invoke("setCanClear" , 10.0f);
		m_AniScript.enabled = false;
		m_sptCrosshair.enabled = false;
		
		iG_ShakeEffect.Instance.doShake(16, 10, false, m_tf , 0.9f , 1);
		if(!gameObject.activeSelf){
			gameObject.SetActive(true);
		}
		Invoke("_onGottenAniFinish" , 1.0f);
	}
	
	private void _onGottenAniFinish()
	{
		_showCoin();
		// The head is shown where the crosshair stands.
		m_v3HeadShowPos = m_tfCrosshair.localPosition;
		_showHead(OK2_winHeadHnd.winHeadType.Taco);
		setCanClear();
	}
	
	private void _setAniInfo(OK2_fishHnd.aniInfo info , iG_UISpriteAnimation.cbFunc cb = null)
	{
		// Disables the animator, copies every info field, rewinds, sets the finish callback and
		// enables it again. A null cb clears any earlier callback.
		m_AniScript.enabled				= false;
		
		m_AniScript.m_FPS				= info.FPS;
		m_AniScript.namePrefix			= info.Prefix;
		
		m_AniScript.loop				= info.beLoop;
		m_AniScript.m_Snap				= info.beSnap;
		m_AniScript.m_iStartIndex		= info.StartIndex;
		m_AniScript.m_iEndIndex			= info.EndIndex;
		
		m_AniScript.m_bHideWhenEnd		= info.beHideWhenEnd;
		m_AniScript.m_bIgnoreTimeScale	= info.beIgnoreTimeScale;
		
		m_AniScript.ResetToBeginning(true);	
		
		m_AniScript.callWhenFinished	= cb;

		m_AniScript.enabled				= true;
	}
}
