/*
 * Builds and refreshes a grid of target buttons, one per ID in m_vecTagtID, whose first three
 * entries are always the lightning, wind and crab-group IDs. updTagtList appends an optional king
 * ID and the main group's fish kinds, capping the list at ten. _showTagtList then reuses or pools
 * button objects to match the list and sets each button's odds text and sprite names. On each
 * frame in which the fish manager flags an update, _updBtnShow switches each button between normal
 * and disabled art, depending on whether a matching fish is on screen, and clicks record the ID in
 * GameData and pass it to m_cbIconBtn.
 */
using UnityEngine;
using System.Collections.Generic;

public class OK2_TargetedListCtrl : MonoBehaviour {
    public delegate void cbFunc(int typeID);

    public GameObject m_goAllCntr;
    public UIGrid m_gridTagtCntr;
    public GameObject m_goTagtBtnPrefab;

    private OK2_GameData GameData;
    private List<OK2_TargetedBtnHnd> m_vecBtnPool;
    private List<OK2_TargetedBtnHnd> m_vecTagtBtn;
    /// <summary>
    /// Parallel to m_vecTagtBtn: entry i holds the ID shown by button i.
    /// </summary>
    private List<int> m_vecTagtID;

    public OK2_TargetedListCtrl.cbFunc m_cbIconBtn;

    private readonly string DEF_BTN_NAME_NOR = "FishBtn_nor_";
    private readonly string DEF_BTN_NAME_PRASS = "FishBtn_prass_";
    private readonly string DEF_BTN_NAME_DISABLE = "FishBtn_disable_";
    public  readonly int DEF_ID_LIGHTNING = 27;
    public  readonly int DEF_ID_WIND = 28;
    /// <summary>
    /// Stands for fish kinds 24, 25 and 26 as one button; updTagtList leaves those three kinds out,
    /// and _updBtnShow shows whichever of them is on screen.
    /// </summary>
    private readonly int DEF_ID_CRAB = -131415;

	//==============================================
	// Unity function :
	//==============================================	
	void Awake () {
        if (m_goAllCntr == null) { Debug.LogError("m_goAllCntr"); }
        if (m_gridTagtCntr == null) { Debug.LogError("m_gridTagtCntr"); }
        if (m_goTagtBtnPrefab == null) { Debug.LogError("m_goTagtBtnPrefab"); }

        m_goAllCntr.SetActive(false);
        m_vecBtnPool = new List<OK2_TargetedBtnHnd>();
        m_vecTagtBtn = new List<OK2_TargetedBtnHnd>();
        m_vecTagtID = new List<int>();
        m_vecTagtID.Add(DEF_ID_LIGHTNING);
        m_vecTagtID.Add(DEF_ID_WIND);
        m_vecTagtID.Add(DEF_ID_CRAB);
    }
	
	// Use this for initialization
	void Start () {
        // GameData is first set here, so _showTagtList and isFishInScene need Start to have run.
        GameData = OK2_GameData.Instance;
	}
	
	// Update is called once per frame
	void Update () {
        if (OK2_GlobalResource.Instance.AllFishMgr.m_bUpdateFish) {
            _updBtnShow();
        }
	}

    public void init() {}

    public void clear() { }

    public void updTagtList(OceanKing2.GameDefine.ScriptStatusID KingStatus)
    {
        List<int> vecFishKindID = OK2_GlobalResource.Instance.PathMgr.GetMainGroupFishKind();

        // Sorted in descending order, so under the cap below the highest kind IDs are kept.
        vecFishKindID.Sort(delegate(int x, int y)
        {
            return -x.CompareTo(y);
        });

        // Drops the previous call's additions and keeps only the three fixed entries from Awake.
        while (m_vecTagtID.Count > 3) {
            m_vecTagtID.RemoveAt(3);
        }

        if (KingStatus != OceanKing2.GameDefine.ScriptStatusID.NONE)
        {
            // Each of the four king statuses maps to one type ID; any other status keeps -1, which
            // is still appended.
            int kingTypeID = -1;
            switch (KingStatus)
            {
                case OceanKing2.GameDefine.ScriptStatusID.Taco:
                    kingTypeID = 19;
                    break;
                case OceanKing2.GameDefine.ScriptStatusID.Crab:
                    kingTypeID = 20;
                    break;
                case OceanKing2.GameDefine.ScriptStatusID.Lantern:
                    kingTypeID = 21;
                    break;
                case OceanKing2.GameDefine.ScriptStatusID.Crocodile:
                    kingTypeID = 22;
                    break;
            }

            m_vecTagtID.Add(kingTypeID);
        }

        for (int i = 0, len = vecFishKindID.Count; i < len; ++i)
        {
            int fishID = vecFishKindID[i];
            if( fishID != 24 &&
                fishID != 25 &&
                fishID != 26 ) {
                m_vecTagtID.Add(vecFishKindID[i]);
            }

            // The cap counts the fixed and king entries too; with a king, at most six fish kinds
            // are added (3 + 1 + 6 = 10).
            if (m_vecTagtID.Count >= 10)
            {
                break;
            }
        }

        Debug.LogWarning(iG_ArrayToString.toString(m_vecTagtID));

        _showTagtList();
    }

