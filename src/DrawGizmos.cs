using UnityEngine;
using System.Collections.Generic;
using OceanKing2;

/// <summary>
/// One line of fish, on Node0 of a path (LineControl). The fish of m_FishID leave Node0 one after
/// another, fish i at start + m_DelayTime + i * m_fInterval, and pass the nodes Node0, Node1, ...
/// at m_BaseSpeed (units a second), or at m_BaseSpeed times m_FishMoveSpeed at the fish's own time
/// on the path for eSpeedKind.Curve. A fish is on the path from the moment it leaves Node0 until it
/// reaches the last node. Example: nodes (-700, 0) and (700, 0), speed 140, interval 1: fish 1 is at
/// (-560, 0) two seconds after the start and leaves the path after 11 seconds.
/// </summary>
public class DrawGizmos : MonoBehaviour {

	public enum eFishKind {
		Error = -1,
		Normal = 0,
		/// <summary>
		/// Lightning: only the fish at m_FishKindIndex is one.
		/// </summary>
		Flash_Fish = 2,
		Wind_Fish = 3,
	}

	public enum eSpeedKind {
		Base = 0,
		Curve,
	}

	/// <summary>
	/// A fish on the path at a time: its fish ID, its index in m_FishID and its serial ID.
	/// </summary>
	public struct sFishData {
		public int ID;
		public int Index;
		public int SerialID;
		public Vector3 Position;
		public Vector3 NextPosition;
	}

	/// <summary>
	/// What paths with the same m_LineID share: the points (base + node) and the distance a fish
	/// has covered after each DEF_STEP. It is never changed once built, so both threads read it.
	/// </summary>
	public class LineData {
		public Vector3[] Points;
		public float[] PointDist;
		public float[] StepDist;
		public float RunTime;
	}

	readonly float DEF_STEP = 0.02f;
	/// <summary>
	/// A path a fish can't finish by then ends there.
	/// </summary>
	readonly float DEF_MAX_TIME = 400f;
	/// <summary>
	/// NextPosition is where the fish will be this much later.
	/// </summary>
	readonly float DEF_NEXT_TIME = 0.1f;

	public GameDefine.FishID[] m_FishID = new GameDefine.FishID[0];
	public eFishKind m_FishKind = eFishKind.Normal;
	public int m_FishKindIndex;
	public float m_DelayTime;
	public float m_BaseSpeed = 100f;
	public float m_fInterval = 1f;
	public eSpeedKind m_SpeedKind = eSpeedKind.Base;
	public AnimationCurve m_FishMoveSpeed = new AnimationCurve();
	/// <summary>
	/// The path's ID in the line table.
	/// </summary>
	public int m_LineID;

	// Set by ControlManager when it schedules the path.
	[HideInInspector]
	public int ParentGroupID;
	[HideInInspector]
	public int GroupOrder;
	[HideInInspector]
	public int m_LineOrder;
	/// <summary>
	/// The serial ID of each fish, by index. Filled by SetStart.
	/// </summary>
	[HideInInspector]
	public int[] m_FishCount;
	/// <summary>
	/// Seconds from the start until the last fish leaves the path (VirtualPlay). Filled by SetStart.
	/// </summary>
	[HideInInspector]
	public float m_fEndTime;

	LineData m_Line;
	bool[] m_bDie;
	float m_fStartTime;

	/// <summary>
	/// Builds the path from the nodes and makes the fish ready for a new start.
	/// </summary>
	public void AccessInitial()
	{
		m_Line = _build();
		m_FishCount = new int[m_FishID.Length];
		m_bDie = new bool[m_FishID.Length];
		for (int i = 0; i < m_FishCount.Length; ++i)
		{
			m_FishCount[i] = -1;
		}
	}

	/// <summary>
	/// Starts the path at fTime, numbering its fish from FishIdCount. Returns how many serial IDs
	/// it took.
	/// </summary>
	public int SetStart(int FishIdCount, float fTime)
	{
		if (m_FishCount == null || m_bDie == null || m_FishCount.Length != m_FishID.Length)
		{
			AccessInitial();
		}
		m_fStartTime = fTime;
		for (int i = 0; i < m_FishID.Length; ++i)
		{
			m_FishCount[i] = FishIdCount + i;
			m_bDie[i] = false;
		}
		m_fEndTime = VirtualPlay();
		return m_FishID.Length;
	}

	/// <summary>
	/// Seconds from the start until the last fish leaves the path.
	/// </summary>
	public float VirtualPlay()
	{
		if (m_Line == null)
		{
			m_Line = _build();
		}
		return m_DelayTime + Mathf.Max(0, m_FishID.Length - 1) * m_fInterval + m_Line.RunTime;
	}

	/// <summary>
	/// The time the first fish appears.
	/// </summary>
	public float GetLineTotalDelay()
	{
		return m_fStartTime + m_DelayTime;
	}

	/// <summary>
	/// The living fish that are on the path at fTime, in index order.
	/// </summary>
	public List<sFishData> GetFishData(float fTime)
	{
		List<sFishData> list = new List<sFishData>();
		LineData line = m_Line;
		int[] serial = m_FishCount;
		bool[] die = m_bDie;
		if (line == null || serial == null || die == null)
		{
			return list;
		}
		for (int i = 0; i < serial.Length; ++i)
		{
			float t = fTime - (m_fStartTime + m_DelayTime + i * m_fInterval);
			if (die[i] || serial[i] < 0 || t < 0f || t > line.RunTime)
			{
				continue;
			}
			sFishData data = new sFishData();
			data.ID = (int)m_FishID[i];
			data.Index = i;
			data.SerialID = serial[i];
			data.Position = _pointAt(line, _distAt(line, t));
			data.NextPosition = _pointAt(line, _distAt(line, t + DEF_NEXT_TIME));
			list.Add(data);
		}
		return list;
	}

