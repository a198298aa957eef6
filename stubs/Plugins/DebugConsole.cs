// Stand-in for the DebugConsole plug-in: an on-screen log console; here it logs through the engine's Debug.
using UnityEngine;

public static class DebugConsole
{
	public enum MessageType { NORMAL, WARNING, ERROR }

	static bool s_open;

	/// Whether the console would be shown; opening and closing are logged.
	public static bool IsOpen
	{
		get { return s_open; }
		set
		{
			if (s_open == value) return;
			s_open = value;
			Debug.Log("[DebugConsole] " + (value ? "opened" : "closed"));
		}
	}

	public static void Log(object message) { Log(message, MessageType.NORMAL); }

	public static void Log(object message, Color color) { Debug.Log("[DebugConsole] " + message); }

	public static void Log(object message, MessageType messageType)
	{
		string text = "[DebugConsole] " + message;
		if (messageType == MessageType.ERROR) Debug.LogError(text);
		else if (messageType == MessageType.WARNING) Debug.LogWarning(text);
		else Debug.Log(text);
	}

	public static void LogWarning(object message) { Log(message, MessageType.WARNING); }

	public static void LogError(object message) { Log(message, MessageType.ERROR); }
}
