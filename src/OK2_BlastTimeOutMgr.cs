/*
 * Keeps a reusable pool of timeout timers, one per outstanding bullet ID. StartCdFromPool takes
 * the first idle BlastTimer, or builds one by adding an OK2_ShootTimeOut to this object, records
 * it in m_vecOutTimer and starts its countdown. Either StopCdToPool overload stops the timer and
 * moves it back to m_vecTimerPool, and clear does this for every running timer.
 */
using System.Collections.Generic;
using UnityEngine;
using lannelio;

public class OK2_BlastTimeOutMgr : MonoBehaviour
{
	[System.Serializable]
	public struct BlastTimer
	{
		public int m_iBulletID;

		public OK2_ShootTimeOut m_Timer;
	}

	public List<BlastTimer> m_vecTimerPool;

	public List<BlastTimer> m_vecOutTimer;

	private Transform m_tf;

	private readonly float DEF_CD_TIME = 60f;

	private readonly int DEF_ERR_CODE = (int)lannelio.GameErrorCode.SERVER_TOOLONG_NOT_RESPONSE_CLIENT;

	private void Awake()
	{
		m_vecTimerPool = new List<BlastTimer>();
		m_vecOutTimer = new List<BlastTimer>();
		m_tf = base.transform;
	}

	private void Start()
	{
		base.enabled = false;
	}

	public void clear()
	{
		// Each pass removes entry 0 from m_vecOutTimer, so the loop ends once every running timer
		// is back in the pool.
		while (m_vecOutTimer.Count > 0)
		{
			StopCdToPool(m_vecOutTimer[0]);
		}
	}

	public BlastTimer createItem(int BulletID)
	{
		BlastTimer result = default(BlastTimer);
		OK2_ShootTimeOut oK2_ShootTimeOut = base.gameObject.AddComponent<OK2_ShootTimeOut>();
		if ((Object)oK2_ShootTimeOut == (Object)null)
		{
			Debug.LogError("createTimer null!!!!!!!!!!!");
		}
		oK2_ShootTimeOut.DEF_TIME_OUT = DEF_CD_TIME;
		oK2_ShootTimeOut.ErrCode = DEF_ERR_CODE;
		result.m_iBulletID = BulletID;
		result.m_Timer = oK2_ShootTimeOut;
		return result;
	}

	public void StartCdFromPool(int BulletID)
	{
		BlastTimer blastTimer;
		if (m_vecTimerPool.Count > 0)
		{
			blastTimer = m_vecTimerPool[0];
			// The struct is a copy, so the new ID goes on the copy and the old pooled entry is
			// dropped: pooled {7, T} started for bullet 12 goes out as {12, T}.
			blastTimer.m_iBulletID = BulletID;
			m_vecTimerPool.RemoveAt(0);
		}
		else
		{
			blastTimer = createItem(BulletID);
		}
		m_vecOutTimer.Add(blastTimer);
		blastTimer.m_Timer.StartCD();
	}

	public void StopCdToPool(BlastTimer blastTimer)
	{
		blastTimer.m_Timer.StopCD();
		m_vecOutTimer.Remove(blastTimer);
		// Struct equality compares both the ID and the timer, so a timer stopped twice is pooled
		// only once.
		if (!m_vecTimerPool.Contains(blastTimer))
		{
			m_vecTimerPool.Add(blastTimer);
		}
	}

	public void StopCdToPool(int BulletID)
	{
		// Only the first entry with BulletID is stopped, and an unknown ID does nothing.
		int i = 0;
		for (int count = m_vecOutTimer.Count; i < count; i++)
		{
			if (m_vecOutTimer[i].m_iBulletID == BulletID)
			{
				BlastTimer blastTimer = m_vecOutTimer[i];
				blastTimer.m_Timer.StopCD();
				m_vecOutTimer.RemoveAt(i);
				if (!m_vecTimerPool.Contains(blastTimer))
				{
					m_vecTimerPool.Add(blastTimer);
				}
				break;
			}
		}
	}
}