    private void _showTagtList() {
        // When the list has shrunk, surplus buttons are taken from the front and returned to the
        // pool; for example, 10 buttons and 7 IDs returns the first 3. The rest are reassigned
        // below, so which object shows which ID can change.
        for(int i = 0, changeLen = m_vecTagtBtn.Count - m_vecTagtID.Count; i < changeLen; ++i) {
            _rmBtnToPool(m_vecTagtBtn[0]);
            m_vecTagtBtn.RemoveAt(0);
        }

        for(int i = 0, len = m_vecTagtID.Count; i < len; ++i) {
            if( i >= m_vecTagtBtn.Count ) {
                m_vecTagtBtn.Add(_getBtnFromPool());
            }

            OK2_TargetedBtnHnd targetBtnHnd = m_vecTagtBtn[i];
            int fishID = m_vecTagtID[i];
            string suffix = fishID == DEF_ID_CRAB ? 24 + string.Empty : fishID + string.Empty;
            int min = 0, max = 0;
            // Odds come from the small or big table, chosen by m_OddsIndex and indexed by fish ID;
            // the three fixed entries have no odds and keep 0.
            if (fishID != DEF_ID_LIGHTNING && fishID != DEF_ID_WIND && fishID != DEF_ID_CRAB) {
                if (GameData.m_sThemeSetting.m_OddsIndex == 0) {
                    min = GameData.m_sThemeSetting.m_vecFishOddsTableSmallMin[fishID];
                    max = GameData.m_sThemeSetting.m_vecFishOddsTableSmallMax[fishID];
                }
                else {
                    min = GameData.m_sThemeSetting.m_vecFishOddsTableBigMin[fishID];
                    max = GameData.m_sThemeSetting.m_vecFishOddsTableBigMax[fishID];
                }
            }

            // Example: min 5 and max 5 shows "5", min 20 and max 60 shows "20~60", and a 0 in
            // either leaves the label empty.
            if (min == 0 || max == 0) {
                targetBtnHnd.m_txtOdds.text = string.Empty;
            }
            else if (min == max) {
                targetBtnHnd.m_txtOdds.text = min + string.Empty;
            }
            else {
                targetBtnHnd.m_txtOdds.text = min + "~" + max;
            }
            targetBtnHnd.m_szNameSuffix = suffix;
            targetBtnHnd.m_btn.normalSprite   = DEF_BTN_NAME_NOR + suffix;
            targetBtnHnd.m_btn.hoverSprite    = DEF_BTN_NAME_NOR + suffix;
            targetBtnHnd.m_btn.pressedSprite  = DEF_BTN_NAME_PRASS + suffix;
            targetBtnHnd.m_btn.disabledSprite = DEF_BTN_NAME_DISABLE + suffix;
            targetBtnHnd.m_iBtnID = fishID;
            // A fresh delegate is assigned on each refresh, replacing any earlier one on a reused
            // button.
            targetBtnHnd.m_cbOnBtnClick = new OK2_TargetedBtnHnd.cbFunc(_onBtnClick);
        }

        _updSort();
    }

