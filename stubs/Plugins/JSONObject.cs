// Stand-in for the JSONObject plug-in: a JSON tree that parses (through System.Text.Json) and writes JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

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
	public JSONObject(int v) : this((long)v) { }
	/// Parses JSON text; an empty or broken text gives a NULL object.
	public JSONObject(string json)
	{
		if (string.IsNullOrEmpty(json)) return;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				CopyFrom(FromElement(doc.RootElement));
		}
		catch (JsonException e)
		{
			UnityEngine.Debug.LogWarning("JSONObject: cannot parse: " + e.Message);
		}
	}

	public static JSONObject obj { get { return new JSONObject(Type.OBJECT); } }
	public static JSONObject arr { get { return new JSONObject(Type.ARRAY); } }
	public static JSONObject nullJO { get { return new JSONObject(Type.NULL); } }

	public static JSONObject Create() { return new JSONObject(); }
	public static JSONObject Create(Type t) { return new JSONObject(t); }
	public static JSONObject Create(bool v) { return new JSONObject(v); }
	public static JSONObject Create(float v) { return new JSONObject((double)v); }
	public static JSONObject Create(double v) { return new JSONObject(v); }
	public static JSONObject Create(int v) { return new JSONObject((long)v); }
	public static JSONObject Create(long v) { return new JSONObject(v); }
	/// Parses JSON text.
	public static JSONObject Create(string json) { return new JSONObject(json); }
	public static JSONObject CreateStringObject(string v) { return new JSONObject { type = v == null ? Type.NULL : Type.STRING, str = v }; }

	public bool IsNull { get { return type == Type.NULL; } }
	public bool IsNumber { get { return type == Type.NUMBER; } }
	public bool IsString { get { return type == Type.STRING; } }
	public bool IsBool { get { return type == Type.BOOL; } }
	public bool IsArray { get { return type == Type.ARRAY; } }
	public bool IsObject { get { return type == Type.OBJECT; } }
	public float f { get { return (float)n; } }
	public int Count { get { return list == null ? 0 : list.Count; } }

	static JSONObject FromElement(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				JSONObject o = new JSONObject(Type.OBJECT);
				foreach (JsonProperty p in e.EnumerateObject()) { o.keys.Add(p.Name); o.list.Add(FromElement(p.Value)); }
				return o;
			case JsonValueKind.Array:
				JSONObject a = new JSONObject(Type.ARRAY);
				foreach (JsonElement x in e.EnumerateArray()) a.list.Add(FromElement(x));
				return a;
			case JsonValueKind.String: return CreateStringObject(e.GetString());
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l)) return new JSONObject(l);
				return new JSONObject(e.GetDouble());
			case JsonValueKind.True: return new JSONObject(true);
			case JsonValueKind.False: return new JSONObject(false);
			default: return new JSONObject();
		}
	}

	void CopyFrom(JSONObject o)
	{
		type = o.type; list = o.list; keys = o.keys; str = o.str; n = o.n; i = o.i; useInt = o.useInt; b = o.b;
	}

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
	public void Add(bool v) { Add(new JSONObject(v)); }
	public void Add(double v) { Add(new JSONObject(v)); }
	public void Add(long v) { Add(new JSONObject(v)); }
	public void Add(int v) { Add(new JSONObject((long)v)); }
	public void Add(string v) { Add(CreateStringObject(v)); }

	public void AddField(string name, JSONObject v)
	{
		MakeObject();
		keys.Add(name);
		list.Add(v ?? new JSONObject());
	}
	public void AddField(string name, bool v) { AddField(name, new JSONObject(v)); }
	public void AddField(string name, float v) { AddField(name, new JSONObject((double)v)); }
	public void AddField(string name, double v) { AddField(name, new JSONObject(v)); }
	public void AddField(string name, int v) { AddField(name, new JSONObject((long)v)); }
	public void AddField(string name, long v) { AddField(name, new JSONObject(v)); }
	public void AddField(string name, string v) { AddField(name, CreateStringObject(v)); }

	/// Replaces the named field, or adds it.
	public void SetField(string name, JSONObject v)
	{
		int k = keys == null ? -1 : keys.IndexOf(name);
		if (k >= 0 && type == Type.OBJECT) list[k] = v ?? new JSONObject();
		else AddField(name, v);
	}

	public void RemoveField(string name)
	{
		int k = keys == null ? -1 : keys.IndexOf(name);
		if (k < 0) return;
		keys.RemoveAt(k); list.RemoveAt(k);
	}

	/// The named field of an OBJECT, or null.
	public JSONObject GetField(string name)
	{
		if (type != Type.OBJECT || keys == null) return null;
		int k = keys.IndexOf(name);
		return k < 0 ? null : list[k];
	}

	public bool HasField(string name) { return GetField(name) != null; }

	public JSONObject this[int index]
	{
		get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
		set { if (list != null && index >= 0 && index < list.Count) list[index] = value; }
	}

	public JSONObject this[string name]
	{
		get { return GetField(name); }
		set { SetField(name, value); }
	}

	public void Clear()
	{
		type = Type.NULL; list = null; keys = null; str = null; n = 0; i = 0; b = false; useInt = false;
	}

	public override string ToString() { return Print(false); }
	public string ToString(bool pretty) { return Print(pretty); }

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
