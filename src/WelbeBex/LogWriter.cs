/*
 * Appends timestamped error entries to error.log under the persistent data path through a lazily
 * created shared instance. The detail, when given, follows the message on its own lines.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Appends error reports to "error.log" in the persistent data folder.
/// </summary>
public class LogWriter
{
	private static LogWriter s_instance;

	public static LogWriter Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new LogWriter();
			return s_instance;
		}
	}

	public void WriteLog(string message, string detail)
	{
		try
		{
			string path = Path.Combine(Application.persistentDataPath, "error.log");
			File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message
				+ (string.IsNullOrEmpty(detail) ? "" : "\n" + detail) + "\n");
		}
		catch (Exception e)
		{
			// A failed write is reported to the Unity console instead of being thrown to the
			// caller.
			Debug.LogError("LogWriter - cannot write the log: " + e.Message);
		}
	}
}