	/// <summary>
	/// Kills the fish with this serial ID. False when it isn't on this path.
	/// </summary>
	public bool SetFishDeath(int FishIdCount)
	{
		int index = CheckIDCount(FishIdCount);
		if (index == -1)
		{
			return false;
		}
		m_bDie[index] = true;
		return true;
	}

	/// <summary>
	/// Kills the fish at index when its fish ID is fishID, and returns its serial ID; -1 otherwise.
	/// </summary>
	public int SetFishDeath(int fishID, int index)
	{
		if (m_FishCount == null || index < 0 || index >= m_FishCount.Length || (int)m_FishID[index] != fishID)
		{
			return -1;
		}
		m_bDie[index] = true;
		return m_FishCount[index];
	}

	/// <summary>
	/// The index of the fish with this serial ID, or -1.
	/// </summary>
	public int CheckIDCount(int FishIdCount)
	{
		if (m_FishCount == null)
		{
			return -1;
		}
		return System.Array.IndexOf(m_FishCount, FishIdCount);
	}

	public LineData GetMyDic()
	{
		return m_Line;
	}

	public void SetMyDic(LineData line)
	{
		if (line != null)
		{
			m_Line = line;
		}
	}

	/// <summary>
	/// The local position of the path object, to which the nodes are added.
	/// </summary>
	public Vector3 GetBaseLinePosition()
	{
		return transform.parent != null ? transform.parent.localPosition : Vector3.zero;
	}

	/// <summary>
	/// The local positions of Node0, Node1, ... in the order they stand under the path object (this
	/// node alone when it has no siblings named Node).
	/// </summary>
	public List<Vector3> GetNodePositionList()
	{
		List<Vector3> list = new List<Vector3>();
		if (transform.parent != null)
		{
			foreach (Transform child in transform.parent)
			{
				if (child.name.StartsWith("Node"))
				{
					list.Add(child.localPosition);
				}
			}
		}
		if (list.Count == 0)
		{
			list.Add(transform.localPosition);
		}
		return list;
	}

	public void Clear()
	{
		m_Line = null;
		m_FishCount = null;
		m_bDie = null;
		m_fStartTime = 0f;
		m_fEndTime = 0f;
	}

	LineData _build()
	{
		List<Vector3> nodes = GetNodePositionList();
		Vector3 basePos = GetBaseLinePosition();
		LineData line = new LineData();
		line.Points = new Vector3[nodes.Count];
		line.PointDist = new float[nodes.Count];
		for (int i = 0; i < nodes.Count; ++i)
		{
			line.Points[i] = basePos + nodes[i];
			line.PointDist[i] = i == 0 ? 0f : line.PointDist[i - 1] + Vector3.Distance(line.Points[i - 1], line.Points[i]);
		}
		float length = line.PointDist[nodes.Count - 1];
		// The distance after each step; the step that passes the last node is kept whole, and
		// RunTime takes only the part of it needed to reach the node.
		List<float> steps = new List<float>();
		steps.Add(0f);
		float dist = 0f;
		float t = 0f;
		line.RunTime = 0f;
		while (dist < length && t < DEF_MAX_TIME)
		{
			float next = dist + _speed(t + DEF_STEP * 0.5f) * DEF_STEP;
			if (next >= length)
			{
				line.RunTime = t + DEF_STEP * (length - dist) / (next - dist);
			}
			else
			{
				line.RunTime = t + DEF_STEP;
			}
			steps.Add(next);
			dist = next;
			t += DEF_STEP;
		}
		line.StepDist = steps.ToArray();
		return line;
	}

	float _speed(float t)
	{
		return m_SpeedKind == eSpeedKind.Curve ? m_BaseSpeed * m_FishMoveSpeed.Evaluate(t) : m_BaseSpeed;
	}

	float _distAt(LineData line, float t)
	{
		float[] steps = line.StepDist;
		float f = t / DEF_STEP;
		int i = (int)f;
		if (i >= steps.Length - 1)
		{
			// Past the last step (the look-ahead of NextPosition): on at the last step's speed.
			float last = steps.Length > 1 ? steps[steps.Length - 1] - steps[steps.Length - 2] : 0f;
			return steps[steps.Length - 1] + last * (f - (steps.Length - 1));
		}
		return steps[i] + (steps[i + 1] - steps[i]) * (f - i);
	}

	Vector3 _pointAt(LineData line, float dist)
	{
		Vector3[] p = line.Points;
		float[] d = line.PointDist;
		int n = p.Length;
		if (n == 1)
		{
			return p[0];
		}
		int i = 1;
		while (i < n - 1 && d[i] < dist)
		{
			++i;
		}
		// Past the last node the point goes on along the last segment.
		float seg = d[i] - d[i - 1];
		return seg <= 0f ? p[i] : Vector3.LerpUnclamped(p[i - 1], p[i], (dist - d[i - 1]) / seg);
	}
}
