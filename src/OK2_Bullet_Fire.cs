/*
 * A fire bullet with a square hit rectangle centred on its position; it clears itself 40 seconds
 * after being enabled unless clear runs first.
 */
using UnityEngine;


public class OK2_Bullet_Fire : OK2_BulletHnd{
	readonly int       DEF_BULLET_DEL_SELF_TIME  = 40;                  // 過N 秒之後子彈會自動消失,以免有bug發生 

	public override  Rect  rect {
		get{ 
			m_Rect.x = m_tf.localPosition.x - m_fHalfW;
			// Y is negated so the rect uses a downward y axis; the half width is used on both axes
			// because Awake makes the rect square.
			m_Rect.y = -m_tf.localPosition.y - m_fHalfW;
			return  m_Rect;
		}   // get
	}   // rect

	protected override void Awake() {
		base.Awake();

		m_fHalfH = m_fHalfW;
		m_Rect.x      = m_tf.localPosition.x - m_fHalfW;
		m_Rect.y      = m_tf.localPosition.y - m_fHalfW;
		float  fWidth  = m_fHalfW * 2;
		m_Rect.height = fWidth;
		m_Rect.width  = fWidth;

	}   // Awake()

	
	protected override void OnEnable() {
		base.OnEnable();

		Invoke( "_clear" ,   ( float )DEF_BULLET_DEL_SELF_TIME );

	}   // OnEnable() 
	
	
	private void  _clear(){
		Debug.LogWarning("Bullet_Fire _claer");
		clear( 0 );
	}   // _clear 
	
	public override void clear ( float DespawnDelay = 0 ) {
		// Cancelling the timer stops an old timeout from clearing the bullet's next use.
		CancelInvoke( "_clear" );

		base.clear( DespawnDelay );
	}   // clear


}   // Class OK2_Bullet_Fire
