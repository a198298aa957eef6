using UnityEngine;
using OceanKing2;

/// <summary>
/// A barrel of a fort, of type m_btType, that may shoot every m_iShootInterval seconds. showShoot
/// plays its recoil and, when that ends, calls back to shoot (cb) or to check what the shot hit
/// (cbID with the bullet ID).
/// </summary>
public class OK2_Barrel_Nor : MonoBehaviour
{
	public delegate void cbFunc();
	public delegate void cbFuncID(int iBulletID);

	public GameDefine.BarrelID m_btType = GameDefine.BarrelID.NORMAL;
	public float m_iShootInterval = 0.25f;
	public iG_UISpriteAnimation m_aniShoot;

	protected cbFunc m_cbShoot;
	protected cbFuncID m_cbShootID;
	protected int m_iBulletID = -1;

	public virtual void init(int FortID)
	{
	}

	public virtual void clear()
	{
		m_cbShoot = null;
		m_cbShootID = null;
		if (m_aniShoot != null)
		{
			m_aniShoot.callWhenFinished = null;
			m_aniShoot.enabled = false;
		}
	}

	/// <summary>
	/// A shot still waiting for its recoil is made at once when the next one comes.
	/// </summary>
	public virtual void showShoot(cbFunc cb, cbFuncID cbID = null, int iBulletID = -1)
	{
		_onShootAniOK();
		m_cbShoot = cb;
		m_cbShootID = cbID;
		m_iBulletID = iBulletID;
		if (m_aniShoot != null && m_aniShoot.gameObject.activeInHierarchy)
		{
			m_aniShoot.loop = false;
			m_aniShoot.ResetToBeginning(false);
			m_aniShoot.callWhenFinished = _onShootAniOK;
			m_aniShoot.enabled = true;
		}
		else
		{
			_onShootAniOK();
		}
	}

	protected virtual void _onShootAniOK()
	{
		cbFunc cb = m_cbShoot;
		cbFuncID cbID = m_cbShootID;
		m_cbShoot = null;
		m_cbShootID = null;
		if (cb != null)
		{
			cb();
		}
		if (cbID != null)
		{
			cbID(m_iBulletID);
		}
	}
}
