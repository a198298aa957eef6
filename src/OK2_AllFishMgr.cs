/*
 * Keeps the on-screen fish in step with a shared path clock and applies blast results to them.
 * fishSwim advances a local clock in seconds, reads every fish status from ControlManager or from
 * OK2_FishPathWorker, and rotates coordinates 180 degrees for player IDs 2 and up. It then
 * creates, moves or fades the handles of fish inside a padded screen box and tracks the dragon's
 * segment serials. Fish whose handle was not stamped in a pass are retired, and a snapshot is kept
 * in m_dicDelFishInfo. That lets a blast result arriving later rebuild them. RecvBlastAck (own
 * fort) and updBlastInfo (queued results of other players) both run through _onBlast, which
 * credits wins, runs the per-property and per-state branches, and kills each listed fish.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OK2_AllFishMgr : MonoBehaviour
{
    public UIFont m_Font;
    
    /// <summary>
    /// Padding, in screen units, around the visible box for a fish ID whose size is not cached yet
    /// in m_arrFishWH.
    /// </summary>
    private readonly int DEF_IN_OUT_FISH_SIZE = 50;
    /// <summary>
    /// Seconds fishFadeOut waits before invoking m_cbFadeOutOK.
    /// </summary>
    private readonly float DEF_DELAY_TO_CHANGE_STAGE = 5.0f;
    /// <summary>
    /// When a dragon dies, only segments at list indices 0, 3, 6 and so on get a coin effect.
    /// </summary>
    private readonly int DEF_DRAGON_DIE_EFFT_INTERVAL = 3;

    OK2_GlobalResource GlobalResource;
	ControlManager PathMgr;
	/// <summary>
	/// The ScriptTime setter only resyncs the clock when the incoming time is ahead by more than
	/// this many seconds (Q) or behind by more than m_fUpdTimeOffsetS seconds (S).
	/// </summary>
	public float m_fUpdTimeOffsetQ = 3.0f;
	public float m_fUpdTimeOffsetS = 6.0f;
    
    /// <summary>
    /// Despite its name, this is the accumulated script clock in seconds. It is also the stamp that
    /// marks which fish handles were refreshed in the current pass.
    /// </summary>
    float m_fDeltaTime;
    bool m_bUpdSwim;
    /// <summary>
    /// DateTime ticks at the last accepted fishSwim step; 0 means the clock has not started.
    /// </summary>
    long m_lBefUpdTime;

    /// <summary>
    /// Cached display size per fish ID, one slot per pool prefab, filled lazily from the first
    /// handle created for that ID. Any fish ID used as an index must be below the prefab count.
    /// </summary>
    public int[] m_arrFishWH;
    /// <summary>
    /// Statuses of the fish that fell inside the padded screen box in the latest fishSwim pass;
    /// rebuilt every pass.
    /// </summary>
    List<ControlManager.sFishStatus> m_vecLifeInfo;
    /// <summary>
    /// Handles retired by _chkDelFish, collected so they can be removed from m_vecInSceneFish after
    /// its loop instead of during it.
    /// </summary>
    List<OK2_fishHnd> m_vecOutFish;
    /// <summary>
    /// Last known state of retired fish, keyed by serial ID. _onBlast reads it to rebuild a fish
    /// that died after leaving the scene.
    /// </summary>
    public Dictionary<int, DelFishInfo> m_dicDelFishInfo;
    /// <summary>
    /// Path time at which the current dragon's line appears; computed once when the first dragon
    /// segment is seen.
    /// </summary>
    float m_fDragonAppear;
	[HideInInspector]
	public List<int> m_vecDragonSID;
	/// <summary>
	/// Every handle this class has created or rebuilt and not yet retired; _chkDelFish scans it.
	/// </summary>
	public List<OK2_fishHnd> m_vecInSceneFish;
	/// <summary>
	/// Positions that receive a coin effect when the dragon dies, filled by _setDragonDie.
	/// </summary>
	List<Vector3> m_vecDrgnEfftPos;
	/// <summary>
	/// Position of the dragon segment that was actually hit; the win head is placed there.
	/// </summary>
	Vector3 m_v3DrgnDiePos;
	/// <summary>
	/// Coin effect transforms alive for the dragon death; all are returned to the pool together.
	/// </summary>
	List<Transform> m_vecDrgnEfftTf;
    /// <summary>
    /// Score placement value passed to setScoreInfo for fish index IDs 19 to 22 and for the dragon
    /// win head; other fish pass -1.
    /// </summary>
    public float m_fKingGetPos = 125.0f;
	
	[HideInInspector]
	public bool m_bFadeOutIng;
	[HideInInspector]
	public bool m_bUpdateFish;
	
	/// <summary>
	/// Invoked after a fade-out, either by the delayed coroutine or at once by fishOutRightNow.
	/// </summary>
	public cbFunc m_cbFadeOutOK;
	public delegate void cbFunc();
	public delegate void cbFuncHead( OK2_winHeadHnd winHead );

    //--------------------------------- delegate functions ---------------------------
    void Awake()
    {
        // Lists are allocated here and not in Start, so other objects can use them from their own
        // Start.
        this.m_arrFishWH = new int[OK2_PoolMgr.Instance.m_vecFishPrefab.Count];
        this.m_vecLifeInfo = new List<ControlManager.sFishStatus>();
        this.m_vecOutFish = new List<OK2_fishHnd>();
        this.m_dicDelFishInfo = new Dictionary<int, DelFishInfo>();
		this.m_vecDragonSID = new List<int>();
		this.m_vecDrgnEfftPos = new List<Vector3>();
		this.m_vecDrgnEfftTf = new List<Transform>();
		this.m_vecInSceneFish = new List<OK2_fishHnd>();
    }

    void Start()
    {
        this.GlobalResource = OK2_GlobalResource.Instance;
        this.PathMgr = GlobalResource.PathMgr;

        // fishSwim and the blast handlers are public methods driven by other objects, so disabling
        // only stops Unity's per-frame callbacks on this component.
        this.enabled = false;
    }
	//---------------------------------    generally    ---------------------------

    public void init()
    {
    }

    public void clear()
    {
		// Runs a final retire pass first, so every handle not stamped with the current clock is
		// cleared before the snapshot cache is wiped.
		this._chkDelFish();
        this.m_dicDelFishInfo.Clear();
        // Pending special-blast bullet IDs and each fort's wind-blast fish table are tied to fish
        // serials that are about to be reset, so they are emptied too.
        this.GlobalResource.FortMgr.myFort.m_vecWaitSpBlastBulletID.Clear();
        for (int i = 0, cnt = GlobalResource.FortMgr.m_vecFort.Count; i < cnt; ++i)
        {
            GlobalResource.FortMgr.m_vecFort[i].m_dicWindBlastFish.Clear();
        }

        // Both the worker's queued data and the path manager's state are cleared, so the next
        // fishSwim starts from fresh path data whichever source it uses.
        OK2_FishPathWorker.Instance.ClearDataQueue();
        GlobalResource.PathMgr.Clear();
        GC.Collect();

        this.m_bFadeOutIng = false;
        // This goes through the ScriptTime setter, so the clock only drops to 0 if it was more
        // than m_fUpdTimeOffsetS seconds ahead. For example, a clock at 4.0 gives an offset of -4
        // and is left unchanged, while a clock at 40.0 gives -40 and is reset.
        this.ScriptTime = 0f;

		Debug.LogWarning("=================== AllFishMgr: clear ====================");
		DebugConsole.LogWarning("=================== AllFishMgr: clear ====================");
	}
	
	
	public void OnDestroy()
    {
        this.m_Font = null;
        this.GlobalResource = null;
        this.PathMgr = null;
        this.m_arrFishWH = null;
        this.m_vecLifeInfo = null;
        this.m_vecOutFish = null;
        this.m_dicDelFishInfo = null;
        this.m_vecDragonSID = null;
        this.m_vecInSceneFish = null;
        this.m_vecDrgnEfftPos = null;
        this.m_vecDrgnEfftTf = null;
        this.m_cbFadeOutOK = null;
    }

    /// <summary>
    /// Reads the clock in seconds but is written in milliseconds. Small drifts are ignored so fish
    /// don't jump. For example, with the clock at 100.0, a value of 104500 gives an offset of 4.5
    /// &gt; 3 and the clock jumps to 104.5. A value of 102000 (offset 2) is ignored, and 93000
    /// (offset -7 &lt; -6) pulls the clock back to 93.0.
    /// </summary>
    public float ScriptTime
    {
        get
        {
            return this.m_fDeltaTime;
        }

        set
        {
            float svrTime = value * 0.001f;
            float offSet = svrTime - this.m_fDeltaTime;
            if (offSet > this.m_fUpdTimeOffsetQ || offSet < -this.m_fUpdTimeOffsetS)
            {
				this.trace(":::::::::::::同步server時間::::::::::::: offset = " + offSet, true, false, DebugConsole.MessageType.WARNING);
                this.m_fDeltaTime = svrTime;
            }
        }
    }

    public void fishSwim()
    {
        // DateTime ticks are 100-nanosecond units, so the next multiply by 0.0000001 converts them
        // to seconds.
        long curTime = System.DateTime.Now.Ticks;
        // The first call only starts the clock.
        if (this.m_lBefUpdTime == 0) { this.m_lBefUpdTime = curTime; }
        float deltaTime = (float)((curTime - this.m_lBefUpdTime) * 0.0000001);
        // Steps shorter than 0.03 s are skipped. m_lBefUpdTime is not advanced on a skip, so the
        // elapsed time carries into the next accepted step and is not lost.
        if (deltaTime < 0.03f)
        {
            return;
        }
        this.m_fDeltaTime += deltaTime;
        this.m_lBefUpdTime = curTime;

        // Debug readout of the clock and step length, shown only in non-release builds.
        if (!lannelio.VersionEx.IS_RELEASE_VERSION)
        {
            this.GlobalResource.m_txtTime.text = "TIME: " + GlobalResource.AllFishMgr.ScriptTime.ToString("F5") + ", FishSwim deltaTime = " + deltaTime.ToString("F2");
        }

        // Path data comes straight from ControlManager when the worker is disabled. Otherwise the
        // worker is pointed at the same path manager, given the clock, and its result array
        // replaces m_arrFishInfo.
        if (!OK2_FishPathWorker.Instance.IsEnable)
        {      
            this.PathMgr.GetFish(ref OK2_GameData.Instance.m_arrFishInfo, this.m_fDeltaTime);
        }
        else
        {
			OK2_FishPathWorker.Instance.Init(GlobalResource.PathMgr);
            OK2_FishPathWorker.Instance.UpdateTime(this.m_fDeltaTime);
            OK2_GameData.Instance.m_arrFishInfo = OK2_FishPathWorker.Instance.GetData(); 
        }
        
		OK2_fishHnd[] arrFishHnd = OK2_GameData.Instance.m_arrFishHnd;
		ControlManager.sFishStatus[] arrFishStatus = OK2_GameData.Instance.m_arrFishInfo;
        this.m_vecLifeInfo.Clear();
		this.m_vecOutFish.Clear();
		bool bHasDragonInScene = false;
        for (int i = 0, cnt = arrFishStatus.Length; i < cnt; ++i)
        {
            int serialID = arrFishStatus[i].SerialID;
            // A SerialID of -1 terminates the valid part of the status array; later entries are
            // ignored.
            if (serialID == -1) { break; }

            int id = arrFishStatus[i].ID;
            Vector3 pos = arrFishStatus[i].Position;
            Vector3 nextPos = arrFishStatus[i].NextPosition;

            // For player IDs 2 and up, both points are negated, i.e. rotated 180 degrees about the
            // screen centre. Every other place that reads path positions applies the same
            // rotation.
            if (OK2_GameData.Instance.m_cPlayerID >= 2)
            {
                pos.x = -pos.x;
                pos.y = -pos.y;
                nextPos.x = -nextPos.x;
                nextPos.y = -nextPos.y;
            }

            // The handle array grows on demand so any serial ID can index it. The local copy is
            // refreshed because Array.Resize replaces the array.
            if (arrFishHnd.Length <= serialID)
            {
                Array.Resize(ref OK2_GameData.Instance.m_arrFishHnd, serialID + 1);
                arrFishHnd = OK2_GameData.Instance.m_arrFishHnd;
            }
            // The visibility padding is 0.6 of the cached size, or 50 if the size is unknown, and
            // ID 22 always uses 500. For example, a size of 200 gives a padding of 120, so the
            // fish counts as visible while x is in [-688, 688) and y is in [-440, 440).
            int tagWH = this.m_arrFishWH[id];
            if (id == 22) { tagWH = 500; }
            int wh = tagWH == 0 ? DEF_IN_OUT_FISH_SIZE : (int)Math.Round(tagWH * 0.6f);
            // The base box spans x in [-568, 568) and y in [-320, 320), widened on every side by
            // the padding.
            if (pos.x >= -568 - wh && pos.x < 568 + wh &&
                pos.y >= -320 - wh && pos.y < 320 + wh )
            {
                // A handle is created only when the fish has none yet, a non-zero position that
                // differs from its next position, no fade-out is running, and at least one main
                // script exists.
                if (arrFishHnd[serialID] == null && pos != Vector3.zero && pos != nextPos && !this.m_bFadeOutIng && OK2_GameData.Instance.m_vecMainScript.Count > 0)
                {
                    // ID 19 is built through the king background controller only while the first
                    // main script's state is 1. Every other case goes through the pool, and the
                    // next lines read arrFishHnd[serialID], so the pool call is what fills that
                    // slot.
                    if (id == 19 && OK2_GameData.Instance.m_vecMainScript[0].m_cNowScriptState == 1)
                    {
                        OK2_bgTacoCtrl tagTaco = GlobalResource.BgCtrlMgr.getKingBgCtrl(1) as OK2_bgTacoCtrl;
                        OK2_fishTacoKingHnd tagFish = tagTaco.CreateTaco(arrFishStatus[i].FishKindIndex);
                        tagFish.init(OK2_GameData.Instance.m_vecMainScript[0].m_iMainScriptID, id, false);
                        arrFishHnd[serialID] = tagFish;
                    }
                    else
                    {
                        OK2_PoolMgr.Instance.CreateFish(id, serialID, pos, nextPos, arrFishStatus[i].FishKind, false);
                    }
                    arrFishHnd[serialID].m_fishInfo = arrFishStatus[i];
                    // Stamping with the current clock marks the handle as refreshed. _chkDelFish
                    // retires every handle whose stamp differs.
                    arrFishHnd[serialID].m_fBefUpdTime = this.m_fDeltaTime;
					this.m_vecInSceneFish.Add(arrFishHnd[serialID]);
                    
                    // The first created handle of an ID supplies that ID's size for later
                    // visibility checks.
                    if (this.m_arrFishWH[id] == 0)
                    {
                        this.m_arrFishWH[id] = arrFishHnd[serialID].size;
                    }
                }
                else if (arrFishHnd[serialID] != null)
                {
                    OK2_fishHnd tagFish = arrFishHnd[serialID];
                    tagFish.m_fishInfo = arrFishStatus[i];
                    tagFish.m_fBefUpdTime = this.m_fDeltaTime;

                    // ID 19 handles get fresh status and stamp but are never repositioned here.
                    if (id != 19)
                    {
                        // Dead handles are still moved during a fade-out so they keep swimming
                        // off-screen.
                        if (tagFish.isLife || this.m_bFadeOutIng)
                        {
                            tagFish.setPosition(pos, nextPos);
                        }
                    }

                    // Runs every pass during a fade-out for each handle still alive.
                    if (this.m_bFadeOutIng && tagFish.isLife)
                    {
                        tagFish.fadeOut();
                    }
                }

				if (arrFishHnd[serialID] != null && id == 23)
				{
					bHasDragonInScene = true;
					// Only the first segment seen sets up the shared dragon object. It uses the
					// path's appear time and line start, and the segment's heading at that time
					// gives the rotation.
					if (this.m_vecDragonSID.Count == 0)
					{
						int groupOder = arrFishStatus[i].GroupOder;
						int lineId = arrFishStatus[i].LineID;
						this.m_fDragonAppear = this.PathMgr.GetAppearTime(groupOder, lineId);
						Vector3 dragonAp = this.PathMgr.GetLinePosition(groupOder, lineId);
						ControlManager.sFishStatus dragonStd = this.PathMgr.GetLineData(serialID, this.m_fDragonAppear);
						Vector3 drgPos = dragonStd.Position;
						Vector3 drgNextPos = dragonStd.NextPosition;
						
						// The same 180-degree rotation as the fish positions above, so the dragon
						// lines up with its segments.
						if (OK2_GameData.Instance.m_cPlayerID >= 2)
						{
							dragonAp.x = -dragonAp.x;
							dragonAp.y = -dragonAp.y;
							drgPos.x = -drgPos.x;
							drgPos.y = -drgPos.y;
							drgNextPos.x = -drgNextPos.x;
							drgNextPos.y = -drgNextPos.y;
						}
						
						GlobalResource.DragonHnd.setRotation(drgPos, drgNextPos);
						GlobalResource.DragonHnd.setPosition(dragonAp);
						GlobalResource.DragonHnd.revertHitNow();
					}
					
					// Each serial is stored once. _setDragonDie later walks this list to kill
					// every segment.
					if (!this.m_vecDragonSID.Contains(serialID)) { this.m_vecDragonSID.Add(serialID); }
				}
				
				// Only fish inside the padded box are recorded; off-screen fish are left out.
				this.m_vecLifeInfo.Add(arrFishStatus[i]);
            }
        }

        if (bHasDragonInScene)
        {
            // Runs only when at least one handled dragon segment lay inside the box in this pass.
            GlobalResource.DragonHnd.setShowByTime(this.m_fDragonAppear, this.m_fDeltaTime);
        }

        // The dragon state is forgotten once no segment is in the box and no death animation is
        // playing. A dying dragon keeps its segment list until the animation ends.
        if (!bHasDragonInScene && this.m_vecDragonSID.Count != 0 && !GlobalResource.DragonHnd.isDieShowing)
        {
            this.m_vecDragonSID.Clear();
            GlobalResource.DragonHnd.clear();
        }

        if (this.m_bFadeOutIng && GlobalResource.DragonHnd.isDieShowing) { GlobalResource.DragonHnd.clear(); }

		// Runs after the loop so that every handle seen in this pass already carries the current
		// stamp.
		this._chkDelFish();
		
        this.m_bUpdateFish = true;
    }
	
	/// <summary>
	/// Retires handles not refreshed in the current pass. Their last state is saved to
	/// m_dicDelFishInfo, they are cleared with a 0.3 s delay, and they are dropped from
	/// m_vecInSceneFish.
	/// </summary>
	void _chkDelFish()
    {
        for (int i = 0, cnt = this.m_vecInSceneFish.Count; i < cnt; ++i)
        {
            OK2_fishHnd tagFish = this.m_vecInSceneFish[i];
            // An alive ID 19 handle of the king type is retracted instead of cleared, and it stays
            // in m_vecInSceneFish. Once dead it is taken by the next check only if m_bCanDel is
            // set.
            if (tagFish != null && (int)tagFish.m_fishInfo.ID == 19 && tagFish.m_fBefUpdTime != this.m_fDeltaTime)
            {
                OK2_fishTacoKingHnd taco = tagFish as OK2_fishTacoKingHnd;
                if (taco != null && tagFish.isLife)
                {
                    tagFish.isLife = false;
                    taco.Retract();
                    continue;
                }
            }

            // && binds tighter than ||, so a handle qualifies if it is alive and not marked
            // m_bDontDel, or if m_bCanDel is set regardless of life.
            if (tagFish != null && (tagFish.isLife && !tagFish.m_bDontDel || tagFish.m_bCanDel))
            {
                if (tagFish.m_fBefUpdTime != this.m_fDeltaTime)
                {
                    tagFish.isLife = false;
                    
                    ControlManager.sFishStatus status = tagFish.m_fishInfo;
                    DelFishInfo tagInfo = new DelFishInfo();
                    tagInfo.ID = status.ID;
                    tagInfo.FishKind = status.FishKind;
                    // The stored Position is the handle's current screen position, which is
                    // already rotated. NextPosition comes from the raw status and is rotated below
                    // the same way fishSwim does it.
                    tagInfo.Position = tagFish.position;
                    Vector3 pos = status.Position;
                    Vector3 nextPos = status.NextPosition;

                    if (OK2_GameData.Instance.m_cPlayerID >= 2)
                    {
                        pos.x *= -1;
                        pos.y *= -1;
                        nextPos.x *= -1;
                        nextPos.y *= -1;
                    }
                    tagInfo.NextPosition = nextPos;

                    // A serial retired again overwrites its older snapshot, so the cache holds
                    // only the latest state.
                    if (this.m_dicDelFishInfo.ContainsKey(status.SerialID))
                    {
                        this.m_dicDelFishInfo[status.SerialID] = tagInfo;
                    }
                    else
                    {
                        this.m_dicDelFishInfo.Add(status.SerialID, tagInfo);
                    }  
					
					this.m_vecOutFish.Add(tagFish);
					
                    tagFish.clear(0.3f);
                }
            }
        }
		
		// Removal runs after the scan because changing m_vecInSceneFish inside the indexed loop
		// would shift entries and skip some.
		for (int i = 0, cnt = this.m_vecOutFish.Count; i < cnt; ++i)
        {
            this.m_vecInSceneFish.Remove(this.m_vecOutFish[i]);
        }
    }
	
	public void fishFadeOut()
    {
        // A repeated call while a fade-out is running does nothing, so only one delayed callback
        // is started per fade.
        if (this.m_bFadeOutIng) { return; }
        this.m_bFadeOutIng = true;
        this.StartCoroutine(this._waitToCallBack(DEF_DELAY_TO_CHANGE_STAGE));
    }

    IEnumerator _waitToCallBack(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        if (this.m_cbFadeOutOK != null)
        {
            this.m_cbFadeOutOK();
        }
        else
        {
            Debug.LogError("沒有設定callback function");
        }
    }

    /// <summary>
    /// Skips the fade delay, but only when a fade-out is already running.
    /// </summary>
    public void fishOutRightNow()
    {
        if (this.m_bFadeOutIng)
        {
            if (this.m_cbFadeOutOK != null)
            {
                this.m_cbFadeOutOK();
            }
            else
            {
                Debug.LogError("沒有設定callback function");
            }
        }
    }

    public void updBlastInfo()
    {
        // Queued blast results from other players, filled elsewhere and consumed here.
        List<iG06_BlastResultInfo> tagList = OK2_GameData.Instance.m_vecBlastResult;
        if (tagList == null) { return; }
        if (tagList.Count <= 0) { return; }

        // With the receive worker enabled, the queue is drained slowly: one entry per call, or two
        // when more than 50 are queued. For example, 51 queued entries are processed as 2, leaving
        // 49. Otherwise the whole queue is processed in one call.
        if (OK2_RecvCommandWorker.Instance.IsEnable)
        {
            int onceCnt = 1;
            if (tagList.Count > 50) { onceCnt = 2; }
            for (int i = 0; i < onceCnt; ++i )
            {
                try
                {
                    // The local player's own results are skipped here because RecvBlastAck handles
                    // them.
                    if ((int)tagList[i].m_cPlayerID != OK2_GameData.Instance.m_cPlayerID)
                    {
                        this._onBlast(tagList[i], GlobalResource.FortMgr.getFort((int)tagList[i].m_cPlayerID), false);
                    }
                }
                catch (Exception e)
                {
                    trace("========== deal with RecvBlastUpd error!! e: " + e.ToString() + " ==========", true, true, DebugConsole.MessageType.NORMAL);
                }
            }
            tagList.RemoveRange(0, onceCnt);
        }
        else
        {
            for (int i = 0, cnt = tagList.Count; i < cnt; ++i)
            {
                try
                {
                    if ((int)tagList[i].m_cPlayerID != OK2_GameData.Instance.m_cPlayerID)
                    {
                        this._onBlast(tagList[i], GlobalResource.FortMgr.getFort((int)tagList[i].m_cPlayerID), false);
                    }
                }
                catch (Exception e)
                {
                    trace("========== deal with RecvBlastUpd error!! e: " + e.ToString() + " ==========", true, true, DebugConsole.MessageType.NORMAL);
                }
            }
            tagList.Clear();
        }
    }

    /// <summary>
    /// Applies the local player's blast result to the local fort. The result is nulled afterwards
    /// even if handling threw, so it is never applied twice.
    /// </summary>
    public void RecvBlastAck()
    {
        try
        {
            this._onBlast(OK2_GameData.Instance.m_sBlastResult, GlobalResource.FortMgr.myFort, true);
        }
        catch (Exception e)
        {
            trace("========== deal with RecvBlastAck error!! e: " + e.ToString() + " ==========", true, true, DebugConsole.MessageType.NORMAL);
        }
        OK2_GameData.Instance.m_sBlastResult = null;
    }

    /// <summary>
    /// Applies one blast result in a fixed order: pending bullet bookkeeping, win credit, wind
    /// target, the branch for the bullet property, the branch for the player state, then the death
    /// of each listed fish. isPlayerSelf gates sounds, main-game flags and requests that only the
    /// local player's fort issues.
    /// </summary>
    void _onBlast(iG06_BlastResultInfo BlastResultInfo, OK2_FortCtrl Fort, bool isPlayerSelf)
    {
        if (isPlayerSelf && Fort.m_vecWaitSpBlastBulletID.Contains(BlastResultInfo.m_iBulletID))
        {
            Fort.m_vecWaitSpBlastBulletID.Remove(BlastResultInfo.m_iBulletID);
        }

        int windTypeSID = -1;
		int windTypeIdx = -1;
        // The wind and chain flags are decided from the property and state codes as they stand and
        // steer the per-fish handling at the end.
        bool bIsWind = (BlastResultInfo.m_cBulletProperty == 8);
        bool bIsWindNow = (BlastResultInfo.m_iPlayerState == 8);
        bool bIsChain = (BlastResultInfo.m_cBulletProperty == 9 || BlastResultInfo.m_iPlayerState == 9);
        List<iG06_DieFishInfo> DieResult = BlastResultInfo.m_sDieResult.m_vecDieFishInfo;
        Fort.chkRemoveBulletID(BlastResultInfo.m_iBulletID);
        
		// The fort's running win resets only when the property is none of 3, 4, 7, 8, 9 or 10 and
		// the state is none of 0, 1 or 2. For example, property 0 with state 5 resets, while
		// property 0 with state 1 keeps the running total.
		if (BlastResultInfo.m_cBulletProperty != 4 && BlastResultInfo.m_cBulletProperty != 3 && BlastResultInfo.m_cBulletProperty != 10 && BlastResultInfo.m_cBulletProperty != 8
			&& BlastResultInfo.m_cBulletProperty != 9 && BlastResultInfo.m_cBulletProperty != 7
			&& BlastResultInfo.m_iPlayerState != 0 && BlastResultInfo.m_iPlayerState != 1 && BlastResultInfo.m_iPlayerState != 2)
        {
            Fort.m_iWinCredit = 0;
        }

		// Die wins are added for any property other than 0, 1 or 2, or whenever the state is 9.
		if ((BlastResultInfo.m_cBulletProperty != 0 && BlastResultInfo.m_cBulletProperty != 1 && BlastResultInfo.m_cBulletProperty != 2)
			|| BlastResultInfo.m_iPlayerState == 9)
        {
            for (int i = 0, cnt = DieResult.Count; i < cnt; ++i)
            {
                Fort.m_iWinCredit += DieResult[i].m_iFishNowDieNowWin;
            }
        }
        
        // With a single dead fish, that fish is the wind target. Otherwise it is the first listed
        // fish whose FishKind is 3, looked up on its live handle or else in the deleted snapshot.
        // If none matches, both values stay -1.
        if (bIsWindNow)
        {
            if (DieResult.Count == 1)
            {
                windTypeSID = DieResult[0].m_iFishSerialID;
                windTypeIdx = DieResult[0].m_iFishIndexID;
            }
            else
            {
                for (int i = 0, cnt = DieResult.Count; i < cnt; ++i)
                {
                    iG06_DieFishInfo DieDet = DieResult[i];
                    int SID = DieDet.m_iFishSerialID;
                    if (SID == -1)
                    {
                        continue;
                    }
                    OK2_fishHnd tagFish = SID < OK2_GameData.Instance.m_arrFishHnd.Length ? OK2_GameData.Instance.m_arrFishHnd[SID] : null;
                    int deFishKind = -1;
                    if (tagFish != null)
                    {
                        deFishKind = (int)tagFish.m_fishInfo.FishKind;
                    }
                    else
                    {
                        DelFishInfo DelInfo;
                        if (this.m_dicDelFishInfo.TryGetValue(SID, out DelInfo))
                        {
                            deFishKind = (int)DelInfo.FishKind;
                        }
                    }

                    if (deFishKind == 3)
                    {
                        windTypeSID = SID;
                        windTypeIdx = DieDet.m_iFishIndexID;
                        break;
                    }
                }
            }
        }

        switch (BlastResultInfo.m_cBulletProperty)
        {
            case 2:
                if (isPlayerSelf)
                {
                    // Clears the local game's wait marker for this kind of blast acknowledgement.
                    OK2_GameData.Instance.m_iWaitTagtBlastAck = -1;
                }
                break;
                
            case 10:
                // A non-final bomb explosion (doExplo(false)). The sound on order 4 is stopped, a
                // random explosion clip plays, and the ready sound is queued again on order 4
                // after 1 s.
                if (BlastResultInfo.m_iPlayerState == 10)
                {
                    if (Fort.m_fishBomb != null)
                    {
                        Fort.m_fishBomb.doExplo(false);
                    }
                    
                    if (isPlayerSelf)
                    {
                        GlobalResource.SndMgr.StopSoundByOrder(4);
                        // Random.Range with int arguments excludes the maximum, so any clip index
                        // from 0 to Count - 1 can be chosen.
                        AudioClip tagClip = GlobalResource.SndMgr.SE_BOMB_EXPLO[UnityEngine.Random.Range(0, GlobalResource.SndMgr.SE_BOMB_EXPLO.Count)];
                        GlobalResource.SndMgr.Play(tagClip, false);
                        GlobalResource.SndMgr.DelayPlay(GlobalResource.SndMgr.SE_BOMB_READY, 1.0f, false, 4);
                    }
                }
                break;

            case 3:
                Fort.setElecFinish();
                break;
            case 6:
                Fort.showDrillExplo();
                break;
            case 8:
                trace("●[子彈]目前狀態: 炫風魚 -- 顯示得分: " + Fort.m_iWinCredit);
                if (isPlayerSelf)
                {
                    GlobalResource.SndMgr.Play(GlobalResource.SndMgr.SE_WIND_SWIRL, false, 5);
                    GlobalResource.MainGame.m_bWindAward = false;
                }
                // After 6 s, _waitWinFinish stops the order-5 sound started here and calls
                // setWindFinish.
                base.StartCoroutine(this._waitWinFinish(Fort, 6.0f));
                break;
            case 7:
                if (BlastResultInfo.m_iPlayerState != 0)
                {
                    // Places a bonus item at the first dead fish with a positive win whose
                    // position can be found, live or from a snapshot. If none is found it stays at
                    // the origin.
                    if (BlastResultInfo.m_iRushTime > 0 || BlastResultInfo.m_iRushOdds > 0)
                    {
                        Vector3 dieEndPos = Vector3.zero;
                        for (int i = 0, cnt = DieResult.Count; i < cnt; ++i)
                        {
                            if (DieResult[i].m_iFishNowDieNowWin > 0 && dieEndPos == Vector3.zero)
                            {
                                int tagSID = DieResult[i].m_iFishSerialID;
                                if (tagSID < OK2_GameData.Instance.m_arrFishHnd.Length && OK2_GameData.Instance.m_arrFishHnd[tagSID] != null)
                                {
                                    dieEndPos = OK2_GameData.Instance.m_arrFishHnd[tagSID].position;
                                }
                                else if (m_dicDelFishInfo.ContainsKey(tagSID))
                                {
                                    dieEndPos = m_dicDelFishInfo[tagSID].Position;
                                }
                            }
                        }
                        OK2_FireItemHnd.ITEM_TYPE tagBonusType = BlastResultInfo.m_iRushTime > 0 ? OK2_FireItemHnd.ITEM_TYPE.Time : OK2_FireItemHnd.ITEM_TYPE.Odds;
                        // m_iRushTime is in milliseconds and integer division truncates, so 15000
                        // gives 15 and 1500 gives 1. Without rush time the odds value is used as
                        // is.
                        int tagValue = BlastResultInfo.m_iRushTime > 0 ? BlastResultInfo.m_iRushTime / 1000 : BlastResultInfo.m_iRushOdds;
                        Fort.m_FireUICtrl.addItem(tagBonusType, dieEndPos, tagValue);
                    }


                    Fort.m_FireUICtrl.setWin(Fort.m_iWinCredit, false);
                }
                break;
            default:
                break;
        }

        switch (BlastResultInfo.m_iPlayerState)
        {

            // Any state not listed below, including 0, 1 and 2, falls to the default branch, which
            // handles the end of the bomb, chain and fire modes by bullet property.
            case 10:
                if (isPlayerSelf)
                {
                    trace("●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●● 玩家狀態:連環炸彈 ●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●");
                    GlobalResource.MainGame.m_bWaitToSendBombShoot = true;
                }
                else
                {
                    trace("▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽ 玩家狀態:連環炸彈 ▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽");
                }
                break;
            case 3:
                Fort.m_iElecBet = BlastResultInfo.m_iBet;
                if (isPlayerSelf)
                {
                    trace("●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●● 玩家狀態:電磁砲 ●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●");
                }
                else
                {
                    // Only other players' forts have their gun switched here.
                    Fort.GunID = 3;
                    trace("▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽ 玩家狀態:電磁砲 ▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽");
                }
                break;
            case 4:
                // The drill bet is taken only when the property is not 4, 5 or 6.
                if (BlastResultInfo.m_cBulletProperty != 4 && BlastResultInfo.m_cBulletProperty != 5 && BlastResultInfo.m_cBulletProperty != 6)
                {
                    Fort.m_iDrillBet = BlastResultInfo.m_iBet;
                    if (isPlayerSelf)
                    {
                        trace("●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●● 玩家狀態:鑽頭砲 ●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●");
                    }
                    else
                    {
                        Fort.GunID = 4;
                        trace("▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽ 玩家狀態:鑽頭砲 ▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽");
                    }
                }
                break;
            case 8:
                if (isPlayerSelf)
                {
                    trace("●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●● 玩家狀態:炫風魚 ●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●");
                    GlobalResource.MainGame.m_bWindAward = true;
                    Fort.sendWindTypeFish(windTypeSID, windTypeIdx);
                }
                else
                {
                    trace("▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽ 玩家狀態:炫風魚 ▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽");
                }

                // The award message ID is stored in slot 4 of the fort's message index lists.
                Fort.m_arrMsgInx[4].Add(Fort.AwardMsgCtrl.newAwardMsg(OK2_AwardMsgCtrl.AwardMsgType.Wind, BlastResultInfo.m_iBet, Fort.isMyFort));
                break;
            case 9:
                if (isPlayerSelf)
                {
                    trace("●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●● 玩家狀態:閃電連鎖 ●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●");
                    GlobalResource.MainGame.m_bChainAward = true;
                }
                else
                {
                    trace("▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽ 玩家狀態:閃電連鎖 ▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽");
                }

                // Only one lightning award message is kept in slot 3 at a time.
                if (Fort.m_arrMsgInx[3].Count == 0)
                {
                    Fort.m_arrMsgInx[3].Add(Fort.AwardMsgCtrl.newAwardMsg(OK2_AwardMsgCtrl.AwardMsgType.Lightning, BlastResultInfo.m_iBet, Fort.isMyFort));
                }
                break;
            case 7:
                // Fire mode starts only on a result whose own bullet property is not 7. The local
                // fort gets a countdown of m_iRushTime / 1000 seconds wired to the main game's
                // start and end handlers.
                if (BlastResultInfo.m_cBulletProperty != 7)
                {
                    Fort.m_iFireBet = BlastResultInfo.m_iBet;
                    Fort.m_FireUICtrl.showFireStart();
                    if (isPlayerSelf)
                    {
                        trace("●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●● 玩家狀態:烈焰風暴 ●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●●");
                        GlobalResource.MainGame.m_bFireShootStart = false;
                        Fort.m_FireUICtrl.setFireCDStart(BlastResultInfo.m_iRushTime / 1000, GlobalResource.MainGame.OnFireShootStart, GlobalResource.MainGame.OnFireShootEnd);
                    }
                    else
                    {
                        trace("▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽ 玩家狀態:烈焰風暴 ▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽▽");
                    }   
                }
                break;
            default:
                // Property 10 here is the final bomb explosion. The local player's main game
                // returns to the WAIT_USR_SHOOT state.
                if (BlastResultInfo.m_cBulletProperty == 10)
                {
                    trace("{}{}{}炸彈蟹結束!");
                    if (Fort.m_fishBomb != null)
                    {
                        Fort.m_fishBomb.doExplo(true);
                    }
                    Fort.setBombFinish();
                    
                    if (isPlayerSelf)
                    {
                        GlobalResource.SndMgr.StopSoundByOrder(4);
                        GlobalResource.SndMgr.Play(GlobalResource.SndMgr.SE_BOMB_EXPLO[UnityEngine.Random.Range(0, GlobalResource.SndMgr.SE_BOMB_EXPLO.Count)], false);
                        GlobalResource.MainGame.m_mgsSte = OceanKing2_MainGame.MainGameState.WAIT_USR_SHOOT;
                    }
                }
                else if (BlastResultInfo.m_cBulletProperty == 9)
                {
                    trace("{}{}{}閃電連鎖結束!");
                    Fort.setChainFinish();
                }
                else if (BlastResultInfo.m_iBulletID == 0 && BlastResultInfo.m_cBulletProperty == 7)
                {
                    trace("(_)(_)(_)(_)(_) 烈焰風暴server倒數時間到!");
                    if (isPlayerSelf)
                    {
                        Fort.m_FireUICtrl.setTimeOutForce();
                    }
                    trace("FortID = " + Fort.FortID + "{}{}{}烈焰風暴結束!");
                    Fort.m_FireUICtrl.setWin(BlastResultInfo.m_iRushTime, true);
                    Fort.m_FireUICtrl.WinOdds = BlastResultInfo.m_iRushOdds;
                    Fort.setFireFinish();
                }
                break;
        }

        // Ensures only the first dragon entry in a result triggers the dragon death show; any
        // later dragon entries are just cleared.
        bool hasDrgDied = false;
        for (int i = 0, cnt = DieResult.Count; i < cnt; ++i)
        {
            iG06_DieFishInfo DieInfo = DieResult[i];
            int SID = DieInfo.m_iFishSerialID;
            // Entries without a serial are skipped. For index ID 20 the crab king is found by the
            // last remembered serial instead, and serial 0 is excluded by the SID > 0 check.
            if (SID == -1)
            {
                if ( DieInfo.m_iFishIndexID == 20 )
                {
                    SID = OK2_GameData.Instance.m_iBefHitCrabKingSID;
                    if (SID > 0 && SID < OK2_GameData.Instance.m_arrFishHnd.Length)
                    {
                        OK2_fishCrabKingHnd crabKing = OK2_GameData.Instance.m_arrFishHnd[SID] as OK2_fishCrabKingHnd;
                        if (crabKing != null)
                        {
                            crabKing.setBeHit();
                        }
                    }
                }
                continue;
            }
            if (SID < 0 || SID >= OK2_GameData.Instance.m_arrFishHnd.Length)
            {
                continue;
            }

            OK2_fishHnd theFish = OK2_GameData.Instance.m_arrFishHnd[SID];
            int waitTime = 1;
            int maxLength = this.PathMgr.GetFishCount() + 1;
            ControlManager.sFishStatus[] tagINF = new ControlManager.sFishStatus[cnt];
            // A dead fish with no handle is rebuilt so its death can be shown. The first source is
            // its retirement snapshot. Failing that, the path is probed forward and then backward
            // in whole-second steps for the same serial.
            if (theFish == null)
            {
                if (this.m_dicDelFishInfo.ContainsKey(SID))
                {
                    DelFishInfo tagINF2 = this.m_dicDelFishInfo[SID];
                    // CreateFish is expected to fill m_arrFishHnd[SID]. If reading that slot
                    // fails, the catch clears the created object and leaves theFish null.
                    Transform efftTF = OK2_PoolMgr.Instance.CreateFish(tagINF2.ID, SID, tagINF2.Position, tagINF2.NextPosition, tagINF2.FishKind, true);
                    try
                    {
                        theFish = OK2_GameData.Instance.m_arrFishHnd[SID];
						this.m_vecInSceneFish.Add(theFish);
                        theFish.m_fishInfo.SerialID = SID;
                        theFish.m_fishInfo.ID = tagINF2.ID;
                        theFish.m_fishInfo.FishKind = tagINF2.FishKind;
                        theFish.m_fishInfo.Position = tagINF2.Position;
                        theFish.m_fishInfo.NextPosition = tagINF2.NextPosition;
                        theFish.m_fBefUpdTime = this.m_fDeltaTime;
                        theFish.isLife = true;
                    }
                    catch (Exception e)
                    {
                        trace("-------------------------create fish from dic Error!!! -----------------------\n" + e.ToString(), true, true, DebugConsole.MessageType.NORMAL);
                        theFish = efftTF.GetComponent<OK2_fishHnd>();
                        if (theFish != null) { theFish.clear(0.3f); }
                        theFish = null;
                    }
                }
                else
                {
                    waitTime = 1;
                    // Probes clock + 1 through clock + 9 seconds. For example, with the clock at
                    // 50.2 the probes are 51.2, 52.2 and so on up to 59.2, stopping at the first
                    // match.
                    while (theFish == null && waitTime < 10)
                    {
                        this.PathMgr.GetFish(ref tagINF, this.m_fDeltaTime + waitTime);
                        for (int j = 0; j < maxLength; ++j)
                        {
                            if (tagINF[j].SerialID == -1) { break; }
                            try
                            {
                                if (tagINF[j].SerialID == SID)
                                {
                                    OK2_PoolMgr.Instance.CreateFish(tagINF[j].ID, tagINF[j].SerialID, tagINF[j].Position, tagINF[j].NextPosition, tagINF[j].FishKind, true);
                                    OK2_GameData.Instance.m_arrFishHnd[SID].m_fishInfo = tagINF[j];
                                    OK2_GameData.Instance.m_arrFishHnd[SID].m_fBefUpdTime = this.m_fDeltaTime;
									this.m_vecInSceneFish.Add(OK2_GameData.Instance.m_arrFishHnd[SID]);
                                    theFish = OK2_GameData.Instance.m_arrFishHnd[SID];
                                    theFish.isLife = true;
                                    break;
                                }
                            }
                            catch (Exception e)
                            {
                                trace("-------------------------create fish from GetFish at afterTime Error!!! -----------------------\n" + e.ToString(), true, true, DebugConsole.MessageType.NORMAL);
                            }
                        }
                        ++waitTime;
                    }
                }
                if (theFish == null)
                {
                    waitTime = 1;
                    // Probes backward from clock - 1 but never below time 0. For example, with the
                    // clock at 3.5 the probes are 2.5, 1.5 and 0.5, then the loop stops.
                    while (theFish == null && waitTime < 10 && this.m_fDeltaTime - waitTime >= 0.0f)
                    {
                        this.PathMgr.GetFish(ref tagINF, this.m_fDeltaTime - waitTime);
                        for (int j = 0; j < maxLength; ++j)
                        {
                            if (tagINF[j].SerialID == -1) { break; }
                            try
                            {
                                if (tagINF[j].SerialID == SID)
                                {
                                    OK2_PoolMgr.Instance.CreateFish(tagINF[j].ID, tagINF[j].SerialID, tagINF[j].Position, tagINF[j].NextPosition, tagINF[j].FishKind, true);
                                    OK2_GameData.Instance.m_arrFishHnd[SID].m_fishInfo = tagINF[j];
                                    OK2_GameData.Instance.m_arrFishHnd[SID].m_fBefUpdTime = this.m_fDeltaTime;
									this.m_vecInSceneFish.Add(OK2_GameData.Instance.m_arrFishHnd[SID]);
                                    theFish = OK2_GameData.Instance.m_arrFishHnd[SID];
                                    theFish.isLife = true;
                                    break;
                                }
                            }
                            catch (Exception e)
                            {
                                trace("-------------------------create fish from GetFish at beforeTime Error!!! -----------------------\n" + e.ToString(), true, true, DebugConsole.MessageType.NORMAL);
                            }
                        }
                        ++waitTime;
                    }
                }
                // A chain blast whose fish can't be rebuilt still asks the fort to continue the
                // chain, so the chain doesn't stall.
                if (theFish == null && bIsChain)
                {
                    Fort.sendChainBlastReq();
                    trace("++++++++++++++++++++++ _onBlast: chain Fish is null, send blast!!!");
                }
            }

            // Every in-range serial is marked dead on the path, whether or not a handle could be
            // found or rebuilt.
            this.PathMgr.SetFishDeath(SID);

            if (DieInfo.m_iFishIndexID == 23)
            {
                if (hasDrgDied)
                {
                    if (theFish != null)
                    {
                        theFish.isLife = false;
                        // Extra dragon entries only release their segment handle; the death show
                        // already ran for the first entry.
                        theFish.setCanClear();
                    }
                }
                else
                {
                    hasDrgDied = true;
                    this._setDragonDie(DieInfo, Fort, SID);
                    if (theFish != null)
                    {
                        theFish.isLife = false;
                        theFish.setCanClear();
                    }
                }
            }
            else if (SID != -1 && theFish != null)
            {
                if (DieInfo.m_iFishIndexID == 24)
                {
                    try
                    {
                        // The handle may not be an OK2_fishBombHnd, so the cast can give null; the
                        // catch logs that case.
                        Fort.setBombInfo(theFish as OK2_fishBombHnd, BlastResultInfo.m_iBet);
                    }
                    catch (Exception e)
                    {
                        trace("fish is null? " + (theFish == null) + ", bombFish is null? " + ((theFish as OK2_fishBombHnd) == null) + ", " + e.ToString(), true, true, DebugConsole.MessageType.NORMAL);
                    }
                }

                float tagPos = -1.0f;
				bool isKingFish = DieInfo.m_iFishIndexID == 19 || DieInfo.m_iFishIndexID == 20 || DieInfo.m_iFishIndexID == 21 || DieInfo.m_iFishIndexID == 22;
                if (isKingFish)
                {
                    tagPos = this.m_fKingGetPos;
					if (Fort.isMyFort) { GlobalResource.SndMgr.Play(GlobalResource.SndMgr.SE_KING_CATCH, false); }
                }
				
				Fort.setScoreInfo(theFish, DieInfo.m_iFishNowDieNowWin, DieInfo.m_iFishNowOdds, tagPos);
                // Wind kills animate toward the fort and are kept in its wind list. Chain kills
                // show the chain, which calls sendChainBlastReq back, or that request is sent at
                // once if showChain throws. Every other kill gets sound and the normal Die.
                if (bIsWind)
                {
                    Fort.m_iWindFishType = (int)DieInfo.m_iFishIndexID;
                    theFish.WindToDie();
                    Fort.m_vecWindFish.Add(theFish);
                }
				else if (bIsChain)
				{
					try
                    {
                        Fort.m_ChainLightning.showChain(theFish, Fort.sendChainBlastReq);
                    }
                    catch (Exception e)
                    {
                        trace("<><><><><><><><><><><><><><>ShowChain throw error: " + e.ToString(), true, true, DebugConsole.MessageType.NORMAL);
                        Fort.sendChainBlastReq();
                    }
				}
				else
				{
                    if (Fort.isMyFort)
                    {
                        List<AudioClip> voices = GlobalResource.SndMgr.getFishVoice((int)DieInfo.m_iFishIndexID);
                        if (voices != null && voices.Count > 0)
                        {
                            int vc = 0;
                            AudioClip fishVoice = null;
                            // Tries up to Count random picks to skip null clips, and plays nothing
                            // if every pick was null.
                            while (fishVoice == null && vc < voices.Count)
                            {
                                fishVoice = voices[UnityEngine.Random.Range(0, voices.Count)];
                                ++vc;
                            }
                            if (fishVoice != null)
                                GlobalResource.SndMgr.Play(fishVoice, false);
                        }

                        
                        if (isKingFish)
                        {
                            GlobalResource.SndMgr.Play(GlobalResource.SndMgr.SE_KING_CATCH, false);
                        }
                    }
                    
                    // Index ID 18 adds an award message that deletes itself after 8 s and is also
                    // tracked on the fish and in slot 5.
                    if ( DieInfo.m_iFishIndexID == 18 )
                    {
                        int msgID = Fort.AwardMsgCtrl.newAwardMsg(OK2_AwardMsgCtrl.AwardMsgType.WaleKing, theFish.m_scoreInfo.Odds, Fort.isMyFort);
                        theFish.m_vecAwardMsgID.Add(msgID);
                        Fort.AwardMsgCtrl.cdToDel(msgID, 8.0f);
                        Fort.m_arrMsgInx[5].Add(msgID);
                    }
					
                    theFish.Die();
				}
            }
        }
    }
	
    /// <summary>
    /// Kills every recorded dragon segment and shows the win head at the segment that was actually
    /// hit. If that serial's handle is missing, m_v3DrgnDiePos keeps its previous value.
    /// </summary>
    void _setDragonDie(iG06_DieFishInfo DieInfo, OK2_FortCtrl Fort, int SID)
	{
		if (Fort.isMyFort) { GlobalResource.SndMgr.Play(GlobalResource.SndMgr.SE_KING_CATCH, false); }
		this.m_vecDrgnEfftPos.Clear();
		for (int i = 0, cnt = this.m_vecDragonSID.Count; i < cnt; ++i)
		{
			int tagSID = this.m_vecDragonSID[i];
            OK2_fishHnd dragon = OK2_GameData.Instance.m_arrFishHnd[tagSID];
            if (dragon == null)
            {
                continue;
            }

            if (SID == tagSID)
            {
                this.m_v3DrgnDiePos = dragon.position;
            }

			// With 8 segments, the indices 0, 3 and 6 pass, so 3 coin effects are queued.
			if (i % DEF_DRAGON_DIE_EFFT_INTERVAL == 0)
			{
                this.m_vecDrgnEfftPos.Add(dragon.position);
			}
			dragon.isLife = false;
            dragon.setCanClear();
		}
		
		Transform tagWinHeadTF = OK2_PoolMgr.Instance.CreateHead();
		tagWinHeadTF.localPosition = this.m_v3DrgnDiePos;
		OK2_winHeadHnd tagWinHeadHnd = tagWinHeadTF.GetComponent<OK2_winHeadHnd>();
		
		Vector3 tagLP = tagWinHeadHnd.m_aniEfft.transform.localPosition;
		// Forts 0 and 1 get a positive y offset and the others a negative one, matching the
		// 180-degree view rotation. For example, an offset of y = -40 becomes 40 for FortID 0.
		if (Fort.FortID < 2) { if ( tagLP.y < 0 ) { tagLP.y *= -1; } }
		else { if ( tagLP.y > 0 ) { tagLP.y *= -1; } }
		tagWinHeadHnd.m_aniEfft.transform.localPosition = tagLP;
		tagWinHeadHnd.m_twScaleHead.transform.localPosition = tagLP;
		
		tagWinHeadHnd.init();
		Fort.setScoreInfo(ref tagWinHeadHnd.m_scoreInfo, DieInfo.m_iFishNowDieNowWin, DieInfo.m_iFishNowOdds, this.m_fKingGetPos);
		
		// The coin effects and the head effect start only when the dragon's shake-death callback
		// fires.
		this.GlobalResource.DragonHnd.showShakeDie(this._onDragonShakeOK, tagWinHeadHnd);
	}
	
	void _onDragonShakeOK(OK2_winHeadHnd headHnd)
	{
        this.m_vecDrgnEfftTf.Clear();
		for (int i = 0, cnt = this.m_vecDrgnEfftPos.Count; i < cnt; ++i)
		{
			Transform tagEfftTF = OK2_PoolMgr.Instance.CreateCoinEfft(1.0f);
			tagEfftTF.localPosition = this.m_vecDrgnEfftPos[i];
            iG_UISpriteAnimation tagAniSpt = tagEfftTF.GetComponent<iG_UISpriteAnimation>();
			tagAniSpt.ResetToBeginning(false);
            // Only the first effect gets a finish callback, and that callback returns every effect
            // in the list to the pool at once.
            if (i == 0)
            {
                tagAniSpt.callWhenFinished = this._onCoinEfftOK;
            }
            else
            {
                tagAniSpt.callWhenFinished = null;
            }
			tagAniSpt.enabled = true;
			this.m_vecDrgnEfftTf.Add(tagEfftTF);
		}
		
		iG_ShakeEffect.Instance.doShake(8, 10, false);
		headHnd.showEfft(OK2_winHeadHnd.winHeadType.Dragon);
	}
	
	void _onCoinEfftOK()
	{
		for (int i = 0, cnt = this.m_vecDrgnEfftTf.Count; i < cnt; ++i)
		{
			OK2_PoolMgr.Instance.ClearCoinEfft(this.m_vecDrgnEfftTf[i]);
		}
		
		this.m_vecDrgnEfftTf.Clear();
	}
	
	/// <summary>
	/// Ends wind mode after the delay. For the local fort it first stops the order-5 sound that the
	/// wind blast started.
	/// </summary>
	IEnumerator _waitWinFinish( OK2_FortCtrl Fort, float waitTime )
	{
		yield return new WaitForSeconds(waitTime);
        if (Fort.isMyFort)
        {
            GlobalResource.SndMgr.StopSoundByOrder(5);
        }
		Fort.setWindFinish();
	}
	
	void trace(string msg, bool bShowTime = true, bool bTryErrLog = false, DebugConsole.MessageType msgType = DebugConsole.MessageType.NORMAL)
    {
        // Prefixes the message with the current local date and time unless bShowTime is false.
        string tagMsg = (bShowTime ? DateTime.Now + " " : string.Empty) + msg;
        DebugConsole.Log(tagMsg, msgType);
    }

    //---------------------------------    structure    ---------------------------
    public struct DelFishInfo
    {
        /// <summary>
        /// Rotated screen position of the handle at retirement; used to rebuild the fish or to
        /// place a bonus item.
        /// </summary>
        public Vector3 Position;
        /// <summary>
        /// The path's next position at retirement, rotated like Position, so a rebuilt fish faces
        /// the same way.
        /// </summary>
        public Vector3 NextPosition;
        public int FishKind;
        public int ID;
    }
}
