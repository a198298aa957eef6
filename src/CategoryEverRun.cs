/*
 * Drives the category lobby screen from three XML sources: a remote game config, a compressed
 * scene CRC table, and a local IconLabel.xml with icon captions. Start begins the two downloads
 * and the local load, then Update polls three things: it applies the first category once the icon
 * scroll view's background depth reaches 0, applies captions when IconLabel.xml arrives, and
 * re-lays out the scroll view after a filter once scrolling stops. Category buttons record a
 * LobbyMode and fade icons and labels out in TweenPlayLeave, then call ChoseCenter. ChoseCenter
 * filters icons in OpenSlot against the static Icon_xml and tweens the remaining icons back in.
 * The chosen mode is written to DontDestroy.LobbyMode so the next Start resumes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using lannelio;
using UnityEngine;
using System.Xml;
using DG.Tweening;

/// <summary>
/// Relies on the singleton LobbyMachineIconScrollView.MonoRef for the background, scroll panel and
/// grids it inspects and lays out, so that object must exist before Update and the layout methods
/// run.
/// </summary>
public class CategoryEverRun : MonoBehaviour
{
    /// <summary>
    /// Ordinals match the numbers ChoseCenter writes to DontDestroy.LobbyMode (Lobby 0, Fish 1,
    /// Slot 2, Multi 3, Arcade 4, Casino 5), and Start casts them back, so reordering these members
    /// changes which category a stored value restores.
    /// </summary>
    public enum LobbyMode
    {
        Lobby,
        Fish,
        Slot,
        Multi,
        Arcade,
        Casino
    }

    public enum LabelMode
    {
        ThreeLabel,
        FourLabel,
        FiveLabel,
        SixLabel
    }

    /// <summary>
    /// Start subscribes to its onMomentumMove and onStoppedMoving events, which set
    /// ScrollViewMoving.
    /// </summary>
    public UIScrollView m_Scroll;

    /// <summary>
    /// Category highlight objects indexed by the RL number given to CategoryShift; Start and
    /// Shfit_Over activate the entry at Twink_Med_return or Twink_Med, so at least five entries are
    /// needed.
    /// </summary>
    public GameObject[] CategoryOtherAll;
    public GameObject[] iconList;
    /// <summary>
    /// Hidden by IconPosition when the config's IsOnlyFish node reads "1"; this is a separate field
    /// from GameLabel, which ChoseCenter toggles.
    /// </summary>
    public GameObject GameLable;
    public GameObject IconScroll;
    public GameObject IconScroll2;
    public GameObject Twink_object;
    /// <summary>
    /// Icons filtered by category. Each needs iG_IconControl, TweenScale, TweenAlpha, UISprite and
    /// BoxCollider2D, and a shown icon not named "99_EV" also needs LobbyGameBtn. The GameObject
    /// name is the key looked up in both the remote config and IconLabel.xml.
    /// </summary>
    public GameObject[] Icon;
    /// <summary>
    /// Icons whose downloads NoCategoryMode starts; no other method here reads them.
    /// </summary>
    public GameObject[] Icon2;
    private bool ReSetSVPosition = false; //判斷目前是否在重置ScrollView位置
    private bool ChooseFirstCategory = false;
    /// <summary>
    /// Starts true, so Update's first layout pass waits until the scroll view raises
    /// onStoppedMoving.
    /// </summary>
    private bool ScrollViewMoving = true;
    private bool LoadIconLabel = true;
    private bool b_AllGameOpen = false;

    /// <summary>
    /// Scratch list of indexes into Icon that OpenSlot made visible; it is filled and cleared
    /// within one OpenSlot call.
    /// </summary>
    private List<int> OpenIconList = new List<int>();
    /// <summary>
    /// Enabled category labels with their Sort numbers from the remote config; ThreeRowLabel reads
    /// the names back by position.
    /// </summary>
    private listMenu listmenu = new listMenu();
  
    /// <summary>
    /// Both highlight indexes are static, so they survive scene reloads. Twink_Med_return starts at
    /// 4, the entry Start activates before any category button is pressed.
    /// </summary>
    private static int Twink_Med = 0;
    private static int Twink_Med_return = 4;
    private string CategoryName = string.Empty;
    private static List<float> Category_pos = new List<float>();
    private static bool CategoryDefault = true;

    /// <summary>
    /// Parsed IconLabel.xml; IconLabel creates it empty and Update fills it once the local file is
    /// read.
    /// </summary>
    System.Xml.XmlDocument m_xml;//for Icon Name

    //下載icon資料部分
    public static System.Xml.XmlDocument Icon_xml = null;

    /// <summary>
    /// Scene CRC table parsed by DownloadAllSceneCrc; this class only stores it, and OnDestroy
    /// leaves it in place.
    /// </summary>
    public static System.Xml.XmlDocument Crc_xml = null;

    /// <summary>
    /// Request for IconLabel.xml created in IconLabel. Update reads isDone every frame while
    /// LoadIconLabel is set, so IconLabel must run in Start before the first Update.
    /// </summary>
    public WWW xml_file;
    /// <summary>
    /// Text of the config's EvLiveHeader node; LoadIconInformation sets it before the EVGame calls.
    /// </summary>
    public static string header = null;

    private WWW www2;
    public static string LabelType = string.Empty;

    /// <summary>
    /// Set true only by liveBtn and false by the other category buttons; LobbyModeBtn leaves it
    /// unchanged.
    /// </summary>
    private bool EVState;

    public GameObject GameLabel;

    public GameObject BackLobbyBtn;

    public GameObject BackGroud;

    /// <summary>
    /// Indexed by ChoseCenter as Lobby 0, Slot 1, Multi 2, Arcade 3, Casino 4, Fish 5, so six
    /// textures are needed.
    /// </summary>
    public Texture[] BgTexture;

    private IG_NTopBar m_newTopBar;

    /// <summary>
    /// Category to show. Buttons set it before CategoryShift, and ChoseCenter turns its enum name
    /// into CategoryName.
    /// </summary>
    private LobbyMode m_LobbyMode;
    private LabelMode m_LabelMode;

    private int iconLength;

    public UIGrid grid;


    /// <summary>
    /// The layout and tween code indexes both arrays as Multi 0, Single 1, Live 2, Slot 3, Fishing
    /// 4, so each needs at least five entries.
    /// </summary>
    public GameObject[] m_obj_LargeLabel;
    public GameObject[] m_obj_SmallLabel;

    /// <summary>
    /// Label names split into full-width and half-width slots by ThreeRowLabel or FourRowLabel.
    /// Entries are appended and are not cleared in this class.
    /// </summary>
    private List<string> bigList=new List<string>();
    private List<string> smallList=new List<string>();

    /// <summary>
    /// The absolute value of its local x is added to clip sizes, offsets and positions in
    /// IconSVSetting and LobbyIconSVSetting.
    /// </summary>
    public Transform m_TrsGameListAnchor;

    /// <summary>
    /// Its aspect ratio chooses the layout branch in IconSVSetting.
    /// </summary>
    public Camera m_Camera;

    private void ChangeLobby()
    {
    }

    /// <summary>
    /// Number of icons OpenSlot left visible; IconSVSetting picks its layout case from it.
    /// </summary>
    private int nowIconNum;
    /// <summary>
    /// The order of calls matters here. m_newTopBar must be found before the two Assign methods add
    /// number animations to it, and IconLabel must create xml_file before Update first reads it. A
    /// stored DontDestroy.LobbyMode of -1 means no mode was saved, so the lobby is shown.
    /// </summary>
    private void Start()
    {
        m_newTopBar = FindObjectOfType<IG_NTopBar>();
        AssignGameJPComponent();
        AssignSpin4RichComponent();
        if (DontDestroy.LobbyMode != -1)
        {
            m_LobbyMode = (LobbyMode)DontDestroy.LobbyMode;
        }
        else
        {
            m_LobbyMode = LobbyMode.Lobby;
        }
       

        // The CRC and config downloads run as separate coroutines with no ordering between them,
        // so either can finish first.
        if (GameConfig_IG.instance.GetAssetbundleIP() != string.Empty)
            StartCoroutine(DownloadAllSceneCrc());
        else
            Debug.LogError("No get Assetbundle IP!!!!");

        if (GameConfig_IG.instance.GetAssetbundleIP() != string.Empty)
            StartCoroutine(LoadIconInformation());
        else
            Debug.LogError("No get Assetbundle IP!!!!");

        IconLabel();

        // ChoseCenter is deferred to Update so it runs only once the scroll view background
        // reaches depth 0.
        ChooseFirstCategory = true;

        // Twink_Med_return is static, so after a reload this activates the highlight of the last
        // category pressed, or entry 4 on the first run.
        CategoryOtherAll[Twink_Med_return].SetActive(true);


        m_Scroll.onMomentumMove += OnMoving;
        m_Scroll.onStoppedMoving += OnMoveStopping;

        // Free-play sessions hide the back button and go straight to fishing. If the restored mode
        // is already Fish, fishingBtn returns without doing anything.
        if (LoginStage.m_bFreePlayLogin)
        {
            //按鈕都設為不可視
            BackLobbyBtn.SetActive(false);

            fishingBtn();
        }
    }

    #region Update

    private void Update()
    {
        // Runs ChoseCenter once, on the first frame where the shared background panel has depth 0;
        // until then the flag stays set and the check repeats every frame.
        if (ChooseFirstCategory == true)
        {
            if (LobbyMachineIconScrollView.MonoRef.m_background.depth == 0)
            {
                ChoseCenter();

                // b_AllGameOpen starts false; when it is true, the All view and AllGameMode
                // replace the category ChoseCenter just applied.
                if (b_AllGameOpen)
                {
                    CategoryName = "All";
                    OpenSlot("All");
                    AllGameMode();
                }

                ChooseFirstCategory = false;
            }
        }

        if (LoadIconLabel == true)
        {
            // When the request finishes with an error, the else branch logs it. LoadIconLabel
            // stays true, so the same finished request is checked and logged again on every frame.
            if (xml_file.isDone == true)
            {
                if (xml_file.isDone == true && xml_file.error == null)
                {
                    // LoadIconLabel is cleared only after a successful download, so the label file is read
                    // and applied once.
                    LoadIconLabel = false;
                    try
                    {
                        string value = xml_file.text;
                        // Drops any text before the <IconLabel> root. If that tag is absent,
                        // IndexOf gives -1 and Substring throws; the catch logs the stack trace,
                        // and there is no retry because LoadIconLabel is already false.
                        value = value.Substring(value.IndexOf("<IconLabel>"));
                        m_xml.LoadXml(value);
                        ChangeLabel();
                        Debug.LogError("Load IconLabel.xml success.");
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError("IconLabel.xml parse fail: " + e.StackTrace);
                    }
                }
                else
                {
                    Debug.LogError("IconLabel.xml read error![" + xml_file.error + "]");
                }
            }
        }

        // Applies the per-category layout only after OpenSlot has set ReSetSVPosition and the
        // scroll view has stopped. Clearing the flag first makes this a single pass per filter.
        if (ScrollViewMoving == false && ReSetSVPosition == true)
        {
            ReSetSVPosition = false;
            // Each non-lobby category passes cellWidth 0.75, which IconSVSetting uses only in its
            // four-icon and default cases. A CategoryName outside these cases skips the layout but
            // still reaches ReturnGridIcon.
            switch (CategoryName)
            {
                case "Lobby":
                    LobbyIconSVSetting();
                    break;
                case "Slot":
                    IconSVSetting(0.75f);
                    break;
                case "Multi":
                    IconSVSetting(0.75f);
                    break;
                case "Casino":
                    IconSVSetting(0.75f);
                    break;
                case "Arcade":
                    IconSVSetting(0.75f);
                    break;
                case "Fish":
                    IconSVSetting(0.75f);
                    break;
            }
            /* Invoke不準確，其他地方會呼叫ReturnGridIcon(), 有可能會被覆蓋掉，因此必須立即呼叫
            */
            LobbyMachineIconScrollView.MonoRef.ReturnGridIcon();
           
        }
    }
    #endregion


    #region Load IconInformation

    /// <summary>
    /// Fetches the remote lobby config into the static Icon_xml, then builds the label layout and
    /// the optional live-game setup from it. The _FreePlay file is requested only when the config
    /// enables free-player mode and this session logged in as free play.
    /// </summary>
    private IEnumerator LoadIconInformation()
    {
        string sAssetbundleIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" + GameConfig_IG.instance.GetAssetbundlePort();
        string sAssetbundleFolder = GameConfig_IG.instance.GetAssetbundleFolder();
        string m_sUrl = "http://" + sAssetbundleIP_Port + "/" + sAssetbundleFolder + "/IGLobbyMobileVersion2.xml";
        if (GameConfig_IG.instance.IsFreePlayerMode() && LoginStage.m_bFreePlayLogin)
            m_sUrl = "http://" + sAssetbundleIP_Port + "/" + sAssetbundleFolder + "/IGLobbyMobileVersion2_FreePlay.xml";

        // Random.Range with int arguments excludes the upper bound, so the suffix runs from 100000
        // to 999998. This makes each request URL differ, for example
        // IGLobbyMobileVersion2.xml?483920.
        int iRandNum = UnityEngine.Random.Range(100000, 999999);
        string request_url = m_sUrl + "?" + iRandNum.ToString();

        WWW www = new WWW(request_url);
        yield return www;

        try
        {
            // A network error is not logged, and Icon_xml keeps its earlier value. After OnDestroy
            // that value is null, so OpenSlot then hides every icon.
            if (www.error == null)
            {
                Icon_xml = new XmlDocument();
                // A null XmlResolver keeps the parser from fetching external DTDs or entities.
                Icon_xml.XmlResolver = null;
                Icon_xml.LoadXml(www.text);
                //加載資料成功
                Icon_State();
                // IconPosition runs before the EvLiveHeader check. An exception inside it, such as
                // a non-numeric Sort, lands in the catch below, and the live setup is then
                // skipped.
                IconPosition();

                if (Icon_xml.SelectSingleNode("/IGGameConfig/EvLiveHeader") != null)
                {
                    XmlNode Icon_Temp = Icon_xml.SelectSingleNode("/IGGameConfig/EvLiveHeader");
                    Debug.Log(Icon_Temp.InnerText);
                    header = Icon_Temp.InnerText;
                    Debug.Log(header);
                    // Both EVGame calls use the logged-in user name, so ClientNetwork's user
                    // client must already be set when this download completes.
                    EVGame.Instance.Create(true, ClientNetwork.Instance.m_userClient.userName);
                    EVGame.Instance.LiveProvider(ClientNetwork.Instance.m_userClient.userName);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Load IGLobbyMobileVersion2.xml is fail!!!!!: " + e);
        }
    }

    /// <summary>
    /// Reads two optional parts of Icon_xml. IsOnlyFish toggles GameLable. Each LabelOption child
    /// whose Open text is "1" and which also has a Sort is added to listmenu; a missing Open or
    /// Sort, or any other Open value, leaves that label out. Five label kinds are checked once each
    /// per call, and the resulting count picks the row split in ThreeRowLabel.
    /// </summary>
    public void IconPosition()
    {
        Debug.Log("IconPosition");
        XmlNode IsOnlyFish_Node = Icon_xml.SelectSingleNode("/IGGameConfig/IsOnlyFish");
        if (IsOnlyFish_Node != null)
        {
            Debug.Log("Only Fish");
            string OnlyFish = string.Empty;
            OnlyFish = IsOnlyFish_Node.InnerText;
            // Only the exact text "1" hides the row; any other text, such as "true" or " 1", shows
            // it.
            if (OnlyFish == "1")
            {
                GameLable.SetActive(false);
            }
            else {
                GameLable.SetActive(true);
            }
        }

        Debug.Log("LableOption");

        string PathType = "/IGGameConfig/LabelOption";
        XmlNode GameConfig_Node = Icon_xml.SelectSingleNode(PathType);
        if (GameConfig_Node != null)
        {
            if (GameConfig_Node.SelectSingleNode("Label_Multi") != null)
            {
                XmlNode Game_Icon = GameConfig_Node.SelectSingleNode("Label_Multi");
                if (Game_Icon.SelectSingleNode("Open") != null)
                {
                    XmlNode JackpotCheck = Game_Icon.SelectSingleNode("Open");
                    if (JackpotCheck.InnerText == "1")
                    {
                        if (Game_Icon.SelectSingleNode("Sort") != null)
                        {
                            XmlNode ShowSort = Game_Icon.SelectSingleNode("Sort");
                            // int.Parse throws on non-numeric Sort text. The exception escapes to
                            // LoadIconLabel's caller, LoadIconInformation, whose catch logs it,
                            // and the labels after this one are not read.
                            listmenu.Add("Multi", int.Parse(ShowSort.InnerText));
                        }
                    }
                    else {
                        Debug.Log("Multi close");
                    }
                }
            }

            if (GameConfig_Node.SelectSingleNode("Label_Single") != null)
            {
                XmlNode Game_Icon = GameConfig_Node.SelectSingleNode("Label_Single");
                if (Game_Icon.SelectSingleNode("Open") != null)
                {
                    XmlNode JackpotCheck = Game_Icon.SelectSingleNode("Open");
                    if (JackpotCheck.InnerText == "1")
                    {
                        if (Game_Icon.SelectSingleNode("Sort") != null)
                        {
                            XmlNode ShowSort = Game_Icon.SelectSingleNode("Sort");
                            listmenu.Add("Single", int.Parse(ShowSort.InnerText));
                        }
                    }
                    else {
                        Debug.Log("Single close");
                    }
                }
            }

            if (GameConfig_Node.SelectSingleNode("Label_Live") != null)
            {
                XmlNode Game_Icon = GameConfig_Node.SelectSingleNode("Label_Live");
                if (Game_Icon.SelectSingleNode("Open") != null)
                {
                    XmlNode JackpotCheck = Game_Icon.SelectSingleNode("Open");
                    if (JackpotCheck.InnerText == "1")
                    {
                        if (Game_Icon.SelectSingleNode("Sort") != null)
                        {
                            XmlNode ShowSort = Game_Icon.SelectSingleNode("Sort");
                            listmenu.Add("Live", int.Parse(ShowSort.InnerText));
                        }
                    }
                    else {
                        Debug.Log("Live close");
                    }
                }
            }
            Debug.Log("Slot");
            if (GameConfig_Node.SelectSingleNode("Label_Slot") != null)
            {
                XmlNode Game_Icon = GameConfig_Node.SelectSingleNode("Label_Slot");
                if (Game_Icon.SelectSingleNode("Open") != null)
                {
                    XmlNode JackpotCheck = Game_Icon.SelectSingleNode("Open");
                    if (JackpotCheck.InnerText == "1")
                    {
                        if (Game_Icon.SelectSingleNode("Sort") != null)
                        {
                            XmlNode ShowSort = Game_Icon.SelectSingleNode("Sort");
                            listmenu.Add("Slot", int.Parse(ShowSort.InnerText));
                        }
                    }
                    else
                    {
                        Debug.Log("Slot close");
                    }
                }
            }
            Debug.Log("Fishing");
            if (GameConfig_Node.SelectSingleNode("Label_Fishing") != null)
            {
                XmlNode Game_Icon = GameConfig_Node.SelectSingleNode("Label_Fishing");
                if (Game_Icon.SelectSingleNode("Open") != null)
                {
                    XmlNode JackpotCheck = Game_Icon.SelectSingleNode("Open");
                    if (JackpotCheck.InnerText == "1")
                    {
                        if (Game_Icon.SelectSingleNode("Sort") != null)
                        {
                            XmlNode ShowSort = Game_Icon.SelectSingleNode("Sort");
                            listmenu.Add("Fishing", int.Parse(ShowSort.InnerText));
                        }
                    }
                    else
                    {
                        Debug.Log("Fishing close");
                    }
                }
            }
     
            Debug.Log("abc : "+listmenu.lenght());

            Debug.Log("OpenLabel");

        }

        // Runs even when there is no LabelOption node, using whatever listmenu already holds.
        ThreeRowLabel(listmenu.lenght());
    }

    /// <summary>
    /// Splits the enabled labels into big and small slots by their count, taking names in listmenu
    /// position order. 3 labels are all large. 4 puts positions 0-1 large and 2-3 small. 5 puts
    /// position 0 large and 1-4 small. 6 makes all of them small. Any other count logs an error and
    /// adds nothing, but SetActive still runs on the lists as they are.
    /// </summary>
    private void ThreeRowLabel(int totalLabel)
    {
        switch (totalLabel)
        {
            case 3:
                for (int i = 0; i < listmenu.lenght(); i++)
                {
                    bigList.Add(listmenu.getNameByPos(i));
                }

                break;
            case 4:

                for (int i = 0; i < listmenu.lenght() - 2; i++)
                {
                    bigList.Add(listmenu.getNameByPos(i));
                }
                for (int i = 2; i < listmenu.lenght(); i++)
                {
                    smallList.Add(listmenu.getNameByPos(i));
                }

                break;
            case 5:

                bigList.Add(listmenu.getNameByPos(0));

                for (int i = 1; i < listmenu.lenght(); i++)
                {
                    smallList.Add(listmenu.getNameByPos(i));
                }

                break;
            case 6:

                for (int i = 0; i < listmenu.lenght(); i++)
                {
                    smallList.Add(listmenu.getNameByPos(i));
                }

                break;
            default:
                Debug.LogError("最少開三個label,最多開六個label");
                break;
        }

        SetActive();
    }


    /// <summary>
    /// Activates each chosen label and places it. Large labels stack downward from y 0 in steps of
    /// -0.45. Small labels start below the last large row and alternate x between +0.22 for even
    /// indexes and -0.22 for odd ones; from the third small label on they use twice the starting y.
    /// Example with five labels: one large label at (0, 0), then tempPosY is -0.45, so the small
    /// labels land at (0.22, -0.45), (-0.22, -0.45), (0.22, -0.9) and (-0.22, -0.9).
    /// </summary>
    private void SetActive()
    {
        for (int i = 0; i < bigList.Count; i++)
        {
            switch (bigList[i])
            {
                case "Multi":
                    m_obj_LargeLabel[0].SetActive(true);
                    m_obj_LargeLabel[0].transform.localPosition = new Vector3(0,0+(-0.45f*i), 0);
                    break;
                case "Single":
                    m_obj_LargeLabel[1].SetActive(true);
                    m_obj_LargeLabel[1].transform.localPosition = new Vector3(0, 0+(-0.45f * i), 0);
                    break;
                case "Live":
                    m_obj_LargeLabel[2].SetActive(true);
                    m_obj_LargeLabel[2].transform.localPosition = new Vector3(0, 0+(-0.45f * i), 0);
                    break;
                case "Slot":
                    m_obj_LargeLabel[3].SetActive(true);
                    m_obj_LargeLabel[3].transform.localPosition = new Vector3(0, 0+(-0.45f * i), 0);
                    break;
                case "Fishing":
                    m_obj_LargeLabel[4].SetActive(true);
                    m_obj_LargeLabel[4].transform.localPosition = new Vector3(0, 0+(-0.45f * i), 0);
                    break;
            }
        }

        float tempPosY = (bigList.Count)*(-0.45f);
        for (int i = 0; i < smallList.Count; i++)
        {
             float tempPosX;
            int tempPosY2;

            if (i % 2 == 0)
            {                
                tempPosX = 2.2f* 1f/10;
            }
            else {               
                tempPosX = -2.2f * 1f / 10;
                
            }

            // 0 for the first pair of small labels and 1 from the third one on, which doubles the
            // y offset for the second row.
            tempPosY2 = i > 1 ? 1 : 0;

            

            switch (smallList[i])
            {
                case "Multi":
                    m_obj_SmallLabel[0].SetActive(true);
                    m_obj_SmallLabel[0].transform.localPosition = new Vector3(tempPosX, tempPosY*(1+tempPosY2), 0);
                    break;
                case "Single":
                    m_obj_SmallLabel[1].SetActive(true);
                    m_obj_SmallLabel[1].transform.localPosition = new Vector3(tempPosX, tempPosY*(1+tempPosY2), 0);
                    break;
                case "Live":
                    m_obj_SmallLabel[2].SetActive(true);
                    m_obj_SmallLabel[2].transform.localPosition = new Vector3(tempPosX, tempPosY*(1+tempPosY2), 0);
                    break;
                case "Slot":
                    m_obj_SmallLabel[3].SetActive(true);
                    m_obj_SmallLabel[3].transform.localPosition = new Vector3(tempPosX, tempPosY*(1+tempPosY2), 0);
                    break;
                case "Fishing":
                    m_obj_SmallLabel[4].SetActive(true);
                    m_obj_SmallLabel[4].transform.localPosition = new Vector3(tempPosX, tempPosY*(1+tempPosY2), 0);
                    break;
            }
        }
    }

    /// <summary>
    /// Same split-and-place flow as ThreeRowLabel, but its cases are keyed to counts 4 to 7 and
    /// FourRow_SetActive does the placing. 4 makes every label large. 5 sends positions 0-2 to
    /// bigList and positions 2-4 to smallList. 6 gives one large and five small. 7 makes all of
    /// them small.
    /// </summary>
    private void FourRowLabel(int totalLabel)
    {
        switch (totalLabel)
        {
            case 4:
                for (int i = 0; i < listmenu.lenght(); i++)
                {
                    bigList.Add(listmenu.getNameByPos(i));
                }

                break;
            case 5:

                for (int i = 0; i < listmenu.lenght() - 2; i++)
                {
                    bigList.Add(listmenu.getNameByPos(i));
                }
                for (int i = 2; i < listmenu.lenght(); i++)
                {
                    smallList.Add(listmenu.getNameByPos(i));
                }

                break;
            case 6:

                bigList.Add(listmenu.getNameByPos(0));

                for (int i = 1; i < listmenu.lenght(); i++)
                {
                    smallList.Add(listmenu.getNameByPos(i));
                }

                break;
            case 7:

                for (int i = 0; i < listmenu.lenght(); i++)
                {
                    smallList.Add(listmenu.getNameByPos(i));
                }

                break;
            default:
                Debug.LogError("最少開三個label,最多開六個label");
                break;
        }

        FourRow_SetActive();
    }

    /// <summary>
    /// Uses the same offsets as SetActive: large rows 0.45 apart starting at y 0, then small labels
    /// at x ±0.22 below them, with the third and later small labels at twice the first small row's
    /// y.
    /// </summary>
    private void FourRow_SetActive()
    {
        for (int i = 0; i < bigList.Count; i++)
        {
            switch (bigList[i])
            {
                case "Multi":
                    m_obj_LargeLabel[0].SetActive(true);
                    m_obj_LargeLabel[0].transform.localPosition = new Vector3(0, 0 + (-0.45f * i), 0);
                    break;
                case "Single":
                    m_obj_LargeLabel[1].SetActive(true);
                    m_obj_LargeLabel[1].transform.localPosition = new Vector3(0, 0 + (-0.45f * i), 0);
                    break;
                case "Live":
                    m_obj_LargeLabel[2].SetActive(true);
                    m_obj_LargeLabel[2].transform.localPosition = new Vector3(0, 0 + (-0.45f * i), 0);
                    break;
                case "Slot":
                    m_obj_LargeLabel[3].SetActive(true);
                    m_obj_LargeLabel[3].transform.localPosition = new Vector3(0, 0 + (-0.45f * i), 0);
                    break;
                case "Fishing":
                    m_obj_LargeLabel[4].SetActive(true);
                    m_obj_LargeLabel[4].transform.localPosition = new Vector3(0, 0 + (-0.45f * i), 0);
                    break;
            }
        }

        float tempPosY = (bigList.Count) * (-0.45f);
        for (int i = 0; i < smallList.Count; i++)
        {
            float tempPosX;
            int tempPosY2;

            if (i % 2 == 0)
            {
                tempPosX = 2.2f * 1f / 10;
            }
            else
            {
                tempPosX = -2.2f * 1f / 10;

            }

            tempPosY2 = i > 1 ? 1 : 0;



            switch (smallList[i])
            {
                case "Multi":
                    m_obj_SmallLabel[0].SetActive(true);
                    m_obj_SmallLabel[0].transform.localPosition = new Vector3(tempPosX, tempPosY * (1 + tempPosY2), 0);
                    break;
                case "Single":
                    m_obj_SmallLabel[1].SetActive(true);
                    m_obj_SmallLabel[1].transform.localPosition = new Vector3(tempPosX, tempPosY * (1 + tempPosY2), 0);
                    break;
                case "Live":
                    m_obj_SmallLabel[2].SetActive(true);
                    m_obj_SmallLabel[2].transform.localPosition = new Vector3(tempPosX, tempPosY * (1 + tempPosY2), 0);
                    break;
                case "Slot":
                    m_obj_SmallLabel[3].SetActive(true);
                    m_obj_SmallLabel[3].transform.localPosition = new Vector3(tempPosX, tempPosY * (1 + tempPosY2), 0);
                    break;
                case "Fishing":
                    m_obj_SmallLabel[4].SetActive(true);
                    m_obj_SmallLabel[4].transform.localPosition = new Vector3(tempPosX, tempPosY * (1 + tempPosY2), 0);
                    break;
            }
        }
    }
    #endregion

    #region Crc32
    /// <summary>
    /// Downloads the CLZF2-compressed scene CRC table, decompresses it, converts the bytes to a
    /// string and parses it into the static Crc_xml. A failed download is not logged.
    /// </summary>
    private IEnumerator DownloadAllSceneCrc()
    {
        string sAssetbundleIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" + GameConfig_IG.instance.GetAssetbundlePort();
        string sAssetbundleFolder = GameConfig_IG.instance.GetAssetbundleFolder();//returndev資料夾會自動匹配

        // The MB_VERSION folder in the path means each build version requests its own table; the
        // random query works as in LoadIconInformation.
        string m_sUrl = "http://" + sAssetbundleIP_Port + "/" + sAssetbundleFolder + "/" + lannelio.Version.MB_VERSION + "/_AllSceneCrc.bin";
        int iRandNum = UnityEngine.Random.Range(100000, 999999);
        string request_url = m_sUrl + "?" + iRandNum.ToString();

        www2 = new WWW(request_url);
        yield return www2;

        try
        {
            if (www2.error == null && www2 != null)
            {
                byte[] decompressText = CLZF2.Decompress(www2.bytes);
                string xmlString = IG_StringConvert.GetString(decompressText);
                // Cuts off any text before <IGGameConfig>. If that tag is missing, Substring
                // throws, the catch logs it, and Crc_xml keeps its earlier value.
                xmlString = xmlString.Substring(xmlString.IndexOf("<IGGameConfig>"));
                Crc_xml = new XmlDocument();
                Crc_xml.XmlResolver = null;
                Crc_xml.LoadXml(xmlString);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Load _AllSceneCrc.bin is fail!!!!!: " + e);
        }
    }
    #endregion
    /// <summary>
    /// Adds Icon.Length to the shared static iG_IconControl.Icon_Total_sum, one increment per icon.
    /// Each successful config load adds the count again.
    /// </summary>
    private void Icon_State()
    {
        for (int i = 0; i < Icon.Length; i++)
        {
            iG_IconControl.Icon_Total_sum++;
        }
    }

    private void ShowCategoryIcon()
    {
    }

    //要先選定先開啟的頁面是哪種category
    ////---------------------------------------------------
    private void ChoseCenter()
    {
        // Applies m_LobbyMode. It shows the game label row only in Lobby, shows the back button in
        // the other modes unless the session is free play, filters the icons, stores the mode
        // number in DontDestroy.LobbyMode and swaps the background texture. The stored numbers
        // equal the LobbyMode ordinals (for example, Fish stores 1), so the next Start restores
        // the same mode.
        CategoryName = m_LobbyMode.ToString();

        Debug.Log("CategoryName : " + CategoryName);

        switch (CategoryName)
        {
            case "Lobby":
                GameLabel.SetActive(true);
                BackLobbyBtn.SetActive(false);
                OpenSlot("Lobby");
                DontDestroy.LobbyMode = 0;
                BackGroud.GetComponent<UITexture>().mainTexture = BgTexture[0];
                break;
            case "Slot":
                GameLabel.SetActive(false);

                if (!LoginStage.m_bFreePlayLogin)
                {
                    BackLobbyBtn.SetActive(true);
                }
                OpenSlot("Slot");
                DontDestroy.LobbyMode = 2;
                BackGroud.GetComponent<UITexture>().mainTexture = BgTexture[1];
                break;
            case "Multi":
                GameLabel.SetActive(false);

                if (!LoginStage.m_bFreePlayLogin)
                {
                    BackLobbyBtn.SetActive(true);
                }
                OpenSlot("Multi");
                DontDestroy.LobbyMode = 3;
                BackGroud.GetComponent<UITexture>().mainTexture = BgTexture[2];
                break;
            case "Arcade":
                GameLabel.SetActive(false);

                if (!LoginStage.m_bFreePlayLogin)
                {
                    BackLobbyBtn.SetActive(true);
                }
                OpenSlot("Arcade");
                DontDestroy.LobbyMode = 4;
                BackGroud.GetComponent<UITexture>().mainTexture = BgTexture[3];
                break;
            case "Casino":
                GameLabel.SetActive(false);

                if (!LoginStage.m_bFreePlayLogin)
                {
                    BackLobbyBtn.SetActive(true);
                }
                OpenSlot("Casino");
                DontDestroy.LobbyMode = 5;
                BackGroud.GetComponent<UITexture>().mainTexture = BgTexture[4];
                break;
            case "Fish":
                GameLabel.SetActive(false);

                if (!LoginStage.m_bFreePlayLogin)
                {
                    BackLobbyBtn.SetActive(true);
                }
                OpenSlot("Fish");
                DontDestroy.LobbyMode = 1;
                BackGroud.GetComponent<UITexture>().mainTexture = BgTexture[5];
                break;
            default:
                Debug.Log("not all");
                break;
        }

    }
    ////---------------------------------------------------

    ////---------------------------------------------------
    private void OpenSlot(string categoryname)
    {
        // An icon is shown only when Icon_xml has a Game node whose Name attribute equals the
        // icon's GameObject name and whose child element named after the category reads 1.
        // Example: in Slot mode, a node containing <Slot>1</Slot> shows the icon, while 0, another
        // number or no Slot child hides it. Before Icon_xml has loaded, every visited icon is
        // hidden.
        string temp = string.Empty;
        // The loop stops one short of Icon.Length, so the last Icon entry is neither shown nor
        // hidden by this method.
        for (int i = 0; i < Icon.Length - 1; i++)
        {
            bool show = false;//顯示開關
            int category_sw = 0;//暫時存放遊戲所屬label状態值
            iG_IconControl icon = Icon[i].GetComponent<iG_IconControl>();
            int k = icon.Category_type.Count;
            // Each icon is first reset to its normal state, then moved back to the download state
            // if it was downloading, before its visibility is decided.
            icon.Normal_State();
            if (icon.GameIconState.ToString() == "Icon_downloading")
            {
                icon.Download_State();
            }

            if (Icon_xml != null && Icon_xml.SelectSingleNode("/IGGameConfig/Game[@Name ='" + Icon[i].name + "']") != null)
            {
                XmlNode Game_Icon = Icon_xml.SelectSingleNode("/IGGameConfig/Game[@Name ='" + Icon[i].name + "']");

                switch (categoryname)
                {
                    case "Lobby":
                        temp = "Lobby";
                        break;
                    case "Slot":
                        temp = "Slot";
                        break;
                    case "Multi":
                        temp = "Multi";
                        break;
                    case "Arcade":
                        temp = "Arcade";
                        break;
                    case "Casino":
                        temp = "Casino";
                        break;
                    case "Fish":
                        temp = "Fish";
                        break;
                    default:
                        temp = "none";
                        Debug.Log("not find");
                        break;
                }

                if (Game_Icon.SelectSingleNode(temp) != null)
                {
                    XmlNode JackpotCheck = Game_Icon.SelectSingleNode(temp);

                    if (JackpotCheck == null)
                    {
                        Debug.LogError("Label is null!!!");
                    }
                    else
                    {
                        // int.Parse throws on non-numeric text, and nothing in OpenSlot catches
                        // the exception.
                        category_sw = int.Parse(JackpotCheck.InnerText);
                    }
                }
                if (category_sw == 1)
                {
                    show = true;
                }
            }

            if (show == true)
            {

                // Icon_Sort is written as the local x, and y is set to 0, before both grids are
                // repositioned after the loop.
                Icon[i].transform.localPosition = new Vector3(icon.Icon_Sort, 0f, Icon[i].transform.localPosition.z);
                Icon[i].GetComponent<BoxCollider2D>().enabled = true;
                icon.GameState(Icon[i].name);

                // The icon named "99_EV" skips the LobbyGameBtn reset and the icon download.
                if (Icon[i].name != "99_EV")
                {
                    Icon[i].GetComponent<LobbyGameBtn>().m_bInitGameState = false;
                    icon.DownloadIcon();
                }
                OpenIconList.Add(i);
            }
            else {
                // Hidden icons are moved to x 99999 plus their index, which gives each one a
                // distinct far-off position. Their collider and sprite are turned off, so they are
                // neither drawn nor clickable.
                Icon[i].transform.localPosition = new Vector3(99999 + i, Icon[i].transform.localPosition.y, Icon[i].transform.localPosition.z);
                Icon[i].GetComponent<BoxCollider2D>().enabled = false;
                Icon[i].GetComponent<UISprite>().enabled = false;
                //不能干擾new icon跟maintenence動畫
                icon.Close_All();
            }
            icon = null;
            temp = string.Empty;
        }

        // Setting ReSetSVPosition lets Update apply the per-category scroll layout once scrolling
        // stops. Sprites of visible icons are enabled only here, after every hidden icon has been
        // switched off.
        nowIconNum = OpenIconList.Count;
        ReSetSVPosition = true;
        for (int i = 0; i < nowIconNum; i++)
        {
            int x = OpenIconList[i];
            Icon[x].GetComponent<UISprite>().enabled = true;
            TweenScale_start(Icon[x]);
        }
        LobbyMachineIconScrollView.MonoRef.m_machineIcon.GetComponent<UIGrid>().Reposition();
        LobbyMachineIconScrollView.MonoRef.m_machineIcon2.GetComponent<UIGrid>().Reposition();
        // Cleared so the next OpenSlot call starts with an empty list.
        OpenIconList.Clear();
    }
    ////---------------------------------------------------

    ////---------------------------------------------------
    private void NoCategoryMode()
    {
        // Moves this category bar to x 99999 and hides the first icon scroll. It then raises the
        // second panel to depth 4, starts the download of every Icon2 entry and repositions the
        // second grid.
        gameObject.transform.localPosition = new Vector3(99999, 0, 0);
        IconScroll.SetActive(false);
        IconScroll2.GetComponent<UIPanel>().depth = 4;
        for (int i = 0; i < Icon2.Length; i++)
        {
            iG_IconControl icon = Icon2[i].GetComponent<iG_IconControl>();
            icon.DownloadIcon();
            icon = null;
        }
        LobbyMachineIconScrollView.MonoRef.m_machineIcon2.GetComponent<UIGrid>().Reposition();
    }
    ////---------------------------------------------------

    ////---------------------------------------------------
    private void SGOceanKingMode()
    {
        // Hides the category bar and first scroll the same way NoCategoryMode does, without
        // touching Icon2.
        gameObject.transform.localPosition = new Vector3(99999, 0, 0);
        IconScroll.SetActive(false);
        IconScroll2.GetComponent<UIPanel>().depth = 4;
    }
    ////---------------------------------------------------

    ////---------------------------------------------------
    private void AllGameMode()
    {
        // Moves the category bar to x 99999 and puts the shared icon scroll view at (-77, 8.36)
        // with panel depth 3. Setting repositionNow makes its UIGrid re-lay out on the grid's next
        // update.
        gameObject.transform.localPosition = new Vector3(99999, 0, 0);
        LobbyMachineIconScrollView.MonoRef.m_IconScrollView.transform.localPosition = new Vector3(-77f, 8.36f, 0f);
        LobbyMachineIconScrollView.MonoRef.m_IconScrollView.GetComponent<UIPanel>().depth = 3;
        LobbyMachineIconScrollView.MonoRef.m_machineIcon.GetComponent<UIGrid>().repositionNow = true;
    }
    ////---------------------------------------------------

    //遊戲類型 標籤 XML
    #region IconLabel
    private void IconLabel()
    {
        // Starts loading IconLabel.xml for Update to poll. Web, editor, Android and iOS builds
        // read it from StreamingAssets; other players read Message/IconLabel.xml from the folder
        // above the data folder.
        m_xml = new XmlDocument();
        m_xml.XmlResolver = null;

        string IconLabel;
        if (Application.isWebPlayer)
        {
            IconLabel = Application.streamingAssetsPath + "/Message/IconLabel.xml";
        }
        else if (Application.isEditor)
        {
            IconLabel = Application.streamingAssetsPath + "/Message/IconLabel.xml";
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IconLabel = Application.streamingAssetsPath + "/Message/IconLabel.xml";
        }
        else
        {
            IconLabel = Application.dataPath + "/../Message/IconLabel.xml";
        }

        if (!Application.isWebPlayer && Application.platform != RuntimePlatform.Android)
        {
            xml_file = new WWW("file://" + IconLabel);

        }
        else
        {
            xml_file = new WWW(IconLabel);
        }
    }

    /// <summary>
    /// Writes each icon's caption from IconLabel.xml: the Name child of the Game node whose Name
    /// attribute matches the icon goes into the UILabel on Icon_list entry 14. Icons without a
    /// matching node or Name child keep their current text. Matched icons need at least fifteen
    /// Icon_list entries.
    /// </summary>
    private void ChangeLabel()
    {
        if (m_xml != null)
        {
            for (int i = 0; i < Icon.Length; i++)
            {
                string PathType = "/IconLabel/Game[@Name='" + Icon[i].name;
                if (m_xml.SelectSingleNode(PathType + "']") != null)
                {
                    XmlNode Temp_node = m_xml.SelectSingleNode(PathType + "']");
                    if (Temp_node.SelectSingleNode("Name") != null)
                    {
                        XmlNode Label = Temp_node.SelectSingleNode("Name");
                        string temp_Line = Label.InnerText;
                        iG_IconControl icon = Icon[i].GetComponent<iG_IconControl>();
                        UILabel temp_txt = icon.Icon_list[14].GetComponent<UILabel>();
                        temp_txt.text = temp_Line;
                    }
                }
            }
        }
        else {
            Debug.LogError("IconLabel.xml is null!");
            DebugConsole.LogError("IconLabel.xml is null!");
        }
    }
	#endregion

    /// <summary>
    /// For each ThemdID value, LobbyGameDef converts the enum name to a file name, and the icon
    /// with that GameObject name is looked up. The first match that has a jackpot object registers
    /// that object's child IG_NumberAnimation in the top bar's m_iIDMapNumAni, keyed by the id, and
    /// the inner loop stops. Ids with no matching icon or no jackpot object are skipped.
    /// </summary>
    private void AssignGameJPComponent()
    {
        foreach (int id in Enum.GetValues(typeof(ClientNetwork.ThemdID)))
        {
            for (int i = 0; i < Icon.Length; i++)
            {
                if (Icon[i].name == LobbyGameDef.Instance.GetFileNamesByGameName(Enum.GetName(typeof(ClientNetwork.ThemdID), id)))
                {
                    iG_IconControl temp_script = Icon[i].GetComponent<iG_IconControl>();
                    GameObject m_GameObjectJP = temp_script.GetGameOJPbject();
                    // Unity's bool conversion treats a destroyed object as false, just like null.
                    if (m_GameObjectJP)
                    {
                        m_newTopBar.m_iIDMapNumAni.Add(id, m_GameObjectJP.GetComponentInChildren<IG_NumberAnimation>());
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registers the child IG_NumberAnimation of every icon that has an S4R object, in Icon order,
    /// in the top bar's m_vecNumAniS4r list.
    /// </summary>
    private void AssignSpin4RichComponent()
    {
        for (int i = 0; i < Icon.Length; i++)
        {
            iG_IconControl temp_script = Icon[i].GetComponent<iG_IconControl>();
            GameObject m_GameObjectspin4rich = temp_script.GetS4RGameObject();
            if (m_GameObjectspin4rich)
            {
                m_newTopBar.m_vecNumAniS4r.Add(m_GameObjectspin4rich.GetComponentInChildren<IG_NumberAnimation>());
            }
        }
    }

    /// <summary>
    /// 切換種類音效的播放
    /// </summary>
    /// <param name="RL"></param>
    private void CategoryShift(int RL)
    {
        // Plays the category click sound only when SoundManager exists and the clip is found. RL,
        // an index into CategoryOtherAll, then goes into both static highlight fields before the
        // fade-out starts. Callers pass Slot 0, Multi 1, Arcade 2, Casino 3 and Fish 4, and Lobby
        // also passes 2.
        if (SoundManager.Instance() != null)
        {
            AudioClip audiosource = SoundManager.Instance().GetSoundFromDic(IG_ResourceLoad.CATEGORY_DEF_BTN_CLICKED);

            if (audiosource != null)
            {
                SoundManager.Instance().PlaySoundByOrder(audiosource, 0f, false);
            }
        }
        
        Twink_Med = RL;
        Twink_Med_return = RL;
        StartCoroutine(TweenPlayLeave());
    }

    /// <summary>
    /// Disables this object's collider, shows Twink_object, and leaves only the CategoryOtherAll
    /// entry at Twink_Med active, so Twink_Med must already hold a valid index.
    /// </summary>
    public void Shfit_Over()
    {
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        Twink_object.SetActive(true);
        for (int i = 0; i < CategoryOtherAll.Length; i++)
        {
            CategoryOtherAll[i].SetActive(false);
        }
        CategoryOtherAll[Twink_Med].SetActive(true);
    }

    /// <summary>
    /// 當切換類型時讓物件消失
    /// </summary>
    /// <returns></returns>
    private IEnumerator TweenPlayLeave()
    {
        // Every icon's scale tween is set to shrink from 0.003125 to 0 and its alpha to fade from
        // 1 to 0, but only active icons play. PlayForward sets the direction, and ResetToBeginning
        // then restarts the tween from its from value.
        for (int i = 0; i < Icon.Length; i++)
        {
            TweenScale Temp_thing = Icon[i].GetComponent<TweenScale>();
            Temp_thing.from = new Vector3(3.125f / 1000, 3.125f / 1000, 0);
            Temp_thing.to = new Vector3(0f, 0f, 0f);
            TweenAlpha Temp_Alpha = Icon[i].GetComponent<TweenAlpha>();
            Temp_Alpha.from = 1f;
            Temp_Alpha.to = 0f;
            if (Icon[i].activeSelf == true)
            {
                Temp_thing.enabled = true;
                Temp_thing.PlayForward();
                Temp_thing.ResetToBeginning();
                Temp_Alpha.enabled = true;
                Temp_Alpha.PlayForward();
                Temp_Alpha.ResetToBeginning();
            }
        }

        #region change label animation

        // Labels use the same fade but shrink from scale 0.22; only active labels play.
        for (int i = 0; i < m_obj_LargeLabel.Length; i++)
        {
            TweenScale Temp_thing = m_obj_LargeLabel[i].GetComponent<TweenScale>();
            Temp_thing.from = new Vector3(22f / 100, 22f / 100, 0);
            Temp_thing.to = new Vector3(0f, 0f, 0f);
            TweenAlpha Temp_Alpha = m_obj_LargeLabel[i].GetComponent<TweenAlpha>();
            Temp_Alpha.from = 1f;
            Temp_Alpha.to = 0f;
            if (m_obj_LargeLabel[i].activeSelf == true)
            {
                Temp_thing.enabled = true;
                Temp_thing.PlayForward();
                Temp_thing.ResetToBeginning();
                
                Temp_Alpha.enabled = true;
                Temp_Alpha.PlayForward();
                Temp_Alpha.ResetToBeginning();
            }
        }

        for (int i = 0; i < m_obj_SmallLabel.Length; i++)
        {
            TweenScale Temp_thing = m_obj_SmallLabel[i].GetComponent<TweenScale>();
            Temp_thing.from = new Vector3(22f / 100, 22f / 100, 0);
            Temp_thing.to = new Vector3(0f, 0f, 0f);
            TweenAlpha Temp_Alpha = m_obj_SmallLabel[i].GetComponent<TweenAlpha>();
            Temp_Alpha.from = 1f;
            Temp_Alpha.to = 0f;
            if (m_obj_SmallLabel[i].activeSelf == true)
            {
                Temp_thing.enabled = true;
                Temp_thing.PlayForward();
                Temp_thing.ResetToBeginning();
                
                Temp_Alpha.enabled = true;
                Temp_Alpha.PlayForward();
                Temp_Alpha.ResetToBeginning();
            }
        }
        
        #endregion

        // The half-second wait lets the fades play before ChoseCenter re-filters for the new
        // m_LobbyMode. The from values set above are also the end points that TweenScale_start
        // plays back to.
        yield return new WaitForSeconds(.5f);
        ChoseCenter();

    }

    /// <summary>
    /// Fades an object back in by playing its tweens in reverse, from their to values toward their
    /// from values; after TweenPlayLeave that is scale 0 to 0.003125 and alpha 0.6 to 1. The first
    /// PlayReverse sets the direction, ResetToBeginning jumps to the reverse start, and the second
    /// PlayReverse plays from there. Every active label is replayed too, so label tweens restart
    /// once per icon shown.
    /// </summary>
    private void TweenScale_start(GameObject obj)
    {
        TweenScale temp = obj.GetComponent<TweenScale>();
        temp.duration = 0.3f;
        temp.enabled = true;
        temp.PlayReverse();
        temp.ResetToBeginning();
        temp.PlayReverse();
        TweenAlpha temp_2 = obj.GetComponent<TweenAlpha>();
        temp_2.to = 0.6f;
        temp_2.delay = 0f;
        temp_2.enabled = true;
        temp_2.PlayReverse();
        temp_2.ResetToBeginning();
        temp_2.PlayReverse();

        for(int i=0;i<m_obj_LargeLabel.Length;i++)
        {
            if (m_obj_LargeLabel[i].activeSelf)
            {
                TweenScale temp_3 = m_obj_LargeLabel[i].GetComponent<TweenScale>();
                temp_3.duration = 0.3f;
                temp_3.enabled = true;
                temp_3.PlayReverse();
                temp_3.ResetToBeginning();
                temp_3.PlayReverse();
                TweenAlpha temp_4 = m_obj_LargeLabel[i].GetComponent<TweenAlpha>();
                temp_4.to = 0.6f;
                temp_4.delay = 0f;
                temp_4.enabled = true;
                temp_4.PlayReverse();
                temp_4.ResetToBeginning();
                temp_4.PlayReverse();
            }
        }
        

        for (int i = 0; i < m_obj_SmallLabel.Length; i++)
        {
            if (m_obj_SmallLabel[i].activeSelf)
            {
                TweenScale temp_3 = m_obj_SmallLabel[i].GetComponent<TweenScale>();
                temp_3.duration = 0.3f;
                temp_3.enabled = true;
                temp_3.PlayReverse();
                temp_3.ResetToBeginning();
                temp_3.PlayReverse();
                TweenAlpha temp_4 = m_obj_SmallLabel[i].GetComponent<TweenAlpha>();
                temp_4.to = 0.6f;
                temp_4.delay = 0f;
                temp_4.enabled = true;
                temp_4.PlayReverse();
                temp_4.ResetToBeginning();
                temp_4.PlayReverse();
            }
        }
    }

    /// <summary>
    /// OnMoving and OnMoveStopping track the scroll view's momentum for Update's layout check.
    /// </summary>
    private void OnMoving()
    {
        ScrollViewMoving = true;
    }

    private void OnMoveStopping()
    {
        ScrollViewMoving = false;
    }

    /// <summary>
    /// Picks the grid cell width, panel clip and scroll position from the number of visible icons
    /// and the camera aspect. The aspect bands are strictly between 1.4 and 1.6, below 1.4, or
    /// anything else (1.4 exactly, 1.6 and wider), and only that last band adds the anchor offset.
    /// Example: 16:9 is about 1.78, so with two icons and the anchor at x -40 the scroll view goes
    /// to x 85 + 40 = 125.
    /// </summary>
    private void IconSVSetting(float cellWidth)
    {
        // Absolute value of the anchor's local x.
        float tempClipOffSetX = m_TrsGameListAnchor.localPosition.x; 
        if (tempClipOffSetX < 0) tempClipOffSetX *= -1;
        
        switch (nowIconNum)
        {
            case 1:
                if (m_Camera.aspect > 1.4f && m_Camera.aspect < 1.6f)
                {
                    SetGridScrollView(1.0f, new Vector3(-247.0f, -3.7f, 0),
                     new Vector4(0, 0, 972, 550), new Vector2(55f, 0), new Vector2(350.0f, 0),
                     new Vector3(-82, 7f, 0));
                }
                else if (m_Camera.aspect < 1.4f)
                {
                    SetGridScrollView(1.0f, new Vector3(-247.0f, -3.7f, 0),
                        new Vector4(0, 0, 884, 550), new Vector2(10f, 0), new Vector2(300f, 0),
                        new Vector3(-92, 7f, 0));
                }
                else
                {
                    SetGridScrollView(1.0f, new Vector3(-247.0f, -3.7f, 0),
                       new Vector4(0, 0, 1136, 550), new Vector2(-245f, 0), new Vector2(435f, 0),
                       new Vector3(247 + tempClipOffSetX, 7f, 0));
                }
                break;
            case 2:
                if (m_Camera.aspect > 1.4f && m_Camera.aspect < 1.6f)
                {
                    SetGridScrollView(1.0f, new Vector3(-247.0f, -3.7f, 0),
                        new Vector4(0, 0, 972, 550), new Vector2(-88f, 0), new Vector2(190f, 0),
                     new Vector3(61, 7f, 0));
                }
                else if (m_Camera.aspect < 1.4f)
                {
                    SetGridScrollView(1.0f, new Vector3(-247.0f, -3.7f, 0),
                             new Vector4(0, 0, 884, 550), new Vector2(-93f, 0), new Vector2(140f, 0),
                             new Vector3(12, 7f, 0));

                }
                else
                {
                    SetGridScrollView(1.0f, new Vector3(-247.0f, -3.7f, 0),
                            new Vector4(0, 0, 1136, 550), new Vector2(-84f, 0), new Vector2(270f, 0),
                            new Vector3(85 + tempClipOffSetX, 7f, 0));
                }
                break;
            case 3:
                if (m_Camera.aspect > 1.4f && m_Camera.aspect < 1.6f)
                {
                    SetGridScrollView(0.8f, new Vector3(-247.0f, -3.7f, 0),
                      new Vector4(0, 0, 972, 550), new Vector2(4f, 0), new Vector2(100f, 0),
                      new Vector3(-31, 7f, 0));
                }
                else if (m_Camera.aspect < 1.4f)
                {
                    SetGridScrollView(0.8f, new Vector3(-247.0f, -3.7f, 0),
                      new Vector4(0, 0, 884, 550), new Vector2(10f, 0), new Vector2(50f, 0),
                      new Vector3(-92, 7f, 0));
                }
                else
                {
                    SetGridScrollView(0.8f, new Vector3(-247.0f, -3.7f, 0),
                     new Vector4(0, 0, 1136, 550), new Vector2(5f, 0), new Vector2(181f, 0),
                     new Vector3(2 + tempClipOffSetX, 7f, 0));
                }
                break;
            case 4:
                if (m_Camera.aspect > 1.4f && m_Camera.aspect < 1.6f)
                {
                    SetGridScrollView(cellWidth, new Vector3(-247.0f, -3.7f, 0),
                        new Vector4(0, 0, 972, 550), new Vector2(55f, 0), new Vector2(50f, 0),
                        new Vector3(-82, 7f, 0));
                }
                else if (m_Camera.aspect < 1.4f)
                {
                    SetGridScrollView(cellWidth, new Vector3(-247.0f, -3.7f, 0),
                     new Vector4(0, 0, 884, 550), new Vector2(10f, 0), new Vector2(50f, 0),
                     new Vector3(-92, 7f, 0));
                }
                else
                {
                    SetGridScrollView(cellWidth, new Vector3(-247.0f, -3.7f, 0),
                    new Vector4(0, 0, 1136, 550), new Vector2(86f, 0), new Vector2(110f, 0),
                    new Vector3(-85 + tempClipOffSetX, 7f, 0));
                }
                break;
            default:
                if (m_Camera.aspect > 1.4f && m_Camera.aspect < 1.6f)
                {
                    SetGridScrollView(cellWidth, new Vector3(-247.0f, -3.7f, 0),
                     new Vector4(0, 0, 972, 550), new Vector2(55f, 0), new Vector2(50f, 0),
                     new Vector3(-82, 7f, 0));
                }
                else if (m_Camera.aspect < 1.4f)
                {
                    SetGridScrollView(cellWidth, new Vector3(-247.0f, -3.7f, 0),
                      new Vector4(0, 0, 884, 550), new Vector2(10f, 0), new Vector2(50f, 0),
                      new Vector3(-92, 7f, 0));
                }
                else
                {
                    SetGridScrollView(cellWidth, new Vector3(-247.0f, -3.7f, 0),
                        new Vector4(0, 0, 1136, 550), new Vector2(107f, 0), new Vector2(70f, 0),
                        new Vector3(-105 + tempClipOffSetX, 7f, 0));
                }
                break;
        }
    }

    /// <summary>
    /// Applies one layout in this order: IconScroll's grid cell width and position, then a
    /// Reposition of the shared m_machineIcon grid, then the panel's clip range (centre x, centre
    /// y, width, height), clip offset and edge softness, and finally the scroll view's local
    /// position.
    /// </summary>
    private void SetGridScrollView(float cellWidth, Vector3 GridVector3, Vector4 clipRange, Vector2 clipOffset, Vector2 clipSoftness, Vector3 clipLocalPos)
    {
        IconScroll.GetComponent<UIGrid>().cellWidth = cellWidth;
        IconScroll.transform.localPosition = GridVector3;
        LobbyMachineIconScrollView.MonoRef.m_machineIcon.GetComponent<UIGrid>().Reposition();
        LobbyMachineIconScrollView.MonoRef.m_ScrollPanel.clipRange = clipRange;
        LobbyMachineIconScrollView.MonoRef.m_ScrollPanel.clipOffset = clipOffset;
        LobbyMachineIconScrollView.MonoRef.m_ScrollPanel.clipSoftness = clipSoftness;
        LobbyMachineIconScrollView.MonoRef.m_IconScrollView.transform.localPosition = clipLocalPos;
    }
    
    /// <summary>
    /// Widens the lobby clip by twice the anchor's absolute x and shifts the clip offset by that x
    /// once. Example: an anchor x of -50 gives a width of 734 + 100 = 834 and an offset of 12 + 50
    /// = 62.
    /// </summary>
    private void LobbyIconSVSetting()
    {
        float tempClipOffSetX = m_TrsGameListAnchor.localPosition.x;
        if (tempClipOffSetX < 0) tempClipOffSetX *= -1;
            SetGridScrollView(0.73f, new Vector3(-190f, -3.7f, 0),
                new Vector4(0, 0, 734 + tempClipOffSetX * 2, 550), new Vector2(12f + tempClipOffSetX, 0), new Vector2(30, 0),
                new Vector3(130, 4f, 0));
    }

    /// <summary>
    /// Fixed layout that uses the same scroll view position AllGameMode sets, with a clip of 973 by
    /// 550 and an offset of 78.
    /// </summary>
    private void AllSVSetting()
    {
        LobbyMachineIconScrollView.MonoRef.m_machineIcon.GetComponent<UIGrid>().Reposition();
        LobbyMachineIconScrollView.MonoRef.m_ScrollPanel.clipRange = new Vector4(0, 0, 973, 550);
        LobbyMachineIconScrollView.MonoRef.m_ScrollPanel.clipOffset = new Vector2(78, 0);
        LobbyMachineIconScrollView.MonoRef.m_IconScrollView.transform.localPosition = new Vector3(-77f, 8.36f, 0f);
    }

    /// <summary>
    /// Icon_xml is static, so clearing it makes the next instance hide every icon in OpenSlot until
    /// its own download completes. Crc_xml and header keep their values.
    /// </summary>
    void OnDestroy()
    {
        Icon_xml = null;
        www2 = null;
    }

    /// <summary>
    /// Each category button returns early when its mode is already selected, so a repeated press
    /// does not replay the fade. Otherwise it sets the mode and EVState and starts CategoryShift.
    /// </summary>
    public void slotBtn()
    {
        if (m_LobbyMode == LobbyMode.Slot) return;
        else
        {
            m_LobbyMode = LobbyMode.Slot;
        }
           
        EVState = false;
        //篩選icon標籤
        CategoryShift(0);
    }

    public void multiBtn()
    {
        if (m_LobbyMode == LobbyMode.Multi) return;
        else
        {
            m_LobbyMode = LobbyMode.Multi;
        }

        EVState = false;
        //篩選icon標籤
        CategoryShift(1);
    }

    /// <summary>
    /// Selects the Casino mode with highlight index 3; this is the only button that sets EVState to
    /// true.
    /// </summary>
    public void liveBtn()
    {
        if (m_LobbyMode == LobbyMode.Casino) return;
        else
        {
            m_LobbyMode = LobbyMode.Casino;
        }

        EVState = true;
        //篩選icon標籤
        CategoryShift(3);
    }

    /// <summary>
    /// Selects Fish with highlight index 4; Start also calls this for free-play sessions.
    /// </summary>
    public void fishingBtn()
    {
        if (m_LobbyMode == LobbyMode.Fish) return;
        else
        {
            m_LobbyMode = LobbyMode.Fish;
        }

        EVState = false;
        //篩選icon標籤
        CategoryShift(4);

    }

    /// <summary>
    /// Selects the Arcade mode with highlight index 2.
    /// </summary>
    public void singleBtn()
    {
        if (m_LobbyMode == LobbyMode.Arcade) return;
        else
        {
            m_LobbyMode = LobbyMode.Arcade;
        }

        EVState = false;
        //篩選icon標籤
        CategoryShift(2);              
    }

    /// <summary>
    /// Returns to the lobby with highlight index 2, the same index singleBtn uses, and leaves
    /// EVState unchanged.
    /// </summary>
    public void LobbyModeBtn()
    {
        if (m_LobbyMode == LobbyMode.Lobby) return;
        else
        {
            m_LobbyMode = LobbyMode.Lobby;
        }
        
        CategoryShift(2);
    }

}
