/*
 * Moves a power-bar line and keeps a clipped panel's offset matched to it. setPowerPos jumps both
 * at once, while setPowerTo tweens the line and enables Update. Each frame Update copies the
 * line's y into the clip offset until the offset equals the target y, then disables itself.
 * m_v3Pos and m_v2Offset hold the current target, and init applies them again.
 */
using UnityEngine;

public class S4R_PowerHnd : MonoBehaviour 
{	
	public UIPanel m_pnlPowerAni = null;
	
	public Transform m_tfLineCntr = null;
	
	private TweenPosition m_twPos = null;
	
	private Vector2 m_v2Offset;
	private Vector3 m_v3Pos;
	/****************** Private Function ****************/
	void Awake(){
		
		if(m_pnlPowerAni == null){
			Debug.LogError ("m_pnlPowerAni is null");
		}
		if(m_tfLineCntr == null){
			Debug.LogError ("m_tfLineCntr is null");
		}

		m_v2Offset = Vector2.zero;
		m_v3Pos = Vector3.zero;
		
		// Reuses a tween already on the line, or adds one if there is none.
		m_twPos = m_tfLineCntr.GetComponent<TweenPosition>();
		if(m_twPos == null){
			m_twPos = m_tfLineCntr.gameObject.AddComponent<TweenPosition>();
		}

		m_twPos.enabled = false;
	}//end function Awake
	
	void Start(){
		enabled = false;
	}
	
	void Update(){
		_chkPowerOffset();
	}//end function Update
	/****************** Public Function ******************/
	public void init(){
		
		m_pnlPowerAni.clipOffset = m_v2Offset;
		m_tfLineCntr.localPosition = m_v3Pos;
		
	}//end function init
	
	public void clear(){
		init();	m_twPos.enabled = false;
	}//end function clear
	
	public void setPowerPos(float Goal){
		// Stops a running tween so the jump is not overwritten by it.
		if(m_twPos.enabled) {m_twPos.enabled = false;	enabled = false;}
		
		m_v2Offset.y = Goal;
		m_v3Pos.y = Goal;
		
		m_pnlPowerAni.clipOffset = m_v2Offset;
		m_tfLineCntr.localPosition = m_v3Pos;
	}//end function setPowerPos
	public void setPowerTo(float Goal){
		// Ignored while a tween is running or when the target is unchanged, so a new target cannot
		// interrupt a move in progress.
		if(m_v3Pos.y == Goal || m_twPos.enabled) return;
		
		m_v3Pos.y = Goal;
		
		m_twPos.from = m_tfLineCntr.localPosition;	m_twPos.value = m_tfLineCntr.localPosition;	m_twPos.ResetToBeginning();
		m_twPos.to = m_v3Pos;
		
		m_twPos.enabled = true; enabled = true;
	}//end function setPowerTo
	/******************** Private Function ********************/
	private void _chkPowerOffset(){
		// The comparison is an exact float match. The offset reaches the target once the tween
		// leaves the line exactly at the target y, and then Update turns itself off.
		if(m_pnlPowerAni.clipOffset.y != m_v3Pos.y){
			m_v2Offset.y = m_tfLineCntr.localPosition.y;
			m_pnlPowerAni.clipOffset = m_v2Offset;
		}else{
			enabled = false;
		}//end else
	}//end function _chkPowerOffset
}//end class S4R_PowerHnd
