using UnityEngine;

/// <summary>
/// The root of a group prefab. Its paths are the children named in FishNameList, in that order,
/// or else its children tagged EditorOnly (LineControl objects).
/// </summary>
public class GroupDefine : MonoBehaviour {

	public enum eKind {
		Normal = 0,
	}

	public string[] FishNameList = new string[0];
	/// <summary>
	/// A looping group starts again every m_LoopIntervalTime seconds, m_LoopCount more times.
	/// </summary>
	public bool m_Loop;
	public int m_LoopCount;
	public int m_LoopIntervalTime;
	public eKind m_Kind;
	public int m_Scene;
	public int m_GroupFishCount;
	/// <summary>
	/// Set by ControlManager: the group's place in its schedule.
	/// </summary>
	[HideInInspector]
	public int OrderID;
}
