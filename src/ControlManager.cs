/*
 * Loads group tables from XML, builds instances of group prefabs under the UI camera, and runs
 * their fish paths (DrawGizmos) on a shared timeline that other code queries by time. Start finds
 * the camera, then LoadMainGroup and LoadGroup fill mMainGroupNameList and mGroupNameList.
 * SetMainGroup instantiates a main group and schedules each child group. SetSchedule or
 * SetScheduleInUnity adds the group to m_GroupList and registers its paths in LineListScript
 * through GetLineData(int). SetPlay then hands out fish IDs and files each path index into the
 * time-slice buckets of m_LineList, which GetFish reads to copy fish states into a caller's array.
 * The Save methods rebuild the XML tables from the prefabs, and Clear tears all of this down and
 * resets the shared counters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.IO;
using System.Runtime.CompilerServices;
using lannelio;

public class ControlManager : MonoBehaviour {

    /// <summary>
    /// Where GetDataIndex found a fish: the group's table ID, the group's order in m_GroupList, the
    /// line's order inside the group, and the index returned by the path's CheckIDCount.
    /// </summary>
    public struct DataIndex
    {
        public int nGroup;
        public int nGroupOrder;
        public int nLine;
        public int nIndex;
    }

	/// <summary>
	/// One row of GroupTable or MainGroupTable. NameTable is both the table name and the prefab
	/// path under "Prefab/". TotalTime is filled only for main groups, by LoadMainGroup.
	/// </summary>
	public struct sGroupID {
		public string NameTable;
		public int nID;
		public float TotalTime;
	}

	[System.Serializable]
	public struct sFishStatus {
		public int GroupOder;
		public int GroupID;
		public int LineID;
		public int FishKind;
		public int FishKindIndex;
		public int ID;
        public int SerialID;
		public Vector3 Position;
		public Vector3 NextPosition;
	}

	/// <summary>
	/// Frames counted by Update and FixedUpdate since their last FPS refresh; each counter is reset
	/// when its rate is recomputed.
	/// </summary>
	int m_iFrames = 0;
	int m_iFixedFrames = 0;
	[HideInInspector]
	public float m_fFps = 0f;
	float m_fBefTime = 0f;
    public float m_fFixedFps = 0f;
    float m_fBefFixedTime = 0f;

	/// <summary>
	/// When true, LoadMainGroup schedules main group 1 right after reading the tables.
	/// </summary>
	public bool m_IsEdit = false;
	/// <summary>
	/// Replaced in Start by the "Camera" child of "UI Root". Every group and main group created
	/// here is parented to its transform.
	/// </summary>
	public GameObject m_UI_Camera = null;
	MainGroupDefine m_MainGroupDef = null;
	[HideInInspector]
	public GameObject m_MainGroup = null;
    /// <summary>
    /// Width in whole seconds of one time slice of m_LineList. Set once in Awake, so GetFish and
    /// SetPlay both use the same slice boundaries.
    /// </summary>
    int m_iInterval;
	string GameNameforOK2 = "06_OceanKing2";

    [HideInInspector]
	public bool m_bStart = false;
	/// <summary>
	/// End time up to which looped groups are repeated. SetMainGroup copies it from the main group
	/// table entry it loads.
	/// </summary>
	float m_fTotalTime = 0f;

	readonly float DEF_FPS_UPDATE_INTERVAL = 0.5f;
	string m_szFpsSave = string.Empty;
	string m_szFixedSave = string.Empty;

	/// <summary>
	/// Group instances in creation order. A group's index here is its OrderID, which is stamped on
	/// its paths as GroupOrder and matched by SetPlay.
	/// </summary>
	List<GameObject> m_GroupList = new List<GameObject>();

    /// <summary>
    /// Every path registered by GetLineData(int), in registration order. m_LineList buckets store
    /// indices into this list, so entries must stay in place until Clear empties both.
    /// </summary>
    public List<DrawGizmos> LineListScript = new List<DrawGizmos>();
	public List<DrawGizmos.sFishData> m_Data = new List<DrawGizmos.sFishData>();
    /// <summary>
    /// The bucket GetFish picked on its last call, holding indices into LineListScript. If a later
    /// time falls in no slice, that earlier bucket is read again.
    /// </summary>
    List<int> m_LineListScript = new List<int>();
    /// <summary>
    /// Read in Awake to size m_LineList and m_iInterval, so changing it after Awake leaves those
    /// two out of step.
    /// </summary>
    public int m_CutPart = 10;
    /// <summary>
    /// One list per time slice of LineListScript indices for paths active in that slice. SetPlay
    /// fills it and Clear empties it.
    /// </summary>
    List<List<int>> m_LineList = new List<List<int>>();

	/// <summary>
	/// Running base for fish IDs. SetPlay passes it to each path's SetStart and advances it by the
	/// returned count. It is static, so every instance shares it, and only Clear resets it to 0.
	/// </summary>
	static int m_FishIdCount = 0;

	/// <summary>
	/// Maps a path's m_LineID to the first path registered with that ID; later paths with the same
	/// ID are handed that path's GetMyDic() result.
	/// </summary>
	Dictionary<int, DrawGizmos> MyDic = new Dictionary<int, DrawGizmos>();

    /// <summary>
    /// Results of GetFishSmallOdds and GetFishBigOdds, each reset to 0 at the start of its method.
    /// </summary>
    int TotalSmallOdds;
    int TotalBigOdds;

    /// <summary>
    /// Ensure fish ID 22 is counted at most once per sum; each is cleared when its method finishes.
    /// </summary>
    bool SmallFireDragon;
    bool BigFireDragon;

    /// <summary>
    /// mGroupNameList is filled from GroupTable by LoadGroup and mMainGroupNameList from
    /// MainGroupTable by LoadMainGroup. Each load clears its list first.
    /// </summary>
    public List<sGroupID> mGroupNameList = new List<sGroupID>();
	public List<sGroupID> mMainGroupNameList = new List<sGroupID>();

    string mapName = "test";

    void Awake()
    {
        // Buckets are created in Awake, which runs before Start, so they exist before
        // LoadMainGroup can schedule anything into them.
        for (int i = 0; i < m_CutPart; i++)
        {
            m_LineList.Add(new List<int>());
        }
        // Integer division: the default 10 parts give 40-second slices covering 0 to 400. A count
        // that does not divide 400, such as 7, gives 57-second slices that end at 399.
        m_iInterval = 400 / m_CutPart;
    }

	// Use this for initialization
	void Start () {
		// Sets the FPS baseline, then finds the camera. A missing "UI Root" or "Camera" throws
		// here before any table is loaded.
		m_fBefTime = Time.realtimeSinceStartup;
		GameObject UI_Root = GameObject.Find("UI Root");
		m_UI_Camera = UI_Root.transform.FindChild("Camera").gameObject;
        GameObject MainGroup = m_UI_Camera.transform.FindChild("MainGroup").gameObject;

        // Disabling the component stops only Update and FixedUpdate, so the FPS fields stay 0. The
        // table load below still runs.
        if (VersionEx.IS_RELEASE_VERSION) 
		{
			this.enabled = false;
		}

		LoadMainGroup();
    }
    string path ;

    /// <summary>
    /// Linear search by name that returns the first matching ID, or -1 if the name is not in the
    /// group table.
    /// </summary>
    private int _getGroupID(string name)
    {
        for (int i = 0; i < mGroupNameList.Count; ++i)
        {
            if (mGroupNameList[i].NameTable == name)
            {
                return mGroupNameList[i].nID;
            }
        }
        return -1;
    }

	/// <summary>
	/// Plays several copies of a looping group. For each time stTime, stTime + interval, and so on
	/// below endTime, it clones Group and plays the clone at that time while Count is not negative.
	/// Since the check is Count &gt;= 0, up to count + 1 copies start. Example: count 2, interval
	/// 10, stTime 5 gives copies at 5, 15 and 25; the loop then runs on to endTime without adding
	/// more.
	/// </summary>
	private void _setScript(GroupDefine Group, int index, int count, int interval, float stTime, float endTime = 360)
	{
		int Count = count;
		for(float i = stTime ; i < endTime; i += interval)
		{
			if(Count >= 0)
			{
				// SetScheduleInUnity returns the clone's OrderID, which SetPlay matches against
				// its paths' GroupOrder.
				SetPlay(SetScheduleInUnity(index, Group), i);				
				--Count;
			}
		}
    }

    /// <summary>
    /// Registers the paths of the group at m_GroupList[indexName]. Each path is stamped with the
    /// group's table ID, its line order and the group order, then added to LineListScript. Returns
    /// indexName, or -1 if indexName is outside m_GroupList. Callers pass the OrderID they just
    /// assigned.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private int GetLineData(int indexName)
    {
        for (int i = 0; i < m_GroupList.Count; ++i)
        {
            if (i == indexName)
            {
                GameObject Group = m_GroupList[i];
                int GroupName = -1;
                // There is no break, so the last entry with this name wins. GroupName stays -1 if
                // the group's name is not in the table; SetSchedule names instances after their
                // table entry for this lookup.
                for (int j = 0; j < mGroupNameList.Count; ++j)
                {
                    if (mGroupNameList[j].NameTable == Group.name)
                    {
						GroupName = mGroupNameList[j].nID;
                    }
                }
                GroupDefine groupDef = Group.GetComponent<GroupDefine>();
                DrawGizmos line = null;
                // Two prefab layouts. With a FishNameList, paths are the children named in it,
                // ordered by list position. Without one, every child tagged EditorOnly is used, in
                // transform order. In both, the DrawGizmos sits on that child's "Node0" child.
                if (groupDef != null && groupDef.FishNameList != null && groupDef.FishNameList.Length > 0)
                {
                    for (int j = 0; j < groupDef.FishNameList.Length; ++j)
                    {
                        // Each name in FishNameList must exist as a direct child, because the
                        // lookup result is used without a check.
                        GameObject subGroup = Group.transform.FindChild(groupDef.FishNameList[j]).gameObject;
                        if (subGroup != null)
                        {
                            line = subGroup.transform.FindChild("Node0").GetComponent<DrawGizmos>();
                            if (line != null)
                            {
								line.AccessInitial();
                                line.ParentGroupID = GroupName;
								// The line order is the position in FishNameList.
								// SetFishDeathByOrder and GetDataIndex report lines by this
								// number.
								line.m_LineOrder = j;
                                line.GroupOrder = indexName;
                                LineListScript.Add(line);
                            }
                            else
                            {
                                Debug.LogError("ControlManager::GetLineData line is null, j = " + j);
                            }
                        }
                    }
                }

                else
                {
                    int nOrderCount = 0;
                    foreach (Transform child in Group.transform)
                    {
                        if (child.CompareTag("EditorOnly"))
                        {
							line = child.gameObject.transform.FindChild("Node0").GetComponent<DrawGizmos>();
							if(line != null)
							{
								line.AccessInitial();
								line.ParentGroupID = GroupName;
								line.m_LineOrder = nOrderCount;
								line.GroupOrder = indexName;
								LineListScript.Add(line);
							}
							else
							{
								Debug.LogError("ControlManager::GetLineData line is null, nOrderCount = " + nOrderCount);
							}
                            // Counts every EditorOnly child, including one whose Node0 has no
                            // DrawGizmos, so later lines keep their positional order.
                            nOrderCount++;
                        }
                    }
                }
                line = null;
                return indexName;
            }
        }
        return -1;
    }

    /// <summary>
    /// Number of registered paths; a warning is logged on every call.
    /// </summary>
    public int GetLineLength()
    {

        Debug.LogWarning("█ Line Count = " + LineListScript.Count);
        return LineListScript.Count;
    }

    /// <summary>
    /// Returns the Error kind when the index is outside LineListScript.
    /// </summary>
    public DrawGizmos.eFishKind GetLineKind(int index)
    {
        if (index >= 0 && index < LineListScript.Count)
        {
            return LineListScript[index].m_FishKind;
        }
        return DrawGizmos.eFishKind.Error;
    }

    /// <summary>
    /// The path's VirtualPlay result, or -1 when the index is outside LineListScript.
    /// </summary>
    public float GetLineFinishTime(int index)
    {
        if (index >= 0 && index < LineListScript.Count)
        {
            return LineListScript[index].VirtualPlay();
        }
        return -1f;
    }

    /// <summary>
    /// Offers the ID to each path in registration order and stops at the first path that reports it
    /// handled the fish.
    /// </summary>
    public bool SetFishDeath(int FishIdCount)
    {
        for (int i = 0; i < LineListScript.Count; ++i)
        {
            if (LineListScript[i].SetFishDeath(FishIdCount) == true)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first path with this group order and line order handles the death, and its result is
    /// returned; -1 if no path matches.
    /// </summary>
    public int SetFishDeathByOrder(int group, int line, int fishID, int index)
    {
        for (int i = 0; i < LineListScript.Count; ++i)
        {
            if (LineListScript[i].GroupOrder == group && LineListScript[i].m_LineOrder == line)
            {
                return LineListScript[i].SetFishDeath(fishID, index);
            }
        }
        return -1;
    }

    /// <summary>
    /// Asks each path in turn for the fish; the first result other than -1 fills the struct. If no
    /// path matches, every field comes back 0.
    /// </summary>
    public ControlManager.DataIndex GetDataIndex(int fishIndex)
    {
        ControlManager.DataIndex stData = new ControlManager.DataIndex();

        for (int i = 0; i < LineListScript.Count; ++i)
        {
            int index = LineListScript[i].CheckIDCount(fishIndex);
            if (index != -1)
            {
                stData.nGroup = LineListScript[i].ParentGroupID;
                stData.nLine = LineListScript[i].m_LineOrder;
                stData.nIndex = index;
				stData.nGroupOrder = LineListScript[i].GroupOrder;
                return stData;
            }
        }
        return stData;
    }

    /// <summary>
    /// Sums values by fish ID for the fish on every path at fTime inside x in (-568, 568] and y in [-320, 320].
    /// Fish outside that rectangle add nothing. The result is left in TotalSmallOdds.
    /// </summary>
    public void GetFishSmallOdds(float fTime, bool bGetNowPos = true)
    {
        // Recomputed from scratch, so the value reflects only this call's fTime.
        TotalSmallOdds = 0;

        for (int i = 0; i < LineListScript.Count; ++i)
        {
            List<DrawGizmos.sFishData> Data = LineListScript[i].GetFishData(fTime);
            for (int j = 0; j < Data.Count; ++j)
            {
                if (Data[j].Position.x <= 568 && Data[j].Position.x > -568 && Data[j].Position.y >= -320 && Data[j].Position.y <= 320)
                {
                    // IDs 13 to 15 add nothing, and IDs outside 0 to 22 match no case and add
                    // nothing. Example: fish with IDs 0, 9 and 19 inside the rectangle give 2 + 12
                    // + 40 = 54.
                    switch (Data[j].ID)
                    {
                        case 0:
                            TotalSmallOdds += 2;
                            break;
                        case 1:
                            TotalSmallOdds += 3;
                            break;
                        case 2:
                            TotalSmallOdds += 4;
                            break;
                        case 3:
                            TotalSmallOdds += 5;
                            break;
                        case 4:
                            TotalSmallOdds += 6;
                            break;
                        case 5:
                            TotalSmallOdds += 7;
                            break;
                        case 6:
                            TotalSmallOdds += 8;
                            break;
                        case 7:
                            TotalSmallOdds += 9;
                            break;
                        case 8:
                            TotalSmallOdds += 10;
                            break;
                        case 9:
                            TotalSmallOdds += 12;
                            break;
                        case 10:
                            TotalSmallOdds += 15;
                            break;
                        case 11:
                            TotalSmallOdds += 18;
                            break;
                        case 12:
                            TotalSmallOdds += 20;
                            break;
                        case 13:
                            TotalSmallOdds = TotalSmallOdds;
                            break;
                        case 14:
                            TotalSmallOdds = TotalSmallOdds;
                            break;
                        case 15:
                            TotalSmallOdds = TotalSmallOdds;
                            break;
                        case 16:
                            TotalSmallOdds += 15;
                            break;
                        case 17:
                            TotalSmallOdds += 15;
                            break;
                        case 18:
                            TotalSmallOdds += 15;
                            break;
                        case 19:
                            TotalSmallOdds += 40;
                            break;
                        case 20:
                            TotalSmallOdds += 65;
                            break;
                        case 21:
                            TotalSmallOdds += 100;
                            break;
                        case 22:
                            // Only the first ID 22 fish found adds 300. Later ones reach continue,
                            // which moves on to the next fish.
                            if (SmallFireDragon == false)
                            {
                                SmallFireDragon = true;
                                TotalSmallOdds += 300;
                            }
                            else
                            {
                                continue;
                            }
                            break;
                    }
                }
            }
        }
        // Cleared so the next call can count an ID 22 fish again.
        SmallFireDragon = false;
    }

    /// <summary>
    /// Same rectangle, same per-path scan and same once-only rule for ID 22 as GetFishSmallOdds,
    /// but with a larger table, and the result is left in TotalBigOdds. Example: fish 16 and 21 in
    /// view give 40 + 350 = 390. A second ID 22 fish adds nothing.
    /// </summary>
    public void GetFishBigOdds(float fTime, bool bGetNowPos = true)
    {
        TotalBigOdds = 0;
        for (int i = 0; i < LineListScript.Count; ++i)
        {
            List<DrawGizmos.sFishData> Data = LineListScript[i].GetFishData(fTime);
            for (int j = 0; j < Data.Count; ++j)
            {
                if (Data[j].Position.x <= 568 && Data[j].Position.x > -568 && Data[j].Position.y >= -320 && Data[j].Position.y <= 320)
                {
                    switch (Data[j].ID)
                    {
                        case 0:
                            TotalBigOdds += 2;
                            break;
                        case 1:
                            TotalBigOdds += 3;
                            break;
                        case 2:
                            TotalBigOdds += 4;
                            break;
                        case 3:
                            TotalBigOdds += 5;
                            break;
                        case 4:
                            TotalBigOdds += 6;
                            break;
                        case 5:
                            TotalBigOdds += 7;
                            break;
                        case 6:
                            TotalBigOdds += 8;
                            break;
                        case 7:
                            TotalBigOdds += 9;
                            break;
                        case 8:
                            TotalBigOdds += 10;
                            break;
                        case 9:
                            TotalBigOdds += 12;
                            break;
                        case 10:
                            TotalBigOdds += 15;
                            break;
                        case 11:
                            TotalBigOdds += 18;
                            break;
                        case 12:
                            TotalBigOdds += 20;
                            break;
                        case 13:
                            TotalBigOdds = TotalBigOdds;
                            break;
                        case 14:
                            TotalBigOdds = TotalBigOdds;
                            break;
                        case 15:
                            TotalBigOdds = TotalBigOdds;
                            break;
                        case 16:
                            TotalBigOdds += 40;
                            break;
                        case 17:
                            TotalBigOdds += 40;
                            break;
                        case 18:
                            TotalBigOdds += 40;
                            break;
                        case 19:
                            TotalBigOdds += 65;
                            break;
                        case 20:
                            TotalBigOdds += 130;
                            break;
                        case 21:
                            TotalBigOdds += 350;
                            break;
                        case 22:
                            if (BigFireDragon == false)
                            {
                                BigFireDragon = true;
                                TotalBigOdds += 450;
                            }
                            else
                            {
                                continue;
                            }
                            break;
                    }
                }
            }
        }
        BigFireDragon = false;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key. FindInDictionary calls this only after TryGetValue
    /// missed, so the key is new.
    /// </summary>
    private void CreateDictionary(int LineId, int index)
    {
        //将新的地图信息存入字典集合
        MyDic.Add(LineId, LineListScript[index]);
    }

    /// <summary>
    /// The first path seen with a given m_LineID becomes the holder. Any later lookup with that ID,
    /// including the holder's own on later GetFish calls, passes the holder's GetMyDic() result to
    /// the path at index.
    /// </summary>
    private void FindInDictionary(int index, int LineId)
    {
        DrawGizmos myDic;
        //从字典集合中从（关键字）找值
        if (MyDic.TryGetValue(LineId, out myDic))
        {
            LineListScript[index].SetMyDic(myDic.GetMyDic());
        }
        else
        {
            CreateDictionary(LineId, index);
        }
    }

    /// <summary>
    /// Writes every fish active at fTime into array from index 0. The array grows one slot at a
    /// time when too short and is never shrunk. Callers must stop at the entry whose SerialID is
    /// -1, because slots after it keep stale data from earlier calls.
    /// </summary>
    // Locked, as are SetPlay, Clear and GetLineData(int), because OK2_FishPathWorker calls it
    // from its own thread.
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void GetFish(ref sFishStatus[] array, float fTime) 
	{
        int j = 0;
        // Picks the slice whose range contains fTime. Both ends are inclusive, so a boundary time
        // goes to the lower slice. Example: with 40-second slices, 85 gives slice 2 (80 to 120)
        // and 80 gives slice 1.
        for (int i = 0; i < m_CutPart; i++)
        {
            if ((m_iInterval * i) <= fTime && fTime <= (m_iInterval * (i + 1)))
            {
                m_LineListScript = m_LineList[i];
                break;
            }
        }

        DrawGizmos Line;
        for (int i = 0; i < m_LineListScript.Count; i++)
        {
            // Buckets hold indices into LineListScript, not the paths themselves.
            Line = LineListScript[m_LineListScript[i]];

            // An exception from the dictionary step is swallowed so the path's fish are still read
            // below.
            try
            {
                FindInDictionary(m_LineListScript[i], Line.m_LineID);
            }
            catch (Exception)
            {
            }

            m_Data = Line.GetFishData(fTime);
            for (int arryIndex = 0, finishCount = m_Data.Count; arryIndex < finishCount; ++arryIndex)
            {
                sFishStatus data;

                // The array grows one slot at a time. Every field of a reused slot is overwritten
                // below, so data from earlier calls does not leak into slots written now.
                if (array.Length <= j)
                {
                    Array.Resize(ref array, j + 1);
                    data = new sFishStatus();
                }
                else
                {
                    data = array[j];
                }

                data.GroupOder = Line.GroupOrder;
                data.GroupID = Line.ParentGroupID;
                data.LineID = Line.m_LineID;

                // For a Flash_Fish path, only the fish whose Index equals m_FishKindIndex reports
                // Flash_Fish and the rest report Normal; other kinds pass through unchanged.
                // Example: with m_FishKindIndex 2, the fish with Index 2 is Flash_Fish and the
                // fish with Index 0 is Normal.
                data.FishKind = (int)(Line.m_FishKind == DrawGizmos.eFishKind.Flash_Fish ? Line.m_FishKindIndex == m_Data[arryIndex].Index ? Line.m_FishKind : DrawGizmos.eFishKind.Normal : Line.m_FishKind);
                data.FishKindIndex = Line.m_FishKindIndex;
                data.ID = m_Data[arryIndex].ID;
                data.Position = m_Data[arryIndex].Position;
                data.NextPosition = m_Data[arryIndex].NextPosition;
                // The serial number is looked up by the fish's index on its path.
                data.SerialID = Line.m_FishCount[m_Data[arryIndex].Index];
                array[j] = data;
                j++;
            }
            Line = null;
            m_Data.Clear();
            m_Data = null;
        }

        // Makes sure slot j exists and marks it as the terminator. Example: 3 fish in a 3-slot
        // array grow it to 4 with slot 3 set to -1. In a 10-slot array, slot 3 gets -1 and slots 4
        // to 9 keep old data.
        if (array.Length <= j)
        {
            Array.Resize(ref array, j + 1);
            sFishStatus data = new sFishStatus();
            data.SerialID = -1;
            array[j] = data;
        }
        else
        {
            array[j].SerialID = -1;
        }
    }

    /// <summary>
    /// Loads the main group with this ID, stores its TotalTime in m_fTotalTime and places the
    /// instance under the camera. It then schedules each child group at its delay: looped groups
    /// repeat through _setScript up to m_fTotalTime, and others are loaded by name and played once.
    /// Groups and GroupDelayTime are read in parallel by index. Any exception is logged, and
    /// whatever was already scheduled stays.
    /// </summary>
    public void SetMainGroup(int indexName)
    {
        try
        {
            string strName = string.Empty;
            for (int i = 0; i < mMainGroupNameList.Count; ++i)
            {
                if (mMainGroupNameList[i].nID == indexName)
                {
                    strName = mMainGroupNameList[i].NameTable;
					m_fTotalTime = mMainGroupNameList[i].TotalTime;
                    break;
                }
            }

			// An ID missing from the table leaves strName empty, so the load path is just
			// "Prefab/".
			m_MainGroup = _loadResource<GameObject>("Prefab/" + strName, true);
            if (m_MainGroup != null)
            {
                m_MainGroupDef = m_MainGroup.GetComponentInChildren<MainGroupDefine>();
                m_MainGroup.name = strName;
                m_MainGroup.transform.parent = m_UI_Camera.transform;
                m_MainGroup.transform.localScale = Vector3.one;
                m_MainGroup.transform.localPosition = Vector3.zero;
                m_MainGroup.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }

            if (m_MainGroupDef != null)
			{
				GroupDefine[] Groups = m_MainGroupDef.GetComponentsInChildren<GroupDefine>();
				for (int i = 0; i < m_MainGroupDef.GroupDelayTime.Count; ++i)
				{
					if(Groups[i].m_Loop == true && Groups[i].m_LoopCount > 0 && Groups[i].m_LoopIntervalTime > 0 )
					{
						_setScript(Groups[i], _getGroupID(Groups[i].name), Groups[i].m_LoopCount , Groups[i].m_LoopIntervalTime, m_MainGroupDef.GroupDelayTime[i].GroupDelayTime, m_fTotalTime);
					}
					else
					{
						// The non-looping case loads a fresh prefab by the child's name instead of
						// reusing the child under the main group, and plays it at its delay.
						SetPlay(SetSchedule(Groups[i].name), m_MainGroupDef.GroupDelayTime[i].GroupDelayTime);
					}
				}
				// The main group instance is kept but hidden; only the separately created group
				// instances carry the registered paths.
				m_MainGroup.SetActive(false);
			}
            if (!VersionEx.IS_RELEASE_VERSION)
            {
                // Logs the FPS once, 2000 seconds after scheduling; Clear cancels it if it has not
                // fired.
                Invoke("_saveFps", 2000f);
            }
		}

		catch(Exception e)
		{
            DebugConsole.LogError("SetMainGroup Err: " + e.ToString());
            
		}
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SetPlay(int indexName, float fTime)
    {
        for (int i = 0; i < LineListScript.Count; ++i)
        {
            if (indexName == LineListScript[i].GroupOrder)
            {
                m_FishIdCount += LineListScript[i].SetStart(m_FishIdCount, fTime);
				
                // Example with 40-second slices: fTime 50 and m_fEndTime 100 give TempTime 150.
                // The start slice is 1, slices 2 and 3 are added in the k loop, and the loop stops
                // at slice 3, which holds 150. If the end is past the last slice, every slice from
                // the start onward gets the path.
                float TempTime = fTime + LineListScript[i].m_fEndTime;
                bool isFinish = false;

                for (int j = 0; j < m_CutPart; j++)
                {
                    if (m_iInterval * j <= fTime && fTime <= (m_iInterval * (j + 1)))
                    {
                        m_LineList[j].Add(i);
                        for (int k = 0; k < m_CutPart; k++)
                        {
                            if (k > j)
                            {
                                m_LineList[k].Add(i);
                            }

                            if (m_iInterval * k <= TempTime && TempTime <= (m_iInterval * (k + 1)))
                            {
                                isFinish = true;
                                break;
                            }
                        }
                        isFinish = true;
                        break;
                    }
                }
                // A start time outside every slice, whether negative or past the end, files the
                // path only in the last bucket.
                if (!isFinish)
                {
                    m_LineList[(m_CutPart - 1)].Add(i);
                }
            }
        }
    }

    public int SetScheduleInUnity(int index, GroupDefine Group)
    {
        string strName = string.Empty;
        for (int i = 0; i < mGroupNameList.Count; ++i)
        {
           
            if (mGroupNameList[i].nID == index)
            {
                strName = mGroupNameList[i].NameTable;
            }
        }

		GameObject Groups = UnityEngine.Object.Instantiate(Group.gameObject);
        if (Group != null)
        {
            Groups.name = strName;
            Groups.transform.parent = m_UI_Camera.transform;
            Groups.transform.localScale = Vector3.one;
            Groups.transform.localPosition = Vector3.zero;
            Groups.transform.localRotation = Quaternion.Euler(Vector3.zero);
            
            m_GroupList.Add(Groups);

            GroupDefine groupDef = Groups.GetComponent<GroupDefine>();
            // The OrderID is the new index in m_GroupList, which is what GetLineData(int) looks
            // up.
            groupDef.OrderID = m_GroupList.Count - 1;

            GetLineData(groupDef.OrderID);
            Groups.SetActive(false);

            return groupDef.OrderID;
        }
        else
            return -1;
    }

    public int SetSchedule(string Name)
    {
        GameObject Group = _loadResource<GameObject>("Prefab/" + Name, true);
        if (Group != null)
        {
            Group.name = Name;
            Group.transform.parent = m_UI_Camera.transform;
            Group.transform.localScale = Vector3.one;
            Group.transform.localPosition = Vector3.zero;
            Group.transform.localRotation = Quaternion.Euler(Vector3.zero);

            m_GroupList.Add(Group);

            GroupDefine groupDef = Group.GetComponent<GroupDefine>();
            groupDef.OrderID = m_GroupList.Count - 1;

            GetLineData(groupDef.OrderID);
            Group.SetActive(false);

            return groupDef.OrderID;                        
        }
        else
            return -1;
    }

    public int SetSchedule(int indexName)
    {
        string strName = string.Empty;
        for (int i = 0; i < mGroupNameList.Count; ++i)
        {
            if (mGroupNameList[i].nID == indexName)
            {
                strName = mGroupNameList[i].NameTable;
            }
        }
		GameObject Group = _loadResource<GameObject>("Prefab/" + strName, true);
        if (Group != null)
        {
            Group.name = strName;
            Group.transform.parent = m_UI_Camera.transform;
            Group.transform.localScale = Vector3.one;
            Group.transform.localPosition = Vector3.zero;
            Group.transform.localRotation = Quaternion.Euler(Vector3.zero);

            m_GroupList.Add(Group);

            GroupDefine groupDef = Group.GetComponent<GroupDefine>();
            groupDef.OrderID = m_GroupList.Count - 1;

            GetLineData(groupDef.OrderID);
            Group.SetActive(false);

            return groupDef.OrderID;
        }
        else
            return -1;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Clear()
    {
		int iSize = m_GroupList.Count;
		for(int i = 0; i < iSize; i++ )
		{
			// Destroyed immediately rather than at frame end, so the objects are gone before Clear
			// returns.
			DestroyImmediate(m_GroupList[i]);
			Resources.UnloadAsset(m_GroupList[i]);
			m_GroupList[i] = null;
		}
        m_GroupList.Clear();

        iSize = LineListScript.Count;
        for (int i = 0; i < iSize; ++i)
        {
            LineListScript[i].Clear();
            LineListScript[i] = null;
        }
        LineListScript.Clear();

		// Buckets are emptied but kept, so m_LineList still has m_CutPart entries for the next
		// SetPlay.
		for(int i = 0; i < m_CutPart; i++)
		{
            m_LineList[i].Clear();
		}

        MyDic.Clear();
		DestroyImmediate(m_MainGroup);
		Resources.UnloadAsset(m_MainGroup);
        Resources.UnloadUnusedAssets();
        m_MainGroup = null;
        m_FishIdCount = 0;

        m_szFpsSave = string.Empty;
        CancelInvoke("_saveFps");
    }

    /// ★Set Vector3      
    public void setDXY(GameObject moveObject, Vector3 v3St, Vector3 v3)
    {
        // Rotates moveObject about z so it points from v3St toward v3: z = 270 - atan2(dy, -dx) in
        // degrees. Example: a target straight to the right (dx 1, dy 0) gives atan2 = 180 and z =
        // 90; straight up (dx 0, dy 1) gives 90 and z = 180.
        float x = v3.x - v3St.x;
        float y = v3.y - v3St.y;

        Vector3 vector3 = Vector3.zero;
        vector3.z = 270 - (Mathf.Atan2(y, -x) * 180 / Mathf.PI);

        moveObject.transform.localEulerAngles = vector3;
    }

	void FixedUpdate() 
	{
		// Counts fixed steps and every half real second divides them by the elapsed time. Example:
		// 25 steps over 0.5 s give 50.
		m_iFixedFrames++;

		float fTime = Time.realtimeSinceStartup;

		if ( fTime > m_fBefFixedTime + DEF_FPS_UPDATE_INTERVAL )
		{
			m_fFixedFps = m_iFixedFrames / (fTime - m_fBefFixedTime);
			m_iFixedFrames = 0;
			m_fBefFixedTime = fTime;
		}
	}

	void Update()
	{
	
		// Uses realtimeSinceStartup, so the rate does not depend on Time.timeScale. Example: 30
		// frames over 0.5 s give 60.
		m_iFrames++;

		float fTime = Time.realtimeSinceStartup;

		if( fTime > m_fBefTime + DEF_FPS_UPDATE_INTERVAL )
		{
			m_fFps = m_iFrames/ (fTime - m_fBefTime);
			m_iFrames = 0;
			m_fBefTime = fTime;
		}
	}

	void _saveFps()
	{	
		// Appends the numbers with no separator, so two calls giving 59.8 and 60.1 leave
		// "59.860.1".
		m_szFpsSave += m_fFps;
		m_szFixedSave += m_fFixedFps;
	}

	public void SaveMainGroup()
	{
		// Overwrites MainGroupTable.xml with a MainGroup root holding Serial1 to SerialN elements.
		// Each element has Data ("name,id"), then TotalTime recomputed from the prefab and written
		// in the invariant culture. LoadMainGroup reads the first child as Data and the second as
		// TotalTime, so this order must be kept.
		string szPath = Application.dataPath + "/" + GameNameforOK2 + "/Resources/StreamingAssets/MainGroupTable.xml";
        Debug.LogError("!!!!!!!!!!!!!!!!!!!!!");
        XmlDocument xmlDoc = new XmlDocument();

		// 建置根節點
		XmlElement elmRoot = xmlDoc.CreateElement("MainGroup");
		xmlDoc.AppendChild(elmRoot);

		for(int i = 0, iCount = mMainGroupNameList.Count; i < iCount; i++)
		{
            XmlElement elmMainGroup = xmlDoc.CreateElement("Serial" + (i + 1).ToString());

            XmlElement elmData = xmlDoc.CreateElement("Data");
            elmData.InnerText = mMainGroupNameList[i].NameTable + "," + mMainGroupNameList[i].nID.ToString();
            elmMainGroup.AppendChild(elmData);

			XmlElement elmTotal = xmlDoc.CreateElement("TotalTime");
			elmTotal.InnerText = GetMainGroupToatalTime(mMainGroupNameList[i].nID).ToString(System.Globalization.CultureInfo.InvariantCulture);
			elmMainGroup.AppendChild(elmTotal);

			elmRoot.AppendChild(elmMainGroup); 
		}
        StreamWriter writer = File.CreateText(szPath);
        xmlDoc.Save(writer);
        writer.Close();
	}

    public void SaveGroup()
    {
        // Overwrites GroupTable.xml with one Serial element per entry holding Data "name,id". It
        // then rebuilds LineTable and the server tables through CreateLineData, which read the
        // prefabs rather than this file.
        string szPath = Application.dataPath + "/" + GameNameforOK2 + "/Resources/StreamingAssets/GroupTable.xml";

        XmlDocument xmlDoc = new XmlDocument();

        // 建置根節點
        XmlElement elmRoot = xmlDoc.CreateElement("Group");
        xmlDoc.AppendChild(elmRoot);

		for(int i = 0; i < mGroupNameList.Count; i++)
		{
            XmlElement groupData = xmlDoc.CreateElement("Serial" + (i + 1).ToString());

            XmlElement elmLine = xmlDoc.CreateElement("Data");
            elmLine.InnerText = mGroupNameList[i].NameTable + "," + mGroupNameList[i].nID.ToString();
            groupData.AppendChild(elmLine);

            elmRoot.AppendChild(groupData);
		}

        StreamWriter writer = File.CreateText(szPath);
        xmlDoc.Save(writer);
        writer.Close();

		
        CreateLineData();
    }

	public void SaveServerGroup( Dictionary<string, int> myDict )
	{
		// Writes ServerGroupTable.xml for every main group except the four special ones that
		// SaveSpecialGroup handles. Each gets Data, ID, FishCount and TotalTime, plus one Group
		// element per child group found in the group table. That element carries its Line IDs from
		// myDict, kind, scene, delay, loop settings and start and end times. myDict maps line
		// names to the IDs assigned in CreateLineData.
		string szPath = Application.dataPath + "/" + GameNameforOK2 + "/Resources/StreamingAssets/ServerGroupTable.xml";
		XmlDocument xmlDoc = new XmlDocument();
		XmlElement elmRoot = xmlDoc.CreateElement("Main");
		xmlDoc.AppendChild(elmRoot);

		int iSize = mMainGroupNameList.Count;
		for( int i = 0; i < iSize; i++)
		{
			if( mMainGroupNameList[i].NameTable  == "M_Catch_Fish" ||
                mMainGroupNameList[i].NameTable  == "M_Flash_Fish" ||
				mMainGroupNameList[i].NameTable  == "M_Wind_Fish" ||
				mMainGroupNameList[i].NameTable  == "M_Bomb_Crab") 
			{
				continue;
			}

			UnityEngine.GameObject MainGroup = _loadResource<GameObject>("Prefab/" + mMainGroupNameList[i].NameTable, true);
			MainGroupDefine MainGroupScript = MainGroup.GetComponent<MainGroupDefine>();

			XmlElement elmMainGroup = xmlDoc.CreateElement("MainGroup");

			// Data
			XmlElement elmData = xmlDoc.CreateElement("Data");
			elmData.InnerText = mMainGroupNameList[i].NameTable;
			elmMainGroup.AppendChild(elmData);

			// ID
			XmlElement elmID = xmlDoc.CreateElement("ID");
			elmID.InnerText = mMainGroupNameList[i].nID.ToString();
			elmMainGroup.AppendChild(elmID);
			
			// FishCount
			XmlElement elmFishCount = xmlDoc.CreateElement("FishCount");
			elmFishCount.InnerText = MainGroupScript.FishCount.ToString();
			elmMainGroup.AppendChild(elmFishCount);

			// TotalTime
			XmlElement elmTotalTime = xmlDoc.CreateElement("TotalTime");
			elmTotalTime.InnerText = GetMainGroupToatalTime(mMainGroupNameList[i].nID).ToString(System.Globalization.CultureInfo.InvariantCulture);
			elmMainGroup.AppendChild(elmTotalTime);

			if( MainGroup != null )
			{
				// FishCount is written back from the text just produced, so its value does not
				// change.
				MainGroupScript.FishCount = int.Parse(elmFishCount.InnerText);
		       	GroupDefine[] Groups = MainGroup.GetComponentsInChildren<GroupDefine>();
		       	for (int j = 0; j < Groups.Length; j++)
		        {
					for(int k = 0; k < mGroupNameList.Count; k++)
					{
                   		if (Groups[j].name == mGroupNameList[k].NameTable)
		                {
                                
							XmlElement elmGroup = xmlDoc.CreateElement("Group");

							XmlElement elmData_G = xmlDoc.CreateElement("Data");
							// The delay entry at j is assumed to belong to child group j; Data
							// takes its name from the delay entry.
							elmData_G.InnerText = MainGroupScript.GroupDelayTime[j].GroupName;

							XmlElement elmID_G = xmlDoc.CreateElement("ID");
							elmID_G.InnerText = mGroupNameList[k].nID.ToString();
                                
							XmlElement elmLineNum_G = xmlDoc.CreateElement("LineNum");
							GameObject SubGroup = null;
							// A failure in one child group is logged and that group's element is
							// still appended with whatever was added before the failure.
							try
							{
						        SubGroup = _loadResource<GameObject>("Prefab/" + mGroupNameList[k].NameTable, true);
	                            elmGroup.AppendChild(elmData_G);
	                            elmGroup.AppendChild(elmID_G);
								if( SubGroup != null )
								{
									GroupDefine subGroupScript = SubGroup.GetComponent<GroupDefine>();
		                                
									// LineNum counts FishNameList entries, so a group with an
									// empty list reports 0 even when EditorOnly children supply
									// Line elements below.
									elmLineNum_G.InnerText = subGroupScript.FishNameList.Length.ToString();
									elmGroup.AppendChild(elmLineNum_G);
		                                
									if (subGroupScript != null && subGroupScript.FishNameList != null && subGroupScript.FishNameList.Length > 0)
									{
										for (int subIndex = 0; subIndex < subGroupScript.FishNameList.Length; ++subIndex)
										{
											GameObject findChild = SubGroup.transform.FindChild(subGroupScript.FishNameList[subIndex]).gameObject;
											// Lines whose names are not in myDict get no Line
											// element, so the number of Line elements can be below
											// LineNum.
											if (myDict.ContainsKey(findChild.name) == true)
		                                    {
												int iLineID = myDict[findChild.name];
												
												XmlElement elmLine_G = xmlDoc.CreateElement("Line");
												elmLine_G.InnerText = iLineID.ToString();
												elmGroup.AppendChild(elmLine_G);
											}
										}
									}
									else
									{
										foreach (Transform child in SubGroup.transform)
		                                {
											if (child.CompareTag("EditorOnly") == true)
		                                    {
												if (myDict.ContainsKey(child.gameObject.name) == true)
		                                        {
													int iLineID = myDict[child.gameObject.name];

													XmlElement elmLine_G = xmlDoc.CreateElement("Line");
													elmLine_G.InnerText = iLineID.ToString();
													elmGroup.AppendChild(elmLine_G);
												}
											}
										}
									}

									GroupDefine groupDef = SubGroup.GetComponent<GroupDefine>();

									if (groupDef != null)
			                        {
										XmlElement elmKind_G = xmlDoc.CreateElement("Kind");
										// Written as the enum's integer value.
										elmKind_G.InnerText = ((int)groupDef.m_Kind).ToString();
										elmGroup.AppendChild(elmKind_G);

			                            XmlElement elmSceneNum_G = xmlDoc.CreateElement("Scene");
			                            elmSceneNum_G.InnerText = groupDef.m_Scene.ToString();
			                            elmGroup.AppendChild(elmSceneNum_G);

			                            XmlElement elmGroupDelayTime_G = xmlDoc.CreateElement("GroupDelayTime");
			                            elmGroupDelayTime_G.InnerText = MainGroupScript.GroupDelayTime[j].GroupDelayTime.ToString();
			                            elmGroup.AppendChild(elmGroupDelayTime_G);

	                                    XmlElement elmLoop_G = xmlDoc.CreateElement("Loop");
	                                    elmLoop_G.InnerText = groupDef.m_Loop.ToString();
	                                    elmGroup.AppendChild(elmLoop_G);

	                                    XmlElement elmLoopCount_G = xmlDoc.CreateElement("LoopCount");
	                                    elmLoopCount_G.InnerText = groupDef.m_LoopCount.ToString();
	                                    elmGroup.AppendChild(elmLoopCount_G);

	                                    XmlElement elmLoopIntervalTime_G = xmlDoc.CreateElement("LoopIntervalTime");
	                                    elmLoopIntervalTime_G.InnerText = groupDef.m_LoopIntervalTime.ToString();
	                                    elmGroup.AppendChild(elmLoopIntervalTime_G);

			                            XmlElement elmGroupStartTime_G = xmlDoc.CreateElement("GroupStartTime");
			                            // GroupStartTime carries the same value as GroupDelayTime.
			                            elmGroupStartTime_G.InnerText = MainGroupScript.GroupDelayTime[j].GroupDelayTime.ToString();
			                            elmGroup.AppendChild(elmGroupStartTime_G);

			                            XmlElement elmGroupEndTime_G = xmlDoc.CreateElement("GroupEndTime");
			                            // GroupEndTime is the largest delay + VirtualPlay over the
			                            // child's paths, using the delay entry whose name matches
			                            // the child. Example: delay 10 with paths finishing at 30
			                            // and 45 gives 55. If no entry matches, the element stays
			                            // empty. Floats here use the current culture, unlike
			                            // TotalTime.
			                            float fMAX = 0;
			                            DrawGizmos lineContrl = null;
										LineControl[] aryLine = Groups[j].GetComponentsInChildren<LineControl>();
										for(int l = 0; l < aryLine.Length; l++)
	                                    {
											lineContrl = aryLine[l].GetComponentInChildren<DrawGizmos>();

											for (int k2 = 0; k2 < MainGroupScript.GroupDelayTime.Count; k2++)
			                                {
												if (Groups[j].name == MainGroupScript.GroupDelayTime[k2].GroupName)
			                                    {
													float fTotal = MainGroupScript.GroupDelayTime[k2].GroupDelayTime + lineContrl.VirtualPlay();
			                                        if (fTotal > fMAX)                                        
			                                        {
			                                            fMAX = fTotal;
			                                        }
			                                        elmGroupEndTime_G.InnerText = fMAX.ToString();
			                                    }
			                                }
			                                
										}
			                            elmGroup.AppendChild(elmGroupEndTime_G);
			                        }

			                        // Each loaded child group instance is destroyed once its
			                        // element is built.
			                        DestroyImmediate(SubGroup);
									Resources.UnloadAsset(SubGroup.gameObject);
			                    }
							}
							catch(Exception e)
							{
								Debug.LogError("GroupName = " + mGroupNameList[k].NameTable + ", e:" + e.ToString());
							}

			      			elmMainGroup.AppendChild(elmGroup); 
						}
			        }
				}
			}
			 
			elmRoot.AppendChild(elmMainGroup); 

			// Destroy Object
			DestroyImmediate(MainGroup);
			Resources.UnloadAsset(MainGroup.gameObject);
		}

		// 寫入檔案
		StreamWriter writer = File.CreateText (szPath);
		xmlDoc.Save (writer);
		writer.Close();
		Debug.LogWarning("["+System.DateTime.Now+"] SaveServerGroup Finish !!!");
	}

    public void SaveSpecialGroup(Dictionary<string, int> myDict)
    {
        // Same element layout as SaveServerGroup, but only for the four special main groups,
        // written to ServerSpecialTable.xml. There is no per-group try here, so one failing child
        // group aborts the whole save.
        string szPath = Application.dataPath + "/" + GameNameforOK2 + "/Resources/StreamingAssets/ServerSpecialTable.xml";
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement elmRoot = xmlDoc.CreateElement("Main");
        xmlDoc.AppendChild(elmRoot);

        int iSize = mMainGroupNameList.Count;
        for (int i = 0; i < iSize; i++)
        {
            if (mMainGroupNameList[i].NameTable != "M_Catch_Fish" &&
                mMainGroupNameList[i].NameTable != "M_Flash_Fish" &&
                mMainGroupNameList[i].NameTable != "M_Wind_Fish" &&
                mMainGroupNameList[i].NameTable != "M_Bomb_Crab")
            {
                continue;
            }

            UnityEngine.GameObject MainGroup = _loadResource<GameObject>("Prefab/" + mMainGroupNameList[i].NameTable, true);
            MainGroupDefine MainGroupScript = MainGroup.GetComponent<MainGroupDefine>();

            XmlElement elmMainGroup = xmlDoc.CreateElement("MainGroup");

            // Data
            XmlElement elmData = xmlDoc.CreateElement("Data");
            elmData.InnerText = mMainGroupNameList[i].NameTable;
            elmMainGroup.AppendChild(elmData);

            // ID
            XmlElement elmID = xmlDoc.CreateElement("ID");
            elmID.InnerText = mMainGroupNameList[i].nID.ToString();
            elmMainGroup.AppendChild(elmID);

            // FishCount
            XmlElement elmFishCount = xmlDoc.CreateElement("FishCount");
            elmFishCount.InnerText = MainGroupScript.FishCount.ToString();
            elmMainGroup.AppendChild(elmFishCount);

            // TotalTime
            XmlElement elmTotalTime = xmlDoc.CreateElement("TotalTime");
            elmTotalTime.InnerText = GetMainGroupToatalTime(mMainGroupNameList[i].nID).ToString(System.Globalization.CultureInfo.InvariantCulture);
            elmMainGroup.AppendChild(elmTotalTime);

            if (MainGroup != null)
            {
                MainGroupScript.FishCount = int.Parse(elmFishCount.InnerText);

                GroupDefine[] Groups = MainGroup.GetComponentsInChildren<GroupDefine>();
                for (int j = 0; j < Groups.Length; j++)
                {
                    for (int k = 0; k < mGroupNameList.Count; k++)
                    {
                        if (Groups[j].name == mGroupNameList[k].NameTable)
                        {

                            XmlElement elmGroup = xmlDoc.CreateElement("Group");

                            XmlElement elmData_G = xmlDoc.CreateElement("Data");
                            elmData_G.InnerText = MainGroupScript.GroupDelayTime[j].GroupName;

                            XmlElement elmID_G = xmlDoc.CreateElement("ID");
                            elmID_G.InnerText = mGroupNameList[k].nID.ToString();

                            XmlElement elmLineNum_G = xmlDoc.CreateElement("LineNum");
                            GameObject SubGroup = null;
                            
							SubGroup = _loadResource<GameObject>("Prefab/" + mGroupNameList[k].NameTable, true);
                            
                            elmGroup.AppendChild(elmData_G);
                            elmGroup.AppendChild(elmID_G);
                            if (SubGroup != null)
                            {
                                GroupDefine subGroupScript = SubGroup.GetComponent<GroupDefine>();

                                elmLineNum_G.InnerText = subGroupScript.FishNameList.Length.ToString();
                                elmGroup.AppendChild(elmLineNum_G);

                                if (subGroupScript != null && subGroupScript.FishNameList != null && subGroupScript.FishNameList.Length > 0)
                                {
                                    for (int subIndex = 0; subIndex < subGroupScript.FishNameList.Length; ++subIndex)
                                    {
                                        GameObject findChild = SubGroup.transform.FindChild(subGroupScript.FishNameList[subIndex]).gameObject;
                                        if (myDict.ContainsKey(findChild.name) == true)
                                        {
                                            int iLineID = myDict[findChild.name];

                                            XmlElement elmLine_G = xmlDoc.CreateElement("Line");
                                            elmLine_G.InnerText = iLineID.ToString();
                                            elmGroup.AppendChild(elmLine_G);
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (Transform child in SubGroup.transform)
                                    {
                                        if (child.CompareTag("EditorOnly") == true)
                                        {
                                            if (myDict.ContainsKey(child.gameObject.name) == true)
                                            {
                                                int iLineID = myDict[child.gameObject.name];

                                                XmlElement elmLine_G = xmlDoc.CreateElement("Line");
                                                elmLine_G.InnerText = iLineID.ToString();
                                                elmGroup.AppendChild(elmLine_G);
                                            }
                                        }
                                    }
                                }

                                GroupDefine groupDef = SubGroup.GetComponent<GroupDefine>();

                                if (groupDef != null)
                                {
                                    XmlElement elmKind_G = xmlDoc.CreateElement("Kind");
                                    elmKind_G.InnerText = ((int)groupDef.m_Kind).ToString();
                                    elmGroup.AppendChild(elmKind_G);

                                    XmlElement elmSceneNum_G = xmlDoc.CreateElement("Scene");
                                    elmSceneNum_G.InnerText = groupDef.m_Scene.ToString();
                                    elmGroup.AppendChild(elmSceneNum_G);

                                    XmlElement elmGroupDelayTime_G = xmlDoc.CreateElement("GroupDelayTime");
                                    elmGroupDelayTime_G.InnerText = MainGroupScript.GroupDelayTime[j].GroupDelayTime.ToString();
                                    elmGroup.AppendChild(elmGroupDelayTime_G);

                                    XmlElement elmLoop_G = xmlDoc.CreateElement("Loop");
                                    elmLoop_G.InnerText = groupDef.m_Loop.ToString();
                                    elmGroup.AppendChild(elmLoop_G);

                                    XmlElement elmLoopCount_G = xmlDoc.CreateElement("LoopCount");
                                    elmLoopCount_G.InnerText = groupDef.m_LoopCount.ToString();
                                    elmGroup.AppendChild(elmLoopCount_G);

                                    XmlElement elmLoopIntervalTime_G = xmlDoc.CreateElement("LoopIntervalTime");
                                    elmLoopIntervalTime_G.InnerText = groupDef.m_LoopIntervalTime.ToString();
                                    elmGroup.AppendChild(elmLoopIntervalTime_G);

                                    XmlElement elmGroupStartTime_G = xmlDoc.CreateElement("GroupStartTime");
                                    elmGroupStartTime_G.InnerText = MainGroupScript.GroupDelayTime[j].GroupDelayTime.ToString();
                                    elmGroup.AppendChild(elmGroupStartTime_G);

                                    XmlElement elmGroupEndTime_G = xmlDoc.CreateElement("GroupEndTime");
                                    float fMAX = 0;
                                    DrawGizmos lineContrl = null;
                                    LineControl[] aryLine = Groups[j].GetComponentsInChildren<LineControl>();
                                    for (int l = 0; l < aryLine.Length; l++)
                                    {
                                        lineContrl = aryLine[l].GetComponentInChildren<DrawGizmos>();

                                        for (int k2 = 0; k2 < MainGroupScript.GroupDelayTime.Count; k2++)
                                        {
                                            if (Groups[j].name == MainGroupScript.GroupDelayTime[k2].GroupName)
                                            {
                                                float fTotal = MainGroupScript.GroupDelayTime[k2].GroupDelayTime + lineContrl.VirtualPlay();
                                                if (fTotal > fMAX)
                                                {
                                                    fMAX = fTotal;
                                                }
                                                elmGroupEndTime_G.InnerText = fMAX.ToString();
                                            }
                                        }

                                    }
                                    elmGroup.AppendChild(elmGroupEndTime_G);
                                }

                                DestroyImmediate(SubGroup);
                                Resources.UnloadAsset(SubGroup.gameObject);
                            }

                            elmMainGroup.AppendChild(elmGroup);
                        }
                    }
                }
            }

            elmRoot.AppendChild(elmMainGroup);

            // Destroy Object
            DestroyImmediate(MainGroup);
            Resources.UnloadAsset(MainGroup.gameObject);
        }

        // 寫入檔案
        StreamWriter writer = File.CreateText(szPath);
        xmlDoc.Save(writer);
        writer.Close();
        Debug.LogWarning("[" + System.DateTime.Now + "] SaveSpecialGroup Finish !!");
    }

    private int SaveLineData(DrawGizmos LineScript, XmlElement elmRoot, XmlDocument xmlDoc, string filenfame, int nIDCount)
    {
        // Appends one Serial element for a path that has at least one fish and returns nIDCount +
        // 1; a null path or one with no fish writes nothing and returns nIDCount unchanged.
        // Example: nIDCount 4 writes Serial5 with ID "name,4" and returns 5.
        if (LineScript != null && LineScript.m_FishID.Length > 0)
        {
            XmlElement elmLine = xmlDoc.CreateElement("Serial" + (nIDCount + 1).ToString());

            XmlElement elmName = xmlDoc.CreateElement("ID");
            elmName.InnerText = filenfame + "," + nIDCount;
            XmlElement elmFishID = xmlDoc.CreateElement("Fish");
            // Fish IDs are joined as integers with commas and no trailing comma, such as "3,3,7".
            string strFishID = string.Empty;
            for (int i = 0; i < LineScript.m_FishID.Length; ++i)
            {
                if (i == 0)
                {
                    strFishID = ((int)LineScript.m_FishID[i]).ToString();
                }
                else
                {
                    strFishID += "," + ((int)LineScript.m_FishID[i]).ToString();
                }
            }
            elmFishID.InnerText = strFishID;
            XmlElement elmFishKind = xmlDoc.CreateElement("FishKind");
            elmFishKind.InnerText = ((int)LineScript.m_FishKind).ToString();

            elmLine.AppendChild(elmName);   
            elmLine.AppendChild(elmFishID);   
            elmLine.AppendChild(elmFishKind);   

            // FinishTime
            XmlElement elmFinishTime = xmlDoc.CreateElement("FinishTime");
            elmFinishTime.InnerText = LineScript.VirtualPlay().ToString();
            elmLine.AppendChild(elmFinishTime);			

            // DelayTime
            XmlElement elmDelayTime = xmlDoc.CreateElement("DelayTime");
            elmDelayTime.InnerText = LineScript.m_DelayTime.ToString();
            elmLine.AppendChild(elmDelayTime);			

            // BaseSpeed
            XmlElement elmBaseSpeed = xmlDoc.CreateElement("BaseSpeed");
            elmBaseSpeed.InnerText = LineScript.m_BaseSpeed.ToString();
            elmLine.AppendChild(elmBaseSpeed);			

            //m_fInterval
            XmlElement elmInterval = xmlDoc.CreateElement("Interval");
            elmInterval.InnerText = LineScript.m_fInterval.ToString();
            elmLine.AppendChild(elmInterval);			

            // m_SpeedKind
            XmlElement elmSpeedKind = xmlDoc.CreateElement("SpeedKind");
            elmSpeedKind.InnerText = ((int)LineScript.m_SpeedKind).ToString();
            elmLine.AppendChild(elmSpeedKind);			

            // m_baseLine
            XmlElement elmBaseLinePos = xmlDoc.CreateElement("BaseLinePos");
            Vector3 nodePosition;
            nodePosition = LineScript.GetBaseLinePosition();
            // Positions are written as "x,y,z" with the current culture's float format, unlike the
            // TotalTime values elsewhere.
            elmBaseLinePos.InnerText = nodePosition.x.ToString() + "," + nodePosition.y.ToString() + "," + nodePosition.z.ToString();
            elmLine.AppendChild(elmBaseLinePos);

            // LineData
            XmlElement elmNodeList = xmlDoc.CreateElement("NodeList");
            List<Vector3> baseNodeList;
            baseNodeList = LineScript.GetNodePositionList();
            for (int i = 0; i < baseNodeList.Count; ++i)
            {
                XmlElement elmNode = xmlDoc.CreateElement("Node");
                string strNode = baseNodeList[i].x.ToString() + "," + baseNodeList[i].y.ToString() + "," + baseNodeList[i].z.ToString();
                elmNode.InnerText = strNode;
                elmNodeList.AppendChild(elmNode);
            }
            elmLine.AppendChild(elmNodeList);

            // m_FishMoveSpeed
            XmlElement elmFishMoveSpeed = xmlDoc.CreateElement("SpeedCruve");
            // Each curve key is stored as inTangent,outTangent,tangentMode,time,value inside an
            // element named SpeedCruve.
            for (int MoveSpeedcount = 0; MoveSpeedcount < LineScript.m_FishMoveSpeed.length; MoveSpeedcount++)
            {
                XmlElement elmKey = xmlDoc.CreateElement("frameKey");
                string strtangent = LineScript.m_FishMoveSpeed[MoveSpeedcount].inTangent.ToString() + "," +
                                        LineScript.m_FishMoveSpeed[MoveSpeedcount].outTangent.ToString() + "," +
                                        LineScript.m_FishMoveSpeed[MoveSpeedcount].tangentMode.ToString() + "," +
                                        LineScript.m_FishMoveSpeed[MoveSpeedcount].time.ToString() + "," +
                                        LineScript.m_FishMoveSpeed[MoveSpeedcount].value.ToString();
                elmKey.InnerText = strtangent;

                elmFishMoveSpeed.AppendChild(elmKey);
            }
            elmLine.AppendChild(elmFishMoveSpeed);

            elmRoot.AppendChild(elmLine);

            nIDCount++;
        }
        return nIDCount;
    }

    void CreateGroupData(Dictionary<string, int> myDict)
    {
        // Writes ServerLineTable.xml with a GroupInfo root and one Group per group table entry:
        // its GroupID, then one Line per LineControl child through SaveGroupData.
        string szPath = Application.dataPath + "/" + GameNameforOK2 + "/Resources/StreamingAssets/ServerLineTable.xml";
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement elmRoot = xmlDoc.CreateElement("GroupInfo");
        xmlDoc.AppendChild(elmRoot);
        for (int i = 0; i < mGroupNameList.Count; ++i)
        {
            XmlElement elmPlayer_Object = xmlDoc.CreateElement("Group");

            XmlElement elmGroupID = xmlDoc.CreateElement("GroupID");
            elmGroupID.InnerText = mGroupNameList[i].nID.ToString();
            elmPlayer_Object.AppendChild(elmGroupID);

            try
            {
				GameObject Group = _loadResource<GameObject>("Prefab/" + mGroupNameList[i].NameTable, true);

                DrawGizmos LineNode;
				LineControl[] subLine = Group.GetComponentsInChildren<LineControl>();
				for(int j = 0; j < subLine.Length; j++)
				{
					LineNode = subLine[j].GetComponentInChildren<DrawGizmos>();

					try
					{

						// A failure for one line is logged and the remaining lines of the group
						// are still written.
						SaveGroupData(subLine[j].name, LineNode, xmlDoc, elmPlayer_Object, myDict);
					}
					catch (Exception e)
					{
						Debug.LogError("SaveGroupData Error: Group = " + Group.name + ", Line = " + subLine[j].name + ", " + e.ToString());
					}
				}
                // The Group element is appended only when the prefab loaded and its lines were
                // walked; a load failure drops the whole group.
                elmRoot.AppendChild(elmPlayer_Object);

                DestroyImmediate(Group);
				Resources.UnloadAsset(Group.gameObject);
                
            }
            catch (Exception e)
            {
                Debug.LogError("GroupName = " + mGroupNameList[i].NameTable + ", e: " + e.ToString());
            }
        }
        // 寫入檔案
        StreamWriter writer = File.CreateText(szPath);
        xmlDoc.Save(writer);
        writer.Close();
        Debug.LogWarning("[" + System.DateTime.Now + "] CreateGroupData Finish !!");
    }

    void SaveGroupData(string Line, DrawGizmos LineNode, XmlDocument xmlDoc, XmlElement Player_Object, Dictionary<string, int> myDict)
    {
        XmlElement elmLine = xmlDoc.CreateElement("Line");   

        // LineID
        XmlElement elmLineID = xmlDoc.CreateElement("LineID");
		int iTemp = myDict[Line];
		elmLineID.InnerText = iTemp.ToString();
        
        Player_Object.AppendChild(elmLine);
        elmLine.AppendChild(elmLineID);
        
        // FishNum
        XmlElement elmFishNum = xmlDoc.CreateElement("FishNum");
        elmFishNum.InnerText = LineNode.m_FishID.Length.ToString();
        elmLine.AppendChild(elmFishNum);
        

        for (int i = 0; i < LineNode.m_FishID.Length; ++i)
        {
            XmlElement elmFishID = xmlDoc.CreateElement("Fish");
            string strFishID = string.Empty;
            strFishID = ((int)LineNode.m_FishID[i]).ToString();
            elmFishID.InnerText = strFishID;
            elmLine.AppendChild(elmFishID);
        }

        XmlElement elmFishKind = xmlDoc.CreateElement("FishKind");
        elmFishKind.InnerText = ((int)LineNode.m_FishKind).ToString();
        elmLine.AppendChild(elmFishKind);

        XmlElement elmFishKindIndex = xmlDoc.CreateElement("FishKindIndex");
        // An index at or past the fish count is written as "0". Example: 3 fish with index 5 gives
        // "0", and index 2 gives "2".
        elmFishKindIndex.InnerText = LineNode.m_FishKindIndex >= LineNode.m_FishID.Length ? "0" : LineNode.m_FishKindIndex.ToString();
        elmLine.AppendChild(elmFishKindIndex);
    }

    // 建立所有Line的魚ID資料紀錄檔
    void CreateLineData()
    {
        // Assigns consecutive line IDs from 0 and writes them to LineTable.xml, recording each
        // written name's ID in myDict. Base prefabs come first, in the order GetFiles lists them.
        // Then come EditorOnly children of each group whose names were not seen before. The same
        // map then feeds the three server tables.
        Dictionary<string, int> myDict = new Dictionary<string, int>();

        // 找出路徑下的所有檔案
		string path = "Assets/"+ GameNameforOK2 + "/Resources/Prefab/Base/";
        // A relative path, resolved against the process's current directory, while the output path
        // uses Application.dataPath.
        DirectoryInfo dir = new DirectoryInfo(path);
        FileInfo[] info = dir.GetFiles("*.prefab");
        List<string> nameList = new List<string>();
        foreach (FileInfo file in info)
        {
            if (file.Name.IndexOf(".prefab") != -1)
            {
                // The name is the file name up to ".prefab", kept once even if listed twice.
                string GetName = file.Name.Substring(0, file.Name.IndexOf(".prefab"));
                if (!nameList.Contains(GetName))
                {
                    nameList.Add(GetName);
                }
            }
        }

        // 建立檔案
        string szPath = Application.dataPath + "/"+ GameNameforOK2 + "/Resources/StreamingAssets/LineTable.xml";
        XmlDocument xmlDoc = new XmlDocument();
        XmlElement elmRoot = xmlDoc.CreateElement("Group");   
        xmlDoc.AppendChild(elmRoot);

        int nIDCount = 0;
        // 輸出
        for (int i = 0; i < nameList.Count; ++i)
        {
            try
            {
				// Loaded without instantiating, so Node0 is read from the asset itself.
				GameObject mloadres = _loadResource<GameObject>("Prefab/Base/" + nameList[i]);
                // 得到該Prefab裡的其他資料
                Transform child = mloadres.transform.FindChild("Node0");
                if (child == null)
                {
                    Debug.LogError("CreateLineData::FindChild(Node0) Null!! Line name = " + mloadres.name);
                    continue;
                }
                DrawGizmos LineNode = child.GetComponent<DrawGizmos>();

                int nTempID = nIDCount;
                // An ID is recorded only when SaveLineData wrote an entry; skipped lines do not
                // consume an ID.
                nIDCount = SaveLineData(LineNode, elmRoot, xmlDoc, nameList[i], nTempID);
                if (nIDCount != nTempID)
                {
                    myDict[nameList[i]] = nTempID;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString() + nameList[i]);
            }
        }

        for (int Over = 0; Over < mGroupNameList.Count; ++Over)
        {
            try
            {
				GameObject Groups = _loadResource<GameObject>("Prefab/" + mGroupNameList[Over].NameTable);
                // 找出所有Group下的FSubGroup子物件
                List<GameObject> FishGroupListt = new List<GameObject>();
                try
                {
                    // 找出群組下的所有魚類群
                    foreach (Transform child in Groups.transform)
                    {
                        if (child.CompareTag("EditorOnly") == true)
                        {
                            bool bSame = false;
                            // A child whose name matches a base prefab or an earlier group's child
                            // is skipped, so a shared name keeps its first ID. nameList grows here
                            // so later groups see these names too.
                            for (int i = 0; i < nameList.Count; ++i)
                            {
                                if (child.gameObject.name == nameList[i])
                                {
                                    bSame = true;
                                }
                            }
                            if (!bSame)
                            {
                                nameList.Add(child.gameObject.name);
                                FishGroupListt.Add(child.gameObject);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString() + ", GroupName = " + mGroupNameList[Over].NameTable);
                }

                for (int i = 0; i < FishGroupListt.Count; ++i)
                {
                    DrawGizmos LineNode = FishGroupListt[i].transform.FindChild("Node0").GetComponent<DrawGizmos>();

                    int nTempID = nIDCount;
                    nIDCount = SaveLineData(LineNode, elmRoot, xmlDoc, FishGroupListt[i].name, nTempID);
                    if (nIDCount != nTempID)
                    {
                        myDict[FishGroupListt[i].name] = nTempID;
                    }
                }

            }
            catch (Exception e) { Debug.LogError(e.ToString() + mGroupNameList[Over].NameTable); }
        }

        // 寫入檔案
        StreamWriter writer = File.CreateText(szPath);
        xmlDoc.Save(writer);
        writer.Close();

        // All three tables use the same myDict, so their Line IDs match the entries in LineTable.
        SaveServerGroup(myDict);
        SaveSpecialGroup(myDict);
        CreateGroupData(myDict);

    }

	// Load
	public void LoadMainGroup()
	{
		// Reads MainGroupTable. Each child of the MainGroup element is read as "name,id" from its
		// first child and TotalTime from its second. The list replaces mMainGroupNameList, and
		// then LoadGroup(null) loads the group table.
		TextAsset pTestAsset = _loadResource<TextAsset>("StreamingAssets/MainGroupTable");
		Debug.Log("load file OK!");  
		try  
		{  
			Debug.LogWarning("reader create ok");
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			Debug.LogWarning("xmlDoc new OK");
				// A missing asset or malformed XML throws here and is logged; in that case the
				// earlier list is kept, because the clear comes after this line.
				xmlDoc.LoadXml(pTestAsset.text);
				Debug.Log("xmlDoc = " + xmlDoc.ToString());
				XmlNodeList nodeList = xmlDoc.GetElementsByTagName("MainGroup");
				Debug.Log("Data.count = " + nodeList.Count);
				mMainGroupNameList.Clear();
				for (int i = 0; i < nodeList.Count; i++)
				{
					XmlNode node = nodeList.Item(i);
					XmlNodeList nodeList2 = node.ChildNodes;
					for (int j = 0; j < nodeList2.Count; ++j )
					{
						XmlNode node2 = nodeList2.Item(j);
						XmlNodeList nodeList3 = node2.ChildNodes;

						XmlNode node3 = nodeList3.Item(0);
						// Split on commas: the name is the text before the first comma and the ID
						// follows it, so a name containing a comma would not parse.
						string[] strTemp = node3.InnerText.Split(',');

						sGroupID sGroupIDTemp = new sGroupID();
						sGroupIDTemp.NameTable = strTemp[0];

						sGroupIDTemp.nID = int.Parse(strTemp[1]);

						XmlNode node4 = nodeList3.Item(1);
						// Parsed with the invariant culture, matching the ToString used when the
						// file was written.
						sGroupIDTemp.TotalTime = float.Parse(node4.InnerText, System.Globalization.CultureInfo.InvariantCulture);

						mMainGroupNameList.Add(sGroupIDTemp);
					}
				}
                xmlDoc = null;
		} catch (Exception ex)   
        {  
			Debug.LogWarning("xml load error: " + ex.ToString());  
		}
			
		LoadGroup(null);

		// In edit mode, main group 1 is scheduled right after both tables are loaded.
		if (m_IsEdit)
		{
			SetMainGroup(1);
		}
    }

	public void LoadGroup(GameObject MainGroup)
	{

        // Reads GroupTable into mGroupNameList from each entry's Data ("name,id"). With a non-null
        // MainGroup, it also schedules that main group's children matched to delay entries by
        // name.
        TextAsset pTestAsset = _loadResource<TextAsset>("StreamingAssets/GroupTable");
		Debug.Log("load file OK!");  
		try  
		{  
			Debug.LogWarning("reader create ok");
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			Debug.LogWarning("xmlDoc new OK");
			xmlDoc.LoadXml(pTestAsset.text);
			Debug.Log("xmlDoc = " + xmlDoc.ToString());
			XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Group");
			Debug.Log("Data.count = " + nodeList.Count);
			mGroupNameList.Clear();
            for (int i = 0; i < nodeList.Count; i++)
            {
                XmlNode node = nodeList.Item(i);
                XmlNodeList nodeList2 = node.ChildNodes;
                for (int j = 0; j < nodeList2.Count; ++j)
                {
                    XmlNode node2 = nodeList2.Item(j);
                    XmlNodeList nodeList3 = node2.ChildNodes;

                    XmlNode node3 = nodeList3.Item(0);
                    string[] strTemp = node3.InnerText.Split(',');

                    sGroupID sGroupIDTemp = new sGroupID();
                    sGroupIDTemp.NameTable = strTemp[0];
                    sGroupIDTemp.nID = int.Parse(strTemp[1]);

                    mGroupNameList.Add(sGroupIDTemp);
				}
            }

            xmlDoc = null;
		} catch (Exception ex)   
        {  
			Debug.LogWarning("xml load error: " + ex.ToString());  
		}

		if (MainGroup != null)
		{
			MainGroupDefine script = MainGroup.GetComponent<MainGroupDefine>();
			GroupDefine[] Groups = MainGroup.GetComponentsInChildren<GroupDefine>();
			for (int i = 0; i < Groups.Length; i++)
			{
				for (int j = 0; j < script.GroupDelayTime.Count; ++j)
				{
					if (Groups[i].name == script.GroupDelayTime[j].GroupName)
					{
						//set loop
						if(Groups[i].m_Loop == true && Groups[i].m_LoopCount > 0 && Groups[i].m_LoopIntervalTime > 0 )
						{
							// Looped children are cloned and repeated up to m_fTotalTime, so
							// SetMainGroup must have set that value first.
							_setScript(Groups[i], _getGroupID(Groups[i].name), Groups[i].m_LoopCount , Groups[i].m_LoopIntervalTime, script.GroupDelayTime[j].GroupDelayTime, m_fTotalTime);
						}
						else
						{
							// Plays by the child's index i within the main group, so i must
							// already be an OrderID of registered paths.
							SetPlay(i, script.GroupDelayTime[j].GroupDelayTime);
						}

					}
				}
			}
		}
		// Set even when the table failed to parse.
		m_bStart = true;
    }

	/// <summary>
	/// Re-reads LineTable on every call and returns the number after the comma of the first entry
	/// whose ID text starts with LineName. Returns 0 when the name is absent or the table fails to
	/// parse.
	/// </summary>
	public int LoadLineID(string LineName)
	{
		TextAsset pTestAsset = _loadResource<TextAsset>("StreamingAssets/LineTable");
		try  
		{  
			XmlDocument xmlDoc = new XmlDocument();  
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(pTestAsset.text);
			XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Group");
			for (int i = 0; i < nodeList.Count; i++)
			{
				XmlNode node = nodeList.Item(i);
				XmlNodeList nodeList2 = node.ChildNodes;
				for (int j = 0; j < nodeList2.Count; ++j )
				{
				    XmlNode node2 = nodeList2.Item(j);
					XmlNodeList nodeList3 = node2.ChildNodes;

					XmlNode node3 = nodeList3.Item(0);
					string[] strTemp = node3.InnerText.Split(',');
					if (LineName == strTemp[0])
					{
						return int.Parse(strTemp[1]);
					}
				}
			}
        }

		catch (Exception ex)   
        {  
			DebugConsole.LogWarning("xml load error: " + ex.ToString());  
		}

		return 0;
	}

    /// <summary>
    /// Requires SetMainGroup to have loaded a main group; reads its FishCount.
    /// </summary>
    public int GetFishCount()
    {
        return m_MainGroupDef.FishCount;
    }

    /// <summary>
    /// Finds the table index of GroupID, then loads that entry's prefab without instantiating it
    /// and returns its m_GroupFishCount. Index 0 means both a match at the first entry and no
    /// match, and both log the error. Example: an ID at index 3 loads entry 3, and an unknown ID
    /// loads entry 0.
    /// </summary>
    public int GetGroupFishCount(int GroupID)
    {
        int strName = 0;
        for (int i = 0, iCount = mGroupNameList.Count; i < iCount; ++i)
        {
            if (mGroupNameList[i].nID == GroupID)
            {
                strName = i;
                break;
            }
        }
        if (strName == 0)
        {
            Debug.LogError("get GroupName err!");
        }

        GameObject Group = _loadResource<GameObject>("Prefab/" + mGroupNameList[strName].NameTable);
        GroupDefine script = Group.GetComponent<GroupDefine>();
        return script.m_GroupFishCount;
    }

    /// <summary>
    /// Delay of the first path with this group order and line ID, or 0 if none matches.
    /// </summary>
    public float GetAppearTime(int GroupOder, int LineID)
    {
        float appearTime = 0;
        for (int i = 0; i < LineListScript.Count; ++i)
        {
            if (LineListScript[i].GroupOrder == GroupOder && LineListScript[i].m_LineID == LineID)
            {
                appearTime = LineListScript[i].GetLineTotalDelay();
                break;
            }
        }

        return appearTime;
    }

    /// <summary>
    /// Falls back to this component's own local position when no path matches.
    /// </summary>
    public Vector3 GetLinePosition(int GroupOder, int LineID)
    {
        for (int i = 0; i < LineListScript.Count; ++i)
        {
            if (LineListScript[i].GroupOrder == GroupOder && LineListScript[i].m_LineID == LineID)
            {
                return LineListScript[i].GetBaseLinePosition();
            }
        }

        return gameObject.transform.localPosition;
    }

    /// <summary>
    /// Computes a main group's end time as the largest (child's delay + path's VirtualPlay) over
    /// every path of every child group, on a fresh instance that is destroyed afterwards. Delays
    /// are taken by child index, unlike SaveServerGroup's name match. Example: delays 0 and 20 with
    /// paths finishing at 50 and 40 give 60. Returns 0 on failure.
    /// </summary>
    public float GetMainGroupToatalTime(int MainGroupID)
    {
        string strName = string.Empty;
        for (int i = 0, iCount = mMainGroupNameList.Count; i < iCount; ++i)
        {
            if (mMainGroupNameList[i].nID == MainGroupID)
            {
                strName = mMainGroupNameList[i].NameTable;
                break;
            }
        }
        if (strName == string.Empty)
        {
            Debug.LogError("get GroupName err!");
        }


        float fTempValue = 0;
		try
		{
			GameObject Group = _loadResource<GameObject>("Prefab/" + strName, true);
			MainGroupDefine scriptMain = Group.GetComponent<MainGroupDefine>();
			if( Group != null)
			{
				GroupDefine[] Groups = Group.GetComponentsInChildren<GroupDefine>();
				for (int i = 0; i < Groups.Length; i++)
				{
					LineControl[] aryLine = Groups[i].GetComponentsInChildren<LineControl>();
					for(int j = 0; j < aryLine.Length; j++)
					{
						DrawGizmos lineContrl = aryLine[j].GetComponentInChildren<DrawGizmos>();
						// The delay entry at the child's index is used; more children than delay
						// entries throws, which is caught below.
						MainGroupDefine.DelayTimeInfo data = scriptMain.GroupDelayTime[i];
						float fTotal = data.GroupDelayTime + lineContrl.VirtualPlay();
						if (fTotal > fTempValue)                                        
						{
							fTempValue = fTotal;
						}
					}
				}

				DestroyImmediate(Group);
				Resources.UnloadAsset(Group.gameObject);

				return fTempValue;
			}
			else
			{
				DestroyImmediate(Group);
				Resources.UnloadAsset(Group.gameObject);
			}
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString() + "GroupName:"+strName);
		}
		return 0;
    }

    /// <summary>
    /// Not the registering GetLineData(int). This overload scans every path's fish at fTime for the
    /// given serial and returns only Position and NextPosition. Other fields stay 0, and every
    /// field is 0 if no fish matches.
    /// </summary>
    public ControlManager.sFishStatus GetLineData(int SerialID,float fTime)
    {
        List<DrawGizmos.sFishData> Data;
        ControlManager.sFishStatus LineDataStruct = new ControlManager.sFishStatus();
        for (int i = 0; i < LineListScript.Count; ++i)
		{
            Data = LineListScript[i].GetFishData(fTime);
            for (int j = 0; j < Data.Count; j++)
			{
                if (Data[j].SerialID == SerialID)
                {
                    LineDataStruct.Position = Data[j].Position;
                    LineDataStruct.NextPosition = Data[j].NextPosition;
                    Data = null;
					return LineDataStruct;
                }
            }
            Data = null;

        }
        return LineDataStruct;
    }

    /// <summary>
    /// Requires SetMainGroup to have loaded a main group; reads its FishKind list.
    /// </summary>
    public List<int> GetMainGroupFishKind()
    {
        return m_MainGroupDef.FishKind;
    }

	/// <summary>
	/// Loads a resource from Resources in local mode, otherwise from the asset bundle loader, and
	/// passes it to PathPrefab.Fill. Fill gets a loader that reads text tables through this same
	/// method without instantiating. beInstantiate clones the result in local mode, and in bundle
	/// mode only when the game is not using asset bundles.
	/// </summary>
	T _loadResource<T>(string path,bool beInstantiate = false) where T : class 
	{
		T tarObj;
		if(iG_cmdSender.Instance.isLocalMode)
		{
			tarObj = UnityEngine.Resources.Load(path) as T;
			// The path prefabs don't ship: a blank one is filled from the tables.
			PathPrefab.Fill(tarObj as GameObject, p => _loadResource<TextAsset>(p));
			if(beInstantiate)
			{
				tarObj = UnityEngine.Object.Instantiate(tarObj as UnityEngine.Object) as T;
			}
			return tarObj;
		}
		
		// With asset bundles in use, beInstantiate has no effect and the loaded object itself is
		// returned.
		tarObj = iG_ResABLoad.Instance.ResourcesLoad<T>(GameNameforOK2, path);
		PathPrefab.Fill(tarObj as GameObject, p => _loadResource<TextAsset>(p));
		if(!GameConfig_IG.instance.IsUseAssetbundle())
		{
			if(beInstantiate)
			{
				tarObj = UnityEngine.Object.Instantiate(tarObj as UnityEngine.Object) as T;
			}
		}
		return tarObj;
		}
}
