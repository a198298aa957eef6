using System.Collections.Generic;
using UnityEngine;
using Utility;
using WelbeBex;

/// <summary>
/// A hidden switch for the debug overlay (SystemWatcher): the keys pressed in a row within
/// KEY_WINDOW seconds of each other, when they match KEY_SEQUENCE, show or hide it.
/// </summary>
public class DebugSystem : SingletonMono<DebugSystem>
{
	public enum ENUM_DEBUG_KEY
	{
		KEY_VOLUMN,
	}

	private const float KEY_WINDOW = 1f;
	private static readonly ENUM_DEBUG_KEY[] KEY_SEQUENCE = { ENUM_DEBUG_KEY.KEY_VOLUMN, ENUM_DEBUG_KEY.KEY_VOLUMN, ENUM_DEBUG_KEY.KEY_VOLUMN, ENUM_DEBUG_KEY.KEY_VOLUMN, ENUM_DEBUG_KEY.KEY_VOLUMN };

	private List<ENUM_DEBUG_KEY> m_Keys = new List<ENUM_DEBUG_KEY>();
	private float m_LastKeyTime;

	public void SetDebugKey(ENUM_DEBUG_KEY key)
	{
		if (Time.realtimeSinceStartup - m_LastKeyTime > KEY_WINDOW)
			m_Keys.Clear();
		m_LastKeyTime = Time.realtimeSinceStartup;
		m_Keys.Add(key);
		if (m_Keys.Count > KEY_SEQUENCE.Length)
			m_Keys.RemoveAt(0);
		if (m_Keys.Count < KEY_SEQUENCE.Length)
			return;
		for (int i = 0; i < KEY_SEQUENCE.Length; i++)
			if (m_Keys[i] != KEY_SEQUENCE[i])
				return;
		m_Keys.Clear();
		SystemWatcher watcher = SingletonMono<SystemWatcher>.Instance;
		watcher.isShow = !watcher.showing;
	}
}