    private void _updBtnShow() {
        for(int i = 0, len = m_vecTagtID.Count; i < len; ++i) {
            // Skips IDs that have no button yet, as happens after Awake, when the three fixed IDs
            // exist but no buttons have been made.
            if( i < m_vecTagtBtn.Count ) {
                OK2_TargetedBtnHnd btnHnd = m_vecTagtBtn[i];
                int fishID = m_vecTagtID[i];

                string spriteName = string.Empty;

                if (fishID == DEF_ID_CRAB) {
                    bool foundFish = true;
                    string fishSuffix = string.Empty;
                    // Checks 24, then 25, then 26 and uses the first that is on screen; if none
                    // is, the last suffix is kept and the button shows its disabled art.
                    if (isFishInScene(24)) {
                        fishSuffix = 24 + string.Empty;
                    } else if (isFishInScene(25)) {
                        fishSuffix = 25 + string.Empty;
                    } else if (isFishInScene(26)) {
                        fishSuffix = 26 + string.Empty;
                    } else {
                        fishSuffix = btnHnd.m_szNameSuffix;
                        foundFish = false;
                    }

                    if (foundFish) {
                        btnHnd.m_szNameSuffix = fishSuffix;
                        btnHnd.m_btn.pressedSprite = DEF_BTN_NAME_PRASS + fishSuffix;
                        btnHnd.m_btn.disabledSprite = DEF_BTN_NAME_DISABLE + fishSuffix;
                        spriteName = DEF_BTN_NAME_NOR + fishSuffix;
                    } else {
                        spriteName = DEF_BTN_NAME_DISABLE + fishSuffix;
                    }

                    // The click ID follows the kind now shown, so a click targets the one on
                    // screen rather than the group ID.
                    btnHnd.m_iBtnID = int.Parse(fishSuffix);
                }
                else {
                    // Other buttons keep their suffix and only switch between normal and disabled
                    // sprites.
                    spriteName = (isFishInScene(fishID) ? DEF_BTN_NAME_NOR : DEF_BTN_NAME_DISABLE) + btnHnd.m_szNameSuffix;
                }
                
                btnHnd.m_btn.normalSprite = spriteName;
                btnHnd.m_btn.hoverSprite = spriteName;
            }
        }
    }

    public bool isFishInScene(int TypeID) {
        // Outside the main game state no fish counts as present, so every button shows disabled
        // art.
        if (OK2_GlobalResource.Instance.MainGame.m_sStu != OceanKing2_MainGame.Status.MAIN_GAME) {
            return false;
        }

        bool isFind = false;
        ControlManager.sFishStatus[] fishStatusArr = GameData.m_arrFishInfo;
        
        if (fishStatusArr == null) {
            return false;
        }

        for (int i = 0, len = fishStatusArr.Length; i < len; ++i) {
            var tmp = fishStatusArr[i];
            // A SerialID of -1 ends the scan, so entries after the first unused slot are not
            // examined.
            if (tmp.SerialID == -1) {
                break;
            }

            bool isCondition = false;
            if (TypeID == DEF_ID_LIGHTNING && tmp.FishKind == 2) //is lightning?
            {
                isCondition = true;
            }
            else if (TypeID == DEF_ID_WIND && tmp.FishKind == 3)  //is wind ?
            {
                isCondition = true;
            }
            else if (tmp.ID == TypeID)
            {
                isCondition = true;
            }

            //get offset
            int offsetFishWH = 0;
            if (TypeID >= 0 && TypeID < OK2_GlobalResource.Instance.AllFishMgr.m_arrFishWH.Length) {
                // The margin is a fifth of the type's size entry, minus 10: a size of 200 gives 40
                // - 10 = 30. IDs outside m_arrFishWH, such as the negative crab-group ID, pass 0 -
                // 10 = -10 to GameData.isInScene.
                offsetFishWH = (int)((OK2_GlobalResource.Instance.AllFishMgr.m_arrFishWH[TypeID]) * 0.2f);
            }

            //UI displays icons of the fishes that are in the battlefield.
            if (isCondition && GameData.isInScene(tmp.Position, offsetFishWH-10)) {
                isFind = true;
                break;
            }
        }
        return isFind;
    }

    

    private OK2_TargetedBtnHnd _creatBtn() {
        GameObject go = NGUITools.AddChild(m_gridTagtCntr.gameObject, m_goTagtBtnPrefab);
        return go.GetComponent<OK2_TargetedBtnHnd>();
    }

    private OK2_TargetedBtnHnd _getBtnFromPool() {
        OK2_TargetedBtnHnd btnHnd;

        if (m_vecBtnPool.Count > 0) {
            // Pooled buttons are taken from the front; a new one is added under the grid only when
            // the pool is empty.
            btnHnd = m_vecBtnPool[0];
            m_vecBtnPool.RemoveAt(0);
        } else {
            btnHnd = _creatBtn();
        }

        btnHnd.gameObject.SetActive(true);

        return btnHnd;
    }

    private void _rmBtnToPool(OK2_TargetedBtnHnd btnHnd) {
        btnHnd.gameObject.SetActive(false);
        m_vecBtnPool.Add(btnHnd);
    }

    private void _updSort() {
        m_gridTagtCntr.Reposition();
    }

    private void _onBtnClick(OK2_TargetedBtnHnd btnHnd) {
        Debug.LogWarning("onBtnClick " + btnHnd.m_iBtnID);

        // The ID is cast to sbyte when stored, while the callback receives the full int.
        GameData.m_cSetLastFishID = (sbyte)btnHnd.m_iBtnID;

        if (m_cbIconBtn != null) {
            m_cbIconBtn(btnHnd.m_iBtnID);
        }
    }
}
