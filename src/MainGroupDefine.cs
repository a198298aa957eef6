using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The root of a main group prefab. Its child groups (GroupDefine) stand in the order of
/// GroupDelayTime, which tells when each group starts after the main group does.
/// </summary>
public class MainGroupDefine : MonoBehaviour {

	[System.Serializable]
	public class DelayTimeInfo {
		public string GroupName;
		public float GroupDelayTime;
	}

	public List<DelayTimeInfo> GroupDelayTime = new List<DelayTimeInfo>();
	/// <summary>
	/// How many fish the main group brings in a round.
	/// </summary>
	public int FishCount;
	/// <summary>
	/// The fish IDs that swim in the main group, each once.
	/// </summary>
	public List<int> FishKind = new List<int>();
}
