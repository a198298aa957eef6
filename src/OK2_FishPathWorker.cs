using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// Singleton that runs path computation on a background thread about every 30 ms. It writes into
/// one fixed 3000-entry array, and the main thread reads that same array through GetData.
/// </summary>
public class OK2_FishPathWorker
{
	private enum EnumState
	{
		enumRelease,
		enumInit,
		enumRunning,
		enumGetFish,
		enumGetFail
	}

	private const int FISH_ARRAY_SIZE = 3000;

	private EnumState m_state;

	private Thread m_thread;

	private ControlManager.sFishStatus[] m_dataArray;

	private ControlManager m_pathMgr;

	private float m_updateTime;

	private float m_lastUpdateTime;

	private int m_threadDiedCount;

	public bool IsEnable = true;

	private static OK2_FishPathWorker m_instance = null;

	public static OK2_FishPathWorker Instance
	{
		get
		{
			OK2_FishPathWorker oK2_FishPathWorker;
			if (m_instance == null)
			{
				oK2_FishPathWorker = (m_instance = new OK2_FishPathWorker());
			}
			else
			{
				oK2_FishPathWorker = m_instance;
			}
			return oK2_FishPathWorker;
		}
	}

	public void Release()
	{
		Log("Release.");
		ClearDataQueue();
		m_state = EnumState.enumRelease;
		m_threadDiedCount = 0;
		if (m_thread != null)
		{
			m_thread.Abort();
		}
	}

	public void ClearDataQueue()
	{
		int i = 0;
		m_updateTime = (m_lastUpdateTime = 0f);
		if (m_dataArray != null)
		{
			for (; i < 3000; i++)
			{
				// SerialID -1 marks a slot as empty.
				m_dataArray[i].SerialID = -1;
			}
		}
	}

	public bool Init(ControlManager pathMgr)
	{
		bool result = false;
		// Starts only from the released state, so calling Init again while running returns false.
		if (m_state == EnumState.enumRelease && IsEnable)
		{
			Log("Init.");
			m_state = EnumState.enumInit;
			m_threadDiedCount = 0;
			m_pathMgr = pathMgr;
			if (m_dataArray == null)
			{
				m_dataArray = new ControlManager.sFishStatus[3000];
			}
			ClearDataQueue();
			if (m_thread != null)
			{
				m_thread.Abort();
				m_thread = null;
			}
			m_thread = new Thread(Run);
			m_thread.Start();
			result = true;
		}
		return result;
	}

	public void UpdateTime(float nowTime)
	{
		m_updateTime = nowTime;
		// The main thread must call this regularly; each call resets the watchdog count.
		m_threadDiedCount = 0;
	}

	public ControlManager.sFishStatus[] GetData()
	{
		return m_dataArray;
	}

	public string GetStateString()
	{
		return m_state.ToString();
	}

	private void Run()
	{
		try
		{
			// Loops until the state is enumRelease (value 0).
			while (m_state != 0)
			{
				m_state = EnumState.enumRunning;
				float updateTime = m_updateTime;
				// Recomputes only when a new time has been posted.
				if (updateTime != m_lastUpdateTime)
				{
					try
					{
						m_pathMgr.GetFish(ref m_dataArray, updateTime);
						m_state = EnumState.enumGetFish;
					}
					catch (Exception ex)
					{
						Log("Thread error: " + ex.ToString());
						m_state = EnumState.enumGetFail;
					}
				}
				m_lastUpdateTime = updateTime;
				// Watchdog: about 600 passes with 30 ms sleeps (roughly 18 s) without UpdateTime
				// ends the thread.
				if (m_threadDiedCount++ > 600)
				{
					Log("Thread died.");
					break;
				}
				Thread.Sleep(30);
			}
		}
		catch (Exception ex2)
		{
			Log(ex2.ToString());
		}
		// Going back to the released state lets a later Init start a new thread.
		Release();
	}

	private void Log(string message)
	{
	}
}
