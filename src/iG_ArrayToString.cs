using System.Collections.Generic;

/// <summary>
/// Writes a list for a log line, e.g. [1, 2, 3]; the same as iG_ArrayToStringEx, under the name the
/// fish games call.
/// </summary>
public static class iG_ArrayToString
{
	public static string toString<T>(IEnumerable<T> list)
	{
		return iG_ArrayToStringEx.toString(list);
	}
}
