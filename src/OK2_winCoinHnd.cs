/*
 * Animates a won coin in two tween legs and then returns it to the pool. Awake keeps the tween's
 * designed jump as offsets. show sets the start and target, and init plays the jump relative to
 * the current position. _onJumpOK then moves the coin linearly to the target in 0.5 seconds, and
 * _onGetOK hands it back through clear.
 */
using UnityEngine;

public class OK2_winCoinHnd : MonoBehaviour {
	iG_UISpriteAnimation		m_ani;
	TweenPosition				m_twPos;

	Vector3						m_v3JumpFrom;
	Vector3						m_v3JumpTo;
	AnimationCurve				m_aniCurveJump;
	float						m_fJumpDuration;
	EventDelegate				m_dgJumpOK;
	EventDelegate				m_dgGetOK;
	
	private		readonly float		DEF_COIN_GET_TIME	= 0.5f;
	
	Transform					m_tf;
	Vector3						m_v3ToPos;
	
	void Awake()
	{
		m_twPos = gameObject.GetComponent<TweenPosition>();
		if(m_twPos == null){
			Debug.LogError("get TweenPosition Err !");
			return ;
		}
		m_twPos.enabled				= false;

		// The inspector values are saved because the same tween is later reused for the straight
		// leg, and init must restore them.
		m_v3JumpFrom				= m_twPos.from;
		m_v3JumpTo					= m_twPos.to;
		m_aniCurveJump				= m_twPos.animationCurve;
		m_fJumpDuration				= m_twPos.duration;
		m_dgJumpOK					= new EventDelegate(_onJumpOK);
		
		m_dgGetOK					= new EventDelegate(_onGetOK);

		m_ani = gameObject.GetComponent<iG_UISpriteAnimation>();
		if(m_ani == null){
			Debug.LogError("get iG_UISpriteAnimation Err !");
			return ;
		}
		m_ani.enabled				= false;

		m_tf = transform;
	}

	void Start()
	{
		this.enabled	= false;
	}

	public void init()
	{
		if(m_twPos != null){
			Vector3 v3 = m_tf.localPosition;
			m_twPos.ResetToBeginning();
			// For example, at (10, 0) with a designed jump from (0, 0) to (0, 50), the coin moves
			// from (10, 0) to (10, 50).
			m_twPos.from		= v3 + m_v3JumpFrom;
			m_twPos.to			= v3 + m_v3JumpTo;
			m_twPos.animationCurve	= m_aniCurveJump;
			m_twPos.duration	= m_fJumpDuration;
			// Clearing first keeps exactly one finish handler for each leg.
			m_twPos.onFinished.Clear();
			m_twPos.onFinished.Add(m_dgJumpOK);
			m_twPos.enabled		= true;
		}else{
			Debug.LogError("m_twPos is null !");
			_onJumpOK();
		}
		
		if(m_ani != null){
			m_ani.enabled = true;
		}
	}

	public void clear()
	{
		OK2_PoolMgr.Instance.ClearCoin(m_tf , 0);
	}

	public void show(Vector3 v3StPos , Vector3 v3ToPos)
	{
		m_tf.localPosition	= v3StPos;
		m_v3ToPos			= v3ToPos;
		init();
	}
	
	private	void _onJumpOK()
	{
		if(m_twPos != null){
			Vector3 v3 = m_tf.localPosition;
			m_twPos.ResetToBeginning();
			m_twPos.from					= v3;
			m_twPos.to						= m_v3ToPos;
			m_twPos.animationCurve			= AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
			m_twPos.duration				= DEF_COIN_GET_TIME;
			
			m_twPos.onFinished.Clear();
			m_twPos.onFinished.Add(m_dgGetOK);
			m_twPos.enabled					= true;
		}
	}

	private void _onGetOK()
	{
		clear();
	}
}
