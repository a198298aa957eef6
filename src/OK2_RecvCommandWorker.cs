using System;
using System.Collections.Generic;
using System.Threading;
using Bralefen.Common;

/// <summary>
/// Reads the OK2 server's commands on a thread of its own, so that a burst of blast results does
/// not cost the frame: Push hands a command over while the thread runs, the thread reads it and
/// keeps the message in OK2_Join_Recv. While IsEnable, the fish manager also spreads the other
/// seats' results over the frames.
/// </summary>
public class OK2_RecvCommandWorker
{
	public bool IsEnable = true;

	private volatile Thread m_thread;
	private readonly Queue<Command> m_queue = new Queue<Command>();
	private readonly AutoResetEvent m_event = new AutoResetEvent(false);

	private static OK2_RecvCommandWorker m_instance;

	public static OK2_RecvCommandWorker Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new OK2_RecvCommandWorker();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Starts the thread; false when it runs already or the worker is off.
	/// </summary>
	public bool Init()
	{
		lock (m_queue)
		{
			if (m_thread != null || !IsEnable)
			{
				return false;
			}
			m_thread = new Thread(_run);
			m_thread.IsBackground = true;
			m_thread.Start();
			return true;
		}
	}

	/// <summary>
	/// False when the thread doesn't run: the caller reads the command itself.
	/// </summary>
	public bool Push(Command cmd)
	{
		lock (m_queue)
		{
			if (m_thread == null)
			{
				return false;
			}
			m_queue.Enqueue(cmd);
		}
		m_event.Set();
		return true;
	}

	/// <summary>
	/// Stops the thread at its next pass; commands not yet read are dropped.
	/// </summary>
	public void Release()
	{
		lock (m_queue)
		{
			m_thread = null;
			m_queue.Clear();
		}
		m_event.Set();
	}

	private void _run()
	{
		while (m_thread == Thread.CurrentThread)
		{
			m_event.WaitOne(100);
			while (true)
			{
				Command cmd;
				lock (m_queue)
				{
					if (m_thread != Thread.CurrentThread || m_queue.Count == 0)
					{
						break;
					}
					cmd = m_queue.Dequeue();
				}
				OK2_Join_Recv.Instance.Push(OK2_Join_Recv.Decode(cmd));
			}
		}
	}
}
