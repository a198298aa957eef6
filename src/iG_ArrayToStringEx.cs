using System.Collections.Generic;

/// <summary>
/// Writes a list for a log line, e.g. [1, 2, 3].
/// </summary>
public static class iG_ArrayToStringEx
{
	public static string toString<T>(IEnumerable<T> list)
	{
		if (list == null)
		{
			return "null";
		}
		return "[" + string.Join(", ", list) + "]";
	}
}
