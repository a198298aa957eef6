using UnityEngine;

/// <summary>
/// The electric barrel: its shot is a beam m_fBeamLength long and twice m_fBeamHalfWidth wide
/// along the barrel. The beam shows when the charge (the recoil) ends, which is also when the hit
/// check is called back, and stays until setShootAniEnd.
/// </summary>
public class OK2_Barrel_Elec : OK2_Barrel_Nor
{
	public GameObject m_goBeam;
	public float m_fBeamLength = 1300f;
	public float m_fBeamHalfWidth = 80f;

	private cbFunc m_cbAniEnd;

	private readonly float DEF_BEAM_END_TIME = 0.5f;

	public override void clear()
	{
		base.clear();
		CancelInvoke("_onBeamEnd");
		m_cbAniEnd = null;
		if (m_goBeam != null)
		{
			m_goBeam.SetActive(false);
		}
	}

	protected override void _onShootAniOK()
	{
		if (m_goBeam != null && (m_cbShoot != null || m_cbShootID != null))
		{
			m_goBeam.SetActive(true);
		}
		base._onShootAniOK();
	}

	/// <summary>
	/// v3Pos is in the space of this barrel's parent, which turns with the barrel, so the beam runs
	/// up its y axis from the barrel.
	/// </summary>
	public bool chkCollision(Vector3 v3Pos)
	{
		Vector3 d = v3Pos - transform.localPosition;
		return d.y >= 0f && d.y <= m_fBeamLength && Mathf.Abs(d.x) <= m_fBeamHalfWidth;
	}

	/// <summary>
	/// The beam fades out, then cb.
	/// </summary>
	public void setShootAniEnd(cbFunc cb)
	{
		m_cbAniEnd = cb;
		if (gameObject.activeInHierarchy)
		{
			Invoke("_onBeamEnd", DEF_BEAM_END_TIME);
		}
		else
		{
			_onBeamEnd();
		}
	}

	private void _onBeamEnd()
	{
		if (m_goBeam != null)
		{
			m_goBeam.SetActive(false);
		}
		cbFunc cb = m_cbAniEnd;
		m_cbAniEnd = null;
		if (cb != null)
		{
			cb();
		}
	}
}
