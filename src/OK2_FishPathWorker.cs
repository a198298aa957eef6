using System;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

/// <summary>
/// Singleton that runs path computation on a background thread about every 30 ms. It fills its own
/// 3000-entry array and hands the main thread, through GetData, a new copy of the valid entries.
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

	private volatile Thread m_thread;

	private ControlManager.sFishStatus[] m_workArray;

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

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void Release()
	{
		Log("Release.");
		ClearDataQueue();
		m_state = EnumState.enumRelease;
		m_threadDiedCount = 0;
		// The thread ends at its next pass once it is no longer m_thread.
		m_thread = null;
	}

	public void ClearDataQueue()
	{
		int i = 0;
		m_updateTime = (m_lastUpdateTime = 0f);
		ControlManager.sFishStatus[] data = m_dataArray;
		if (data != null)
		{
			for (; i < data.Length; i++)
			{
				// SerialID -1 marks a slot as empty.
				data[i].SerialID = -1;
			}
		}
	}

	public bool Init(ControlManager pathMgr)
	{
		bool result = false;
		// Starts only when no thread runs, so calling Init again while running returns false.
		if (m_thread == null && IsEnable)
		{
			Log("Init.");
			m_state = EnumState.enumInit;
			m_threadDiedCount = 0;
			m_pathMgr = pathMgr;
			if (m_dataArray == null)
			{
				m_dataArray = new ControlManager.sFishStatus[FISH_ARRAY_SIZE];
				m_workArray = new ControlManager.sFishStatus[FISH_ARRAY_SIZE];
			}
			ClearDataQueue();
			m_thread = new Thread(Run);
			// Like the engine's, the thread doesn't keep the program from quitting.
			m_thread.IsBackground = true;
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
			// Loops until Release or a new Init replaces this thread.
			while (m_thread == Thread.CurrentThread)
			{
				m_state = EnumState.enumRunning;
				float updateTime = m_updateTime;
				// Recomputes only when a new time has been posted.
				if (updateTime != m_lastUpdateTime)
				{
					try
					{
						m_pathMgr.GetFish(ref m_workArray, updateTime);
						ControlManager.sFishStatus[] data = new ControlManager.sFishStatus[Array.FindIndex(m_workArray, d => d.SerialID == -1) + 1];
						Array.Copy(m_workArray, data, data.Length);
						// Under Release's lock, so a released thread hands nothing on.
						lock (this) { if (m_thread == Thread.CurrentThread) { m_dataArray = data; } }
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
		if (m_thread == Thread.CurrentThread)
		{
			Release();
		}
	}

	private void Log(string message)
	{
	}
}
