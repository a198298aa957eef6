using UnityEngine;
using OceanKing2;

/// <summary>
/// A bullet from the pool: setDXY sends it from where it stands at m_fSpeed along the line from
/// the barrel's start to the aim; it bounces off the screen's edges until chkCollision of its fort
/// finds it on a fish. showGetEffect then shows the fort's net where it hit and gives the bullet
/// back to the pool. Its rect is in the fish rects' space: y grows downward.
/// </summary>
public class OK2_BulletHnd : MonoBehaviour
{
	public UISprite m_sptBullet;
	public GameObject[] m_goEfft = new GameObject[0];			// a net for each fort
	public iG_UISpriteAnimation[] m_aniEfft = new iG_UISpriteAnimation[0];
	public GameDefine.BulletTypeID DEF_BULLET_TYPE = GameDefine.BulletTypeID.NORMAL;
	public float m_fSpeed = 700f;

	protected Transform m_tf;
	protected Rect m_Rect;
	protected float m_fHalfW;
	protected float m_fHalfH;
	protected Vector3 m_v3;
	protected Vector3 m_v3R;
	protected bool m_bLife;
	protected float m_fVx;
	protected float m_fVy;

	private readonly float DEF_EFFT_TIME = 0.5f;

	public int BulletID { get; set; }
	public bool isLife { get { return m_bLife; } set { m_bLife = value; } }
	public int BulletVx { get { return (int)m_fVx; } }
	public int BulletVy { get { return (int)m_fVy; } }
	public Vector3 position { get { return m_tf.localPosition; } }

	public virtual Rect rect
	{
		get
		{
			m_Rect.x = m_tf.localPosition.x - m_fHalfW;
			m_Rect.y = -m_tf.localPosition.y - m_fHalfH;
			m_Rect.width = m_fHalfW * 2;
			m_Rect.height = m_fHalfH * 2;
			return m_Rect;
		}
	}

	protected virtual void Awake()
	{
		m_tf = transform;
		if (m_sptBullet == null)
		{
			m_sptBullet = GetComponentInChildren<UISprite>();
		}
		// A sprite of no size (no art) still gets a box of 20 × 20.
		m_fHalfW = m_sptBullet != null && m_sptBullet.width > 0 ? m_sptBullet.width * 0.5f : 10f;
		m_fHalfH = m_sptBullet != null && m_sptBullet.height > 0 ? m_sptBullet.height * 0.5f : 10f;
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnEnable()
	{
		m_bLife = false;
		m_fVx = m_fVy = 0f;
		if (m_sptBullet != null)
		{
			m_sptBullet.enabled = true;
		}
		for (int i = 0; i < m_goEfft.Length; i++)
		{
			if (m_goEfft[i] != null) { m_goEfft[i].SetActive(false); }
		}
	}

	protected virtual void OnDisable()
	{
		CancelInvoke("_onEfftOK");
	}

	protected virtual void FixedUpdate()
	{
		_move();
	}

	/// <summary>
	/// From where it stands, along the line from v3St to (toX, toY), turned to v3R.
	/// </summary>
	public virtual void setDXY(Vector3 v3St, float toX, float toY, Vector3 v3R)
	{
		m_v3 = m_tf.localPosition;
		m_v3R = v3R;
		Vector2 dir = new Vector2(toX - v3St.x, toY - v3St.y);
		if (dir.sqrMagnitude < 0.0001f)
		{
			dir = Vector2.up;
		}
		dir.Normalize();
		m_fVx = dir.x * m_fSpeed;
		m_fVy = dir.y * m_fSpeed;
		m_tf.localEulerAngles = m_v3R;
		m_bLife = true;
	}

	public void setDXY(Vector3 v3St, Vector3 v3To, Vector3 v3R)
	{
		setDXY(v3St, v3To.x, v3To.y, v3R);
	}

	protected virtual void _move()
	{
		if (!m_bLife)
		{
			return;
		}
		float fHalfW = OK2_GameData.Instance.DEF_SCREEN_WIDTH * 0.5f;
		float fHalfH = OK2_GameData.Instance.DEF_SCREEN_HEIGHT * 0.5f;
		m_v3.x += m_fVx * Time.deltaTime;
		m_v3.y += m_fVy * Time.deltaTime;
		if (m_v3.x < -fHalfW && m_fVx < 0 || m_v3.x > fHalfW && m_fVx > 0)
		{
			m_v3.x = Mathf.Clamp(m_v3.x, -fHalfW, fHalfW);
			m_fVx = -m_fVx;
			m_v3R.z = -m_v3R.z;
		}
		if (m_v3.y < -fHalfH && m_fVy < 0 || m_v3.y > fHalfH && m_fVy > 0)
		{
			m_v3.y = Mathf.Clamp(m_v3.y, -fHalfH, fHalfH);
			m_fVy = -m_fVy;
			m_v3R.z = 180f - m_v3R.z;
		}
		m_tf.localPosition = m_v3;
		m_tf.localEulerAngles = m_v3R;
	}

	/// <summary>
	/// The bullet stops and shows the net of fort FortID, then goes back to the pool.
	/// </summary>
	public virtual void showGetEffect(int FortID)
	{
		m_bLife = false;
		m_fVx = m_fVy = 0f;
		if (m_sptBullet != null)
		{
			m_sptBullet.enabled = false;
		}
		int i = m_goEfft.Length > 0 ? FortID % m_goEfft.Length : -1;
		if (i >= 0 && m_goEfft[i] != null)
		{
			m_goEfft[i].SetActive(true);
		}
		iG_UISpriteAnimation ani = (i >= 0 && i < m_aniEfft.Length) ? m_aniEfft[i] : null;
		if (ani != null)
		{
			ani.loop = false;
			ani.ResetToBeginning(false);
			ani.callWhenFinished = _onEfftOK;
			ani.enabled = true;
		}
		else
		{
			Invoke("_onEfftOK", DEF_EFFT_TIME);
		}
	}

	private void _onEfftOK()
	{
		clear(0f);
	}

	public virtual void clear(float DespawnDelay = 0)
	{
		CancelInvoke("_onEfftOK");
		m_bLife = false;
		m_fVx = m_fVy = 0f;
		OK2_PoolMgr.Instance.ClearBullet(m_tf, DespawnDelay);
	}
}
