using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// The group and main group prefabs (Prefab/NAME) are editor assets that don't ship, so the engine
/// gives them back blank. Fill builds one in place from the tables that ControlManager exports from
/// them: ServerGroupTable (each main group's groups with their delay, loop and line IDs) and
/// LineTable (each line's fish, kind, timing, speed curve, base position and nodes).
/// </summary>
public static class PathPrefab
{
	public static void Fill(GameObject go, Func<string, TextAsset> load)
	{
		if (go == null || go.GetComponentInChildren<MainGroupDefine>() != null || go.GetComponentInChildren<GroupDefine>() != null)
		{
			return;
		}
		XmlDocument groups = _xml(load("StreamingAssets/ServerGroupTable"));
		XmlDocument lines = _xml(load("StreamingAssets/LineTable"));
		if (groups == null || lines == null)
		{
			return;
		}
		foreach (XmlNode main in groups.GetElementsByTagName("MainGroup"))
		{
			if (main["Data"].InnerText != go.name)
			{
				continue;
			}
			MainGroupDefine def = go.AddComponent<MainGroupDefine>();
			def.FishCount = int.Parse(main["FishCount"].InnerText);
			foreach (XmlNode node in main.SelectNodes("Group"))
			{
				MainGroupDefine.DelayTimeInfo info = new MainGroupDefine.DelayTimeInfo();
				info.GroupName = node["Data"].InnerText;
				info.GroupDelayTime = _float(node["GroupDelayTime"].InnerText);
				def.GroupDelayTime.Add(info);
				GameObject child = new GameObject(info.GroupName);
				child.transform.SetParent(go.transform, false);
				_group(child, node, lines, def.FishKind);
			}
			return;
		}
		// A group is the same in every main group that has it; only its delay differs.
		foreach (XmlNode node in groups.GetElementsByTagName("Group"))
		{
			if (node["Data"].InnerText == go.name)
			{
				_group(go, node, lines, new List<int>());
				return;
			}
		}
	}

	static void _group(GameObject go, XmlNode node, XmlDocument lines, List<int> fishKind)
	{
		GroupDefine def = go.AddComponent<GroupDefine>();
		def.m_Kind = (GroupDefine.eKind)int.Parse(node["Kind"].InnerText);
		def.m_Scene = int.Parse(node["Scene"].InnerText);
		def.m_Loop = bool.Parse(node["Loop"].InnerText);
		def.m_LoopCount = int.Parse(node["LoopCount"].InnerText);
		def.m_LoopIntervalTime = int.Parse(node["LoopIntervalTime"].InnerText);
		List<string> names = new List<string>();
		foreach (XmlNode lineID in node.SelectNodes("Line"))
		{
			XmlNode row = null;
			foreach (XmlNode serial in lines.DocumentElement.ChildNodes)
			{
				if (serial["ID"] != null && serial["ID"].InnerText.Split(',')[1] == lineID.InnerText)
				{
					row = serial;
					break;
				}
			}
			string name = row["ID"].InnerText.Split(',')[0];
			names.Add(name);
			GameObject line = new GameObject(name);
			line.tag = "EditorOnly";
			line.AddComponent<LineControl>();
			line.transform.SetParent(go.transform, false);
			line.transform.localPosition = _vector(row["BaseLinePos"].InnerText);
			DrawGizmos path = null;
			foreach (XmlNode pos in row["NodeList"].ChildNodes)
			{
				GameObject nodeGo = new GameObject("Node" + line.transform.childCount);
				nodeGo.transform.SetParent(line.transform, false);
				nodeGo.transform.localPosition = _vector(pos.InnerText);
				if (path == null)
				{
					path = nodeGo.AddComponent<DrawGizmos>();
				}
			}
			path.m_LineID = int.Parse(lineID.InnerText);
			string[] fish = row["Fish"].InnerText.Split(',');
			path.m_FishID = new OceanKing2.GameDefine.FishID[fish.Length];
			for (int i = 0; i < fish.Length; ++i)
			{
				path.m_FishID[i] = (OceanKing2.GameDefine.FishID)int.Parse(fish[i]);
				if (!fishKind.Contains((int)path.m_FishID[i]))
				{
					fishKind.Add((int)path.m_FishID[i]);
				}
			}
			path.m_FishKind = (DrawGizmos.eFishKind)int.Parse(row["FishKind"].InnerText);
			// Not in the exported LineTable (only in the server's line table): the lightning fish's
			// index on a Flash_Fish line.
			path.m_FishKindIndex = row["FishKindIndex"] != null ? int.Parse(row["FishKindIndex"].InnerText) : 0;
			path.m_DelayTime = _float(row["DelayTime"].InnerText);
			path.m_BaseSpeed = _float(row["BaseSpeed"].InnerText);
			path.m_fInterval = _float(row["Interval"].InnerText);
			path.m_SpeedKind = (DrawGizmos.eSpeedKind)int.Parse(row["SpeedKind"].InnerText);
			path.m_FishMoveSpeed = new AnimationCurve();
			foreach (XmlNode key in row["SpeedCruve"].ChildNodes)
			{
				// inTangent, outTangent, tangentMode, time, value
				string[] k = key.InnerText.Split(',');
				path.m_FishMoveSpeed.AddKey(new Keyframe(_float(k[3]), _float(k[4]), _float(k[0]), _float(k[1])));
			}
			def.m_GroupFishCount += fish.Length;
		}
		def.FishNameList = names.ToArray();
	}

	static XmlDocument _xml(TextAsset text)
	{
		if (text == null)
		{
			return null;
		}
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(text.text);
		return xmlDoc;
	}

	static float _float(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static Vector3 _vector(string text)
	{
		string[] v = text.Split(',');
		return new Vector3(_float(v[0]), _float(v[1]), _float(v[2]));
	}
}
