// Stand-in for the JSONObject plug-in: a JSON tree that writes JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list;   // values of an ARRAY or OBJECT
	public List<string> keys;       // keys of an OBJECT, same order as list
	public string str;
	public double n;
	public long i;
	public bool useInt;
	public bool b;

	public JSONObject() { }
	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.ARRAY || t == Type.OBJECT) list = new List<JSONObject>();
		if (t == Type.OBJECT) keys = new List<string>();
	}
	public JSONObject(bool v) { type = Type.BOOL; b = v; }
	public JSONObject(double v) { type = Type.NUMBER; n = v; i = (long)v; }
	public JSONObject(long v) { type = Type.NUMBER; i = v; n = v; useInt = true; }

	public static JSONObject CreateStringObject(string v) { return new JSONObject { type = v == null ? Type.NULL : Type.STRING, str = v }; }

	public float f { get { return (float)n; } }
	public int Count { get { return list == null ? 0 : list.Count; } }

	void MakeArray()
	{
		if (type == Type.ARRAY) return;
		if (type != Type.OBJECT) { type = Type.ARRAY; list = new List<JSONObject>(); }
	}

	void MakeObject()
	{
		if (type == Type.OBJECT) return;
		type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>();
	}

	public void Add(JSONObject v)
	{
		MakeArray();
		list.Add(v ?? new JSONObject());
		if (type == Type.OBJECT) keys.Add(list.Count.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// In this stub a null value is stored as a NULL node, and a non-OBJECT becomes an empty
	/// OBJECT, so any ARRAY items are dropped. The JSONObject plug-in skips a null value and keeps
	/// existing array items under the keys "0", "1" and so on.
	/// </summary>
	public void AddField(string name, JSONObject v)
	{
		MakeObject();
		keys.Add(name);
		list.Add(v ?? new JSONObject());
	}

	/// The named field of an OBJECT, or null.
	public JSONObject GetField(string name)
	{
		if (type != Type.OBJECT || keys == null) return null;
		int k = keys.IndexOf(name);
		return k < 0 ? null : list[k];
	}

	public JSONObject this[int index]
	{
		get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
		set { if (list != null && index >= 0 && index < list.Count) list[index] = value; }
	}

	public override string ToString() { return Print(false); }

	/// Writes the tree as JSON text, indented with tabs when pretty.
	public string Print(bool pretty = false)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, pretty, 0);
		return sb.ToString();
	}

	void Write(StringBuilder sb, bool pretty, int depth)
	{
		switch (type)
		{
			case Type.STRING: WriteString(sb, str); break;
			case Type.NUMBER:
				if (useInt) sb.Append(i.ToString(CultureInfo.InvariantCulture));
				else if (double.IsNaN(n) || double.IsInfinity(n)) sb.Append("null");
				else sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
				break;
			case Type.BOOL: sb.Append(b ? "true" : "false"); break;
			case Type.OBJECT:
			case Type.ARRAY:
				bool isObj = type == Type.OBJECT;
				sb.Append(isObj ? '{' : '[');
				for (int k = 0; k < list.Count; k++)
				{
					if (k > 0) sb.Append(',');
					if (pretty) { sb.Append('\n'); sb.Append('\t', depth + 1); }
					if (isObj) { WriteString(sb, keys[k]); sb.Append(pretty ? ": " : ":"); }
					list[k].Write(sb, pretty, depth + 1);
				}
				if (pretty && list.Count > 0) { sb.Append('\n'); sb.Append('\t', depth); }
				sb.Append(isObj ? '}' : ']');
				break;
			default: sb.Append("null"); break;
		}
	}

	static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s ?? string.Empty)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}
}
