/*
 * Fetches game content from an HTTP server as CRC-checked split files, caches the parts on disk,
 * and rebuilds them into one of three things: an asset bundle, an update APK, or a resource zip
 * that is then unpacked. Update drives three per-frame state machines. The asset bundle flow and
 * the APK flow share m_DownloadState and exclude each other. The zip flow has its own
 * m_DownloadZIpState and, once done, switches the asset bundle flow on. Each DOWNLOAD_* state
 * makes Update start one coroutine and is replaced at once by the matching DOWNLOADING_* state;
 * the coroutine moves the state on when its WWW request ends. Callers start a flow with
 * StartAssetbundleDownload or StartAPKDownload and poll GetProcess and IsDownloadFinished.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using System;
using System.IO;
using System.Xml;
using lannelio;

/// <summary>
/// Runs as a component so that Unity calls Update and FixedUpdate and runs its coroutines. All
/// progress lives in instance fields, except m_bundle, which is static and shared by every
/// instance.
/// </summary>
public class LobbyDownloader : MonoBehaviour
{
    /// <summary>
    /// States of the asset bundle and APK flows. A DOWNLOAD_* value is a request that Update turns
    /// into its DOWNLOADING_* partner before starting the coroutine. Because of this, the same step
    /// is never started twice on later frames while its request is in flight.
    /// </summary>
    enum DOWNLOAD_STATE
    {
        STATE_NONE,
        STATE_DOWNLOAD_XML,
        STATE_DOWNLOADING_XML,
        STATE_INIT_LOAD_ASSETBUNDLE,
        STATE_INIT_LOADING_ASSETBUNDLE,
        STATE_DOWNLOAD_FROM_LOCAL,
        STATE_DOWNLOADING_FROM_LOCAL,
        STATE_DOWNLOAD_FROM_WEB,
        STATE_DOWNLOADING_FROM_WEB,
        /// <summary>
        /// Set by a coroutine once the current split file has passed its CRC check; Update then
        /// advances m_iCurrentIndex.
        /// </summary>
        STATE_DOWNLOADED,
        /// <summary>
        /// Reached when every split file is verified; Update then joins the parts in the same
        /// frame.
        /// </summary>
        STATE_COMBINE,
        STATE_COMBINING,
        STATE_COMBINED,
    }
    /// <summary>
    /// Same steps as DOWNLOAD_STATE, but held in a separate field so the zip flow can run in the
    /// same Update call as the other flows.
    /// </summary>
    enum DOWNLOAD_ZIP_STATE
    {
        STATE_NONE,
        STATE_DOWNLOAD_XML,
        STATE_DOWNLOADING_XML,
        STATE_INIT_LOAD_ASSETBUNDLE,
        STATE_INIT_LOADING_ASSETBUNDLE,
        STATE_DOWNLOAD_FROM_LOCAL,
        STATE_DOWNLOADING_FROM_LOCAL,
        STATE_DOWNLOAD_FROM_WEB,
        STATE_DOWNLOADING_FROM_WEB,
        STATE_DOWNLOADED,
        STATE_COMBINE,
        STATE_COMBINING,
        STATE_COMBINED,
    }
    /// <summary>
    /// Reports what was found on disk, for outside readers. It is written as a side effect by
    /// IsLoaclAssetbundleOK, IsLoaclZipOK and the local-download steps in Update.
    /// </summary>
    public enum GameIsDownload
    {
        STATE_GAME_NONE,
        STATE_GAME_IS_EXIST,
        STATE_GAME_IS_NOT_EXIST,
        STATE_GAME_HAS_RESOURCES,
    }

    /// <summary>
    /// The one WWW request in flight. Every coroutine overwrites it, and Update reads its progress
    /// while a part downloads from the web.
    /// </summary>
    WWW m_downloader;
    /// <summary>
    /// Parallel arrays indexed by m_iCurrentIndex and filled by whichever XML was parsed last. The
    /// zip and asset bundle flows reuse them one after the other.
    /// </summary>
    string[] m_sSplitFileNames;
    uint[] m_iSplitFileCrcs;
    string m_sAPKName;
    string m_sTargetAPKVersion;
    string m_sProductName;
    string m_sSceneName;
    /// <summary>
    /// CRC of the whole rebuilt file. The zip XML sets it first, and the asset bundle XML later
    /// overwrites it.
    /// </summary>
    uint m_iAssetbundleCrc;
    /// <summary>
    /// Number of SplitFile entries in the last parsed XML. It is the divisor in every progress
    /// formula.
    /// </summary>
    int m_iFileNumber;
    bool m_bInitAssetbundle;
    bool m_bInitApk;
    /// <summary>
    /// Progress from 0 to 1, returned by GetProcess. In resource mode the zip flow fills 0 to 0.5
    /// and the asset bundle flow fills 0.5 to 1.
    /// </summary>
    float m_fProcess;
    bool m_bAllDownloadSplitFilesFinished;
    int m_iRetryCount;
    /// <summary>
    /// Once set, FixedUpdate stops restoring retry states, so the asset bundle flow stays parked in
    /// its DOWNLOADING state.
    /// </summary>
    bool m_bDownloadFailed;
    /// <summary>
    /// Written by both the zip flow and the asset bundle flow. Update uses it to choose the fixed
    /// progress values shown while a cached file loads.
    /// </summary>
    bool m_bLaunchAssetbundleFromLocal;
    /// <summary>
    /// Stays -1 until a flow leaves STATE_NONE, which resets it to 0.
    /// </summary>
    int m_iCurrentIndex = -1;
    /// <summary>
    /// Sum of the byte lengths of verified asset bundle parts. _CombineAssetbundle uses it to size
    /// ABBuffer and then zeroes it.
    /// </summary>
    public int totalSize;
    const string m_sAPKVersionXml = "apk_version.bin";
    /// <summary>
    /// Set by StartAssetbundleDownload to the scene name plus "_version.bin".
    /// </summary>
    string m_sAssetbundleVersionXml = string.Empty;
    /// <summary>
    /// Subfolder under persistentDataPath on Android and iPhone, or under dataPath elsewhere. Each
    /// flow keeps its parts in a folder named after its scene, APK or zip.
    /// </summary>
    const string m_sDownloadFolder = "Downloads";

    /// <summary>
    /// Base name used for the zip's cache folder, its .zip and _info.bin files, and its node in the
    /// zip XML.
    /// </summary>
    string m_Zipfile = string.Empty;
    bool m_bInitZip;
    string m_ZipXml = string.Empty;
    /// <summary>
    /// Filled from LobbyGameDef for the scene. Used for the unzip target off mobile and passed to
    /// iG_ResABLoad.Init.
    /// </summary>
    string m_Respath = string.Empty;
    /// <summary>
    /// Chooses whether StartAssetbundleDownload runs the zip flow first and then the asset bundle
    /// flow, or the asset bundle flow alone.
    /// </summary>
    public bool m_isDownloadResource;

    DOWNLOAD_ZIP_STATE m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_NONE;

    /// <summary>
    /// Holds the bundle from the last successful load across instances. LoadAssetbundleFromLocal
    /// and LoadZipFromLocal unload it with Unload(true) before replacing it.
    /// </summary>
    public static AssetBundle m_bundle = null;

    DOWNLOAD_STATE m_DownloadState = DOWNLOAD_STATE.STATE_NONE;
    /// <summary>
    /// Retry state that a failed coroutine parks here instead of in m_DownloadState. FixedUpdate
    /// copies it back.
    /// </summary>
    DOWNLOAD_STATE m_fixedDownloadState = DOWNLOAD_STATE.STATE_NONE;
    [HideInInspector]
    public GameIsDownload GameIsExistState = GameIsDownload.STATE_GAME_NONE;


    /// <summary>
    /// Whole asset bundle rebuilt in memory by _CombineAssetbundle. LoadAssetbundleFromLocal loads
    /// from it and then sets it to null.
    /// </summary>
    public byte[] ABBuffer;
    public AssetBundle ThisAB;

    void Start()
    {
    }

    /// <summary>
    /// The asset bundle branch runs if m_bInitAssetbundle is set; otherwise the APK branch runs if
    /// m_bInitApk is set. The zip branch is a separate if and runs in the same call. In each branch
    /// the else-if chain moves at most one step. The checks after it can see a state that the
    /// chain, or a coroutine it just started, set in this same frame.
    /// </summary>
    void Update()
    {
        if (m_bInitAssetbundle == true)
        {
            if (m_DownloadState == DOWNLOAD_STATE.STATE_NONE)
            {
                m_iCurrentIndex = 0;
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_XML;

                // In resource mode the zip flow has already used the first half of the bar, so
                // this flow starts at 0.5.
                if (m_isDownloadResource)
                {
                    m_fProcess = 0.5f;
                    m_bLaunchAssetbundleFromLocal = false;
                }
            }
            else if (m_DownloadState == DOWNLOAD_STATE.STATE_DOWNLOAD_XML)
            {
                if (m_isDownloadResource)
                {
                    m_fProcess = 0.5f;
                }
                // The state changes before StartCoroutine is called. StartCoroutine runs the
                // coroutine up to its first yield, so the coroutine can overwrite this value if it
                // finishes early.
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOADING_XML;
                StartCoroutine(DownloadAssetbundleXml());
            }
            else if (m_DownloadState == DOWNLOAD_STATE.STATE_INIT_LOAD_ASSETBUNDLE)
            {
                if (m_isDownloadResource)
                {
                    m_fProcess = 0.5f;
                }
                m_DownloadState = DOWNLOAD_STATE.STATE_INIT_LOADING_ASSETBUNDLE;

                // If the cached whole bundle checks out, it is loaded straight away. Otherwise
                // each part is tried on disk first and only then fetched from the web.
                m_bLaunchAssetbundleFromLocal = IsLoaclAssetbundleOK();
                if (m_bLaunchAssetbundleFromLocal == false)
                {
                    m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_LOCAL;
                }
                else
                {
                    StartCoroutine(LoadAssetbundleFromLocal());
                }
            }
            else if (m_DownloadState == DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_LOCAL)
            {
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOADING_FROM_LOCAL;
                StartCoroutine(DownloadFileFromLocal());

                // Marks the game as not present unless the zip check already found resources on
                // disk.
                if (GameIsExistState != GameIsDownload.STATE_GAME_HAS_RESOURCES)
                {
                    GameIsExistState = GameIsDownload.STATE_GAME_IS_NOT_EXIST;
                }
            }
            else if (m_DownloadState == DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_WEB)
            {
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOADING_FROM_WEB;
                StartCoroutine(DownloadFileFromWeb());

            }
            else if (m_DownloadState == DOWNLOAD_STATE.STATE_DOWNLOADED)
            {
                // The progress example for 4 parts after the second part is done: in resource mode
                // it is 0.5 + 2/4/2 = 0.75; otherwise it is 2/4 = 0.5.
                ++m_iCurrentIndex;
                
                if (m_isDownloadResource)
                {
                    m_fProcess = 0.5f + (float)m_iCurrentIndex / (float)m_iFileNumber / 2;
                }
                else
                {
                    m_fProcess = (float)m_iCurrentIndex / (float)m_iFileNumber;
                }

                // When the last part is done the flow combines in this same frame. Otherwise the
                // next part starts again with its local disk check.
                if (m_iCurrentIndex == m_iFileNumber)
                {
                    m_DownloadState = DOWNLOAD_STATE.STATE_COMBINE;
                }
                else
                {
                    m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_LOCAL;
                }
            }

            // StartCoroutine has already created the new WWW, so m_downloader here is the request
            // for the current part. Example with 4 parts, index 2, and half of the part received:
            // in resource mode 0.5 + 0.25 + 0.5/4/2 = 0.8125; otherwise 0.5 + 0.125 = 0.625.
            if (m_DownloadState == DOWNLOAD_STATE.STATE_DOWNLOADING_FROM_WEB)
            {
                float fProcess = 0.0f;

                if (m_isDownloadResource)
                {
                    fProcess = 0.5f + ((float)m_iCurrentIndex / (float)m_iFileNumber / 2) + (m_downloader.progress / m_iFileNumber / 2);
                }
                else
                {
                    fProcess = ((float)m_iCurrentIndex / (float)m_iFileNumber) + (m_downloader.progress / m_iFileNumber);
                }

                // Progress only ever goes up, so a restarted request that reports 0 does not move
                // the bar back.
                if (fProcess > m_fProcess)
                {
                    m_fProcess = fProcess;
                }
            }
            else if (m_bLaunchAssetbundleFromLocal == true)
            {
                // A cached bundle loads with no byte progress of its own, so the bar holds at 0.95
                // until the load sets 1.0.
                m_fProcess = 0.95f;
            }

            // COMBINING tells LoadAssetbundleFromLocal that this load follows a fresh join, so a
            // CRC mismatch sends it back to part 0. _CombineAssetbundle runs synchronously and
            // fills ABBuffer before the load starts.
            if (m_DownloadState == DOWNLOAD_STATE.STATE_COMBINE)
            {
                m_DownloadState = DOWNLOAD_STATE.STATE_COMBINING;
                _CombineAssetbundle();
                StartCoroutine(LoadAssetbundleFromLocal());
            }

        }
        else if (m_bInitApk == true)
        {
            // The APK flow has no whole-file cache check. After its XML it goes straight to the
            // per-part local check.
            if (m_DownloadState == DOWNLOAD_STATE.STATE_NONE)
            {
                m_iCurrentIndex = 0;
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_XML;
            }
            else if (m_DownloadState == DOWNLOAD_STATE.STATE_DOWNLOAD_XML)
            {
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOADING_XML;
                StartCoroutine(DownloadAPKXml());
            }
            else if (m_DownloadState == DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_LOCAL)
            {
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOADING_FROM_LOCAL;
                StartCoroutine(DownloadAPKFileFromLocal());
            }
            else if (m_DownloadState == DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_WEB)
            {
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOADING_FROM_WEB;
                StartCoroutine(DownloadAPKFileFromWeb());
            }
            else if (m_DownloadState == DOWNLOAD_STATE.STATE_DOWNLOADED)
            {
                // Example with 5 parts after the third part is done: 3/5 = 0.6.
                ++m_iCurrentIndex;
                m_fProcess = (float)m_iCurrentIndex / (float)m_iFileNumber;

                if (m_iCurrentIndex == m_iFileNumber)
                {
                    m_DownloadState = DOWNLOAD_STATE.STATE_COMBINE;
                }
                else
                {
                    m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_LOCAL;
                }
            }

            if (m_DownloadState == DOWNLOAD_STATE.STATE_DOWNLOADING_FROM_WEB)
            {
                // Example with 5 parts, index 3, and 40 percent of the part received: 3/5 + 0.4/5
                // = 0.68.
                float fProcess = ((float)m_iCurrentIndex / (float)m_iFileNumber) + (m_downloader.progress / m_iFileNumber);

                if (fProcess > m_fProcess)
                {
                    m_fProcess = fProcess;
                }
            }

            if (m_DownloadState == DOWNLOAD_STATE.STATE_COMBINE)
            {
                m_DownloadState = DOWNLOAD_STATE.STATE_COMBINING;
                // Joining the APK runs synchronously, so IsDownloadFinished becomes true as soon
                // as this returns.
                _CombineAPK();
                m_DownloadState = DOWNLOAD_STATE.STATE_COMBINED;
            }
        }
        // The zip flow is checked with its own if. It can run in the same frame as the APK flow,
        // and it hands off to the asset bundle flow only when it finishes.
        if (m_bInitZip == true)
        {
            if (m_DownloadZIpState == DOWNLOAD_ZIP_STATE.STATE_NONE)
            {
                m_iCurrentIndex = 0;
                m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_XML;
            }
            else if (m_DownloadZIpState == DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_XML)
            {
                m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOADING_XML;
                StartCoroutine(DownloadZipXml());
            }
            else if (m_DownloadZIpState == DOWNLOAD_ZIP_STATE.STATE_INIT_LOAD_ASSETBUNDLE)
            {
                m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_INIT_LOADING_ASSETBUNDLE;

                // Checks the cached zip against its _info.bin record. As a side effect it sets
                // GameIsExistState to STATE_GAME_HAS_RESOURCES when both files exist.
                m_bLaunchAssetbundleFromLocal = IsLoaclZipOK();
                if (m_bLaunchAssetbundleFromLocal == false)
                {
                    // An invalid cached zip goes straight to the web. The per-part local check is
                    // only reached when loading a cached zip fails.
                    m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_FROM_WEB;
                }
                else
                {
                    StartCoroutine(LoadZipFromLocal());
                }
            }
            else if (m_DownloadZIpState == DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_FROM_LOCAL)
            {
                m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOADING_FROM_LOCAL;
                StartCoroutine(DownloadZipFileFromLocal());
            }
            else if (m_DownloadZIpState == DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_FROM_WEB)
            {
                m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOADING_FROM_WEB;
                StartCoroutine(DownloadZipFileFromWeb());

                // Set without keeping STATE_GAME_HAS_RESOURCES, unlike the asset bundle flow.
                GameIsExistState = GameIsDownload.STATE_GAME_IS_NOT_EXIST;
            }
            else if (m_DownloadZIpState == DOWNLOAD_ZIP_STATE.STATE_DOWNLOADED)
            {
                ++m_iCurrentIndex;
                // The zip flow uses only the first half of the bar. Example with 4 parts after
                // part 1: 1/4/2 = 0.125.
                m_fProcess = (float)m_iCurrentIndex / (float)m_iFileNumber / 2;

                if (m_iCurrentIndex == m_iFileNumber)
                {
                    m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_COMBINE;
                }
                else
                {
                    m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_FROM_LOCAL;
                }
            }

            if (m_DownloadZIpState == DOWNLOAD_ZIP_STATE.STATE_DOWNLOADING_FROM_WEB)
            {
                // Example with 4 parts, index 1, and 60 percent of the part received: 0.125 +
                // 0.6/4/2 = 0.2.
                float fProcess = ((float)m_iCurrentIndex / (float)m_iFileNumber / 2) + (m_downloader.progress / m_iFileNumber / 2);
                if (fProcess > m_fProcess)
                {
                    m_fProcess = fProcess;
                }
            }
            else if (m_bLaunchAssetbundleFromLocal == true)
            {
                // This resets to 0.45 every frame and is then raised to half of the current
                // request's progress if that is larger.
                m_fProcess = 0.45f;
                float fProcess = m_downloader.progress / 2; ;
                if (fProcess > m_fProcess)
                {
                    m_fProcess = fProcess;
                }
            }

            if (m_DownloadZIpState == DOWNLOAD_ZIP_STATE.STATE_COMBINE)
            {
                // Joining, CRC recording and unzipping all run synchronously within this frame.
                // After that the resource loader gets the resource path and zip name.
                _CombineZip();
                _UnZip();
                m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_COMBINED;
                iG_ResABLoad.Instance.Init(m_Respath, m_Zipfile);

                // The hand-off clears the zip flag and sets the asset bundle flag, so the next
                // Update starts that flow from STATE_NONE. Setting COMBINING here keeps the
                // COMBINED check below from calling Init again.
                if (iG_ResABLoad.Assetbundles != null)
                {                  
                    m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_COMBINING;
                    m_bInitZip = false;
                    m_bInitAssetbundle = true;
                }
            }
            // COMBINED is reached here or from LoadZipFromLocal. Init is called again on every
            // frame while iG_ResABLoad.Assetbundles stays null, and the hand-off happens once it
            // is set.
            if (m_DownloadZIpState == DOWNLOAD_ZIP_STATE.STATE_COMBINED)
            {
                if (iG_ResABLoad.Assetbundles == null)
                {
                    iG_ResABLoad.Instance.Init(m_Respath, m_Zipfile);
                }
                else
                {
                    m_bInitZip = false;
                    m_bInitAssetbundle = true;
                }
            }
        }
    }

    /// <summary>
    /// Applies a retry state parked by a failed coroutine. It does this only while no permanent
    /// failure is recorded.
    /// </summary>
    void FixedUpdate()
    {
        if (m_fixedDownloadState != DOWNLOAD_STATE.STATE_NONE && m_bDownloadFailed == false)
        {
            if (m_bInitAssetbundle == true)
            {
                bool bNetwork = false;
                // A missing client counts as no network.
                if (ClientNetwork.Instance.m_userClient != null)
                {
                    bNetwork = !ClientNetwork.Instance.m_userClient.IsDisconnected();
                }
                if (bNetwork == false)
                {
                    // Without a network the retry is dropped for good, because m_bDownloadFailed
                    // is never cleared in this class.
                    m_bDownloadFailed = true;
                }
                else
                {
                    m_DownloadState = m_fixedDownloadState;
                    m_fixedDownloadState = DOWNLOAD_STATE.STATE_NONE;
                }
            }
            else if (m_bInitApk == true)
            {
                // The APK flow retries with no network check, so a lasting server error is retried
                // on every failure.
                m_DownloadState = m_fixedDownloadState;
                m_fixedDownloadState = DOWNLOAD_STATE.STATE_NONE;
            }
        }
    }

    /// <summary>
    /// Ignored while an asset bundle download is already running. In resource mode it only sets up
    /// names and starts the zip flow; the asset bundle flow is started later by the zip hand-off.
    /// </summary>
    public void StartAssetbundleDownload(string sSceneName)
    {
        if (m_bInitAssetbundle == false)
        {
            if (m_isDownloadResource)
            {
                m_sSceneName = sSceneName;
                m_sAssetbundleVersionXml = m_sSceneName + "_version.bin";

                // The base name keeps the text before the first underscore. For example "Fish_low"
                // gives "Fish", so the low variant shares the "Fish_Resources" zip.
                if (sSceneName.Contains("_low"))
                {
                    string cachLow = string.Empty;
                    cachLow = sSceneName.Substring(0, sSceneName.IndexOf('_'));

                    m_Zipfile = cachLow + "_Resources";
                }
                else
                {
                    m_Zipfile = sSceneName + "_Resources";
                }

                m_Respath =  LobbyGameDef.Instance.GetFileSceneNamesBySceneName(sSceneName);
                if (sSceneName.Contains("_low"))
                {
                    string cachLow = string.Empty;
                    cachLow = sSceneName.Substring(0, sSceneName.IndexOf('_'));

                    m_ZipXml = cachLow + "_Resources_version.bin";
                }
                else
                {
                    m_ZipXml = sSceneName + "_Resources_version.bin";
                }


                // Logged at error level with rich-text colour markup.
                Debug.LogError("<color=red>m_Zipfile : </color>" + m_Zipfile);
                m_bInitZip = true;
            }
            else
            {
                m_bInitAssetbundle = true;
                m_sSceneName = sSceneName;
                m_sAssetbundleVersionXml = m_sSceneName + "_version.bin";
            }
        }
    }

    /// <summary>
    /// Repeated calls are ignored while m_bInitApk stays set, and nothing in this class clears it.
    /// </summary>
    public void StartAPKDownload(string sFileName, string sTargetVersion, string sProductName)
    {
        if (m_bInitApk == false)
        {
            m_bInitApk = true;

            // Cuts the name at the first ".apk". For example "Game.apk" becomes "Game", which then
            // names the server folder, the XML node and the local part folder.
            int iBeforePos = sFileName.IndexOf(".apk");
            if (iBeforePos >= 0)
            {
                sFileName = sFileName.Substring(0, iBeforePos);
            }

            m_sAPKName = sFileName;
            m_sTargetAPKVersion = sTargetVersion;
            m_sProductName = sProductName;
        }
    }

    /// <summary>
    /// Polled by callers. The value only changes inside Update and the coroutines.
    /// </summary>
    public float GetProcess()
    {
        return m_fProcess;
    }

    /// <summary>
    /// Checks only m_DownloadState. In resource mode it becomes true only after the asset bundle
    /// flow that follows the zip has loaded its bundle.
    /// </summary>
    public bool IsDownloadFinished()
    {
        return m_DownloadState == DOWNLOAD_STATE.STATE_COMBINED;
    }

    /// <summary>
    /// Reads the scene's version XML: the whole-file CRC plus each part's file name and CRC. On
    /// success it moves the flow to the cached-bundle check. On a request error it parks a retry of
    /// this step for FixedUpdate.
    /// </summary>
    IEnumerator DownloadAssetbundleXml()
    {
        // A random query value makes each request URL different, so HTTP caches do not return an
        // older copy of the version file.
        int iRandNum = UnityEngine.Random.Range(100000, 999999);
        string sAssetbundleIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" + GameConfig_IG.instance.GetAssetbundlePort();
        string sAssetbundleFolder = GameConfig_IG.instance.GetAssetbundleFolder();
        m_downloader = new WWW("http://" + sAssetbundleIP_Port + "/" + sAssetbundleFolder + "/" + lannelio.Version.MB_VERSION + "/" + m_sAssetbundleVersionXml + "?" + iRandNum.ToString());
        yield return m_downloader;

        if (m_downloader.error != null)
        {
            DebugConsole.LogError(m_downloader.error);
            m_fixedDownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_XML;
        }
        else
        {
            // The file is LZF-compressed. Any bytes before the "<IGGameConfig>" root are cut off.
            // If that marker is missing, IndexOf returns -1 and Substring throws.
            byte[] decompressText = CLZF2.Decompress(m_downloader.bytes);
            string xmlString = IG_StringConvert.GetString(decompressText);
            xmlString = xmlString.Substring(xmlString.IndexOf("<IGGameConfig>"));
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlString);
            // The node is named after the scene. If it is absent, node is null and the next line
            // throws, which ends the coroutine with the state still DOWNLOADING_XML.
            XmlNode node = xmlDoc.SelectSingleNode("/IGGameConfig/" + m_sSceneName);
            m_iAssetbundleCrc = uint.Parse(node.Attributes["crc"].Value);
            XmlNodeList xmlList = node.SelectNodes("SplitFile");
            m_iFileNumber = xmlList.Count;
            m_sSplitFileNames = new string[m_iFileNumber];
            m_iSplitFileCrcs = new uint[m_iFileNumber];

            int i = 0;
            foreach (XmlNode subNode in xmlList)
            {
                m_sSplitFileNames[i] = subNode.Attributes["file"].Value;
                // Each name is checked before any path is built from it. A rejected name throws
                // here and leaves the flow in DOWNLOADING_XML, with no retry.
                _CheckSplitFileName(m_sSceneName, m_sSplitFileNames[i]);
                m_iSplitFileCrcs[i] = uint.Parse(subNode.Attributes["crc"].Value);
                ++i;
            }

            m_DownloadState = DOWNLOAD_STATE.STATE_INIT_LOAD_ASSETBUNDLE;
        }
    }

    /// <summary>
    /// Resolves the part name under the download folder for the given subfolder. For example,
    /// "../x" resolves outside the base and is rejected. A name that resolves to the base folder
    /// itself is rejected by the length test. Both cases throw IOException.
    /// </summary>
    private static void _CheckSplitFileName(string sSubFolder, string sFileName)
    {
        string sRoot = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) ? Application.persistentDataPath : Application.dataPath;
        string sBase = Path.GetFullPath(sRoot + "/" + m_sDownloadFolder + "/" + sSubFolder + "/");
        string sFull = Path.GetFullPath(sBase + sFileName);
        if (!sFull.StartsWith(sBase, StringComparison.Ordinal) || sFull.Length == sBase.Length)
        {
            throw new IOException("Invalid split file name: " + sFileName);
        }
    }

    IEnumerator DownloadFileFromLocal()
    {
        string sAssetbundleIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" + GameConfig_IG.instance.GetAssetbundlePort();
        string sPath = string.Empty;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sPath = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_sSceneName;
        }
        else
        {
            sPath = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_sSceneName;
        }

        m_downloader = new WWW("file://" + sPath + "/" + m_sSplitFileNames[m_iCurrentIndex]);
        yield return m_downloader;

        if (m_downloader.error != null)
        {
            m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_WEB;
        }
        else
        {
            uint iCrc = Crc32.CountCrc(m_downloader.bytes);

            if (iCrc == m_iSplitFileCrcs[m_iCurrentIndex])
            {
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOADED;
                // Only parts verified here or in the web download add to totalSize, which sizes
                // ABBuffer later.
                totalSize += m_downloader.bytes.Length;
            }
            else
            {
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_WEB;
            }
        }
    }

    /// <summary>
    /// Fetches the current part from the server. If it passes the CRC check, it is saved to the
    /// scene's cache folder so the next run can reuse it. Request errors and CRC mismatches both
    /// park a retry of this same part for FixedUpdate.
    /// </summary>
    IEnumerator DownloadFileFromWeb()
    {
        string sAssetbundleIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" + GameConfig_IG.instance.GetAssetbundlePort();
        string sAssetbundleFolder = GameConfig_IG.instance.GetAssetbundleFolder();
        int iRnd = UnityEngine.Random.Range(0, 1000000);

        m_downloader = new WWW("http://" + sAssetbundleIP_Port + "/" + sAssetbundleFolder + "/" + lannelio.Version.MB_VERSION + "/" + m_sSceneName + "/" + m_sSplitFileNames[m_iCurrentIndex] + "?" + iRnd.ToString());
        yield return m_downloader;

        if (m_downloader.error != null)
        {
            DebugConsole.LogError(m_downloader.error);
            m_fixedDownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_WEB;
        }
        else
        {
            uint iCrc = Crc32.CountCrc(m_downloader.bytes);

            if (iCrc == m_iSplitFileCrcs[m_iCurrentIndex])
            {
                totalSize += m_downloader.bytes.Length;
                string sPath = string.Empty;

                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    sPath = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_sSceneName;
                }
                else
                {
                    sPath = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_sSceneName;
                }

                // Creates the folder on first use. CreateDirectory does nothing if the folder
                // already exists.
                Directory.CreateDirectory(sPath);

                using (Stream output = File.Create(sPath + "/" + m_sSplitFileNames[m_iCurrentIndex]))
                {
                    // Writes bytesDownloaded bytes, which for a completed request is the whole
                    // body that was just verified.
                    output.Write(m_downloader.bytes, 0, m_downloader.bytesDownloaded);
                }

                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOADED;
            }
            else
            {
                m_fixedDownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_WEB;
            }
        }
    }

    /// <summary>
    /// Joins the cached parts in index order into ABBuffer, sized by the totalSize gathered while
    /// downloading. If the whole-buffer CRC matches the XML value, it writes an LZF-compressed
    /// _info.bin holding that CRC followed by a newline.
    /// </summary>
    void _CombineAssetbundle()
    {
        int iTotalLength = 0;
        string sPath = string.Empty;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sPath = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_sSceneName;
        }
        else
        {
            sPath = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_sSceneName;
        }

        // (1 << 18) * 2 = 262144 * 2 = 524288 bytes. This is both the read chunk size and the most
        // that bytesToRead allows per part.
        int _BufferSize = (1 << 18) * 2;
        int iReadSize = 0;
        ABBuffer = new byte[totalSize];
        totalSize = 0;

        for (int j = 0; j < m_iFileNumber; ++j)
        {
            byte[] buffer = new byte[(1 << 18) * 2];
            using (Stream input = File.OpenRead(sPath + "/" + m_sSplitFileNames[j]))
            {
                int bytesToRead = _BufferSize;
                int bytesRead;
                // Because bytesToRead starts at 524288 and shrinks with each read, the loop reads
                // at most 524288 bytes from each part.
                while (bytesToRead > 0 && (bytesRead = input.Read(buffer, 0, Math.Min(bytesToRead, (1 << 18) * 2))) > 0)
                {
                    byte[] temp = new byte[(1 << 18) * 2];
                    for (int m = 0; m < bytesRead; ++m)
                    {
                        // Each chunk is copied in reverse byte order. For example, a chunk holding
                        // 1, 2, 3 lands in ABBuffer as 3, 2, 1.
                        ABBuffer[iTotalLength] = buffer[bytesRead - m - 1];
                        ++iTotalLength;
                    }
                    bytesToRead -= bytesRead;
                    iReadSize += bytesRead;
                }
                input.Close();
            }
        }

        Debug.Log("combin OK");
        DebugConsole.Log("combin OK");

        // The CRC and info file are written only if at least one byte was read.
        if (iReadSize != 0)
        {
            bool bCompareOK = false;
            uint iCrc = Crc32.CountCrc(ABBuffer);
            DebugConsole.Log("AssetbundleCrc : " + m_iAssetbundleCrc);
            DebugConsole.Log("iCrc : " + iCrc);

            if (iCrc == m_iAssetbundleCrc)
            {
                bCompareOK = true;
            }

            if (bCompareOK == true)
            {
                string sInfoFile = sPath + "/" + m_sSceneName + "_info.bin";
                FileInfo _NewFileInfo = new FileInfo(sInfoFile);
                if (_NewFileInfo.Exists)
                {
                    try
                    {
                        _NewFileInfo.Delete();
                    }
                    catch (System.IO.IOException ex)
                    {
                        string _Message = ex.Message;
                    }
                }
                string sInfoString = string.Empty;
                sInfoString = sInfoString + m_iAssetbundleCrc.ToString() + "\n";

                byte[] bytes = IG_StringConvert.GetBytes(sInfoString);
                byte[] zipData = CLZF2.Compress(bytes);

                File.WriteAllBytes(sInfoFile, zipData);
            }
        }
    }

    /// <summary>
    /// Treats the cached .unity3d as usable only when _info.bin exists and the bundle file's last
    /// write time, its length, and the expected CRC all match the first three lines of the record.
    /// </summary>
    bool IsLoaclAssetbundleOK()
    {
        bool bLaunchFromLocal = false;
        string sPath = string.Empty;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sPath = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_sSceneName;
        }
        else
        {
            sPath = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_sSceneName;
        }

        string sAssetbundleFilePath = sPath + "/" + m_sSceneName + ".unity3d";

        int iBufferSize = 0;
        string sInfoString = string.Empty;
        string sInfoFile = sPath + "/" + m_sSceneName + "_info.bin";

        FileInfo _NewFileInfo = new FileInfo(sInfoFile);
        if (_NewFileInfo.Exists)
        {
            if (GameIsExistState != GameIsDownload.STATE_GAME_HAS_RESOURCES)
            {
                GameIsExistState = GameIsDownload.STATE_GAME_IS_EXIST;
            }

            iBufferSize = (int)_NewFileInfo.Length;
            using (Stream sReader = File.OpenRead(sInfoFile))
            {
                byte[] buffer = new byte[iBufferSize];
                sReader.Read(buffer, 0, iBufferSize);
                byte[] decompress = CLZF2.Decompress(buffer);
                sInfoString = IG_StringConvert.GetString(decompress);
            }

            // A limit of 4 keeps any extra text in the last element. The test needs at least four
            // elements, so the record must have at least three newlines.
            string[] line = sInfoString.Split(new char[] { '\n' }, 4);
            if (line.Length > 3)
            {
                string sAssetbundleLastWriteTime = line[0];
                string sAssetbundleFileSize = line[1];
                string sAssetbundleTargetCrc = line[2];
                FileInfo _fileInfo = new FileInfo(sAssetbundleFilePath);

                if (_fileInfo.Exists)
                {
                    // The time is compared as formatted text, so any later write to the bundle
                    // file invalidates the cache.
                    if (_fileInfo.LastWriteTime.ToString() == sAssetbundleLastWriteTime)
                    {
                        if (_fileInfo.Length.ToString() == sAssetbundleFileSize && m_iAssetbundleCrc.ToString() == sAssetbundleTargetCrc)
                        {
                            bLaunchFromLocal = true;
                        }
                    }
                }
            }
        }
        return bLaunchFromLocal;
    }

    /// <summary>
    /// Loads the bundle from ABBuffer after releasing earlier bundles. On success it stores it in
    /// m_bundle and marks the flow COMBINED. If the load returns null, or the CRC differs after a
    /// fresh join or cache launch, it restarts from part 0 with the local check.
    /// </summary>
    IEnumerator LoadAssetbundleFromLocal()
    {
        string sPath = string.Empty;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sPath = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_sSceneName;
        }
        else
        {
            sPath = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_sSceneName;
        }

        string sAssetbundleFilePath = sPath + "/" + m_sSceneName + ".unity3d";
        
        // Waits one frame before unloading and loading.
        yield return null;

        // For every scene except the one named "OceanKing2", all loaded AssetBundles are unloaded
        // and unused assets and managed memory are freed before the new load.
        if (m_sSceneName != "OceanKing2")
        {
            AssetBundle[] bundles = Resources.FindObjectsOfTypeAll<AssetBundle>();

            Debug.Log("number of bundles: " + bundles.Length);
            DebugConsole.Log("number of bundles :" + bundles.Length);

            if (bundles.Length > 0)
            {
                for (int j = 0; j < bundles.Length; ++j)
                {
                    DebugConsole.Log("Destroy");
                    // Unload(false) drops the bundle data but keeps objects already loaded from
                    // it.
                    bundles[j].Unload(false);
                };
            }

            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        // The bundle held from the last game goes before this load: one left without the exit scene
        // would make the load fail.
        if (m_bundle != null)
        {
            m_bundle.Unload(true);
            m_bundle = null;
        }

        ThisAB = AssetBundle.LoadFromMemory(this.ABBuffer);

        if (ThisAB == null)
        {
            m_iCurrentIndex = 0;
            if (m_DownloadState != DOWNLOAD_STATE.STATE_INIT_LOADING_ASSETBUNDLE)
            {
                // On a cache launch no request belongs to this load, so the previous request's
                // error is logged only after a fresh join.
                DebugConsole.LogError(m_downloader.error);
            }
            m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_LOCAL;
        }
        else
        {
            uint iCrc = Crc32.CountCrc(this.ABBuffer);

            if (iCrc == m_iAssetbundleCrc)
            {
                m_bundle = ThisAB;

                m_DownloadState = DOWNLOAD_STATE.STATE_COMBINED;
                m_fProcess = 1.0f;
            }
            else
            {
                // In any other state a CRC mismatch leaves the state unchanged.
                if (m_DownloadState == DOWNLOAD_STATE.STATE_INIT_LOADING_ASSETBUNDLE || m_DownloadState == DOWNLOAD_STATE.STATE_COMBINING)
                {
                    ThisAB.Unload(true);
                    m_iCurrentIndex = 0;
                    m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_LOCAL;
                }
            }
        }

        // The in-memory copy and the local reference are cleared in every case. After a success,
        // only m_bundle keeps the bundle.
        this.ABBuffer = null;
        this.ThisAB = null;
    }

    /// <summary>
    /// Reads the APK version XML from the folder for the target version and APK name. Unlike the
    /// other XMLs, it records no whole-file CRC, so the flow moves straight to checking parts on
    /// disk.
    /// </summary>
    IEnumerator DownloadAPKXml()
    {
        int iRandNum = UnityEngine.Random.Range(100000, 999999);
        string sAssetbundleIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" + GameConfig_IG.instance.GetAssetbundlePort();
        string sAssetbundleFolder = GameConfig_IG.instance.GetAssetbundleFolder();
        m_downloader = new WWW("http://" + sAssetbundleIP_Port + "/" + sAssetbundleFolder + "/" + m_sTargetAPKVersion + "/" + m_sAPKName + "/" + m_sAPKVersionXml + "?" + iRandNum.ToString());
        yield return m_downloader;

        if (m_downloader.error != null)
        {
            Debug.LogError(m_downloader.error);
            m_fixedDownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_XML;
        }
        else
        {
            byte[] decompressText = CLZF2.Decompress(m_downloader.bytes);
            string xmlString = IG_StringConvert.GetString(decompressText);
            xmlString = xmlString.Substring(xmlString.IndexOf("<IGGameConfig>"));
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlString);
            XmlNode node = xmlDoc.SelectSingleNode("/IGGameConfig/" + m_sAPKName);
            XmlNodeList xmlList = node.SelectNodes("SplitFile");
            m_iFileNumber = xmlList.Count;
            m_sSplitFileNames = new string[m_iFileNumber];
            m_iSplitFileCrcs = new uint[m_iFileNumber];

            int i = 0;
            foreach (XmlNode subNode in xmlList)
            {
                m_sSplitFileNames[i] = subNode.Attributes["file"].Value;
                // Part names are checked against the APK's own cache folder, which is named after
                // m_sAPKName.
                _CheckSplitFileName(m_sAPKName, m_sSplitFileNames[i]);
                m_iSplitFileCrcs[i] = uint.Parse(subNode.Attributes["crc"].Value);
                ++i;
            }

            m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_LOCAL;
        }
    }

    /// <summary>
    /// Same local check as for bundle parts, but in the APK folder, and it does not count bytes
    /// into totalSize.
    /// </summary>
    IEnumerator DownloadAPKFileFromLocal()
    {
        string sAssetbundleIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" + GameConfig_IG.instance.GetAssetbundlePort();
        string sPath = string.Empty;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sPath = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_sAPKName;
        }
        else
        {
            sPath = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_sAPKName;
        }

        m_downloader = new WWW("file://" + sPath + "/" + m_sSplitFileNames[m_iCurrentIndex]);
        yield return m_downloader;

        if (m_downloader.error != null)
        {
            m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_WEB;
        }
        else
        {
            uint iCrc = Crc32.CountCrc(m_downloader.bytes);

            if (iCrc == m_iSplitFileCrcs[m_iCurrentIndex])
            {
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOADED;
            }
            else
            {
                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_WEB;
            }
        }
    }

    /// <summary>
    /// Same as the bundle web download, but the URL has no random query and the folder comes from
    /// the target version rather than MB_VERSION.
    /// </summary>
    IEnumerator DownloadAPKFileFromWeb()
    {
        string sAssetbundleIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" + GameConfig_IG.instance.GetAssetbundlePort();
        string sAssetbundleFolder = GameConfig_IG.instance.GetAssetbundleFolder();
        m_downloader = new WWW("http://" + sAssetbundleIP_Port + "/" + sAssetbundleFolder + "/" + m_sTargetAPKVersion + "/" + m_sAPKName + "/" + m_sSplitFileNames[m_iCurrentIndex]);
        yield return m_downloader;

        if (m_downloader.error != null)
        {
            Debug.LogError(m_downloader.error);
            m_fixedDownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_WEB;
        }
        else
        {
            uint iCrc = Crc32.CountCrc(m_downloader.bytes);

            if (iCrc == m_iSplitFileCrcs[m_iCurrentIndex])
            {
                string sPath = string.Empty;

                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    sPath = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_sAPKName;
                }
                else
                {
                    sPath = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_sAPKName;
                }

                Directory.CreateDirectory(sPath);

                using (Stream output = File.Create(sPath + "/" + m_sSplitFileNames[m_iCurrentIndex]))
                {
                    output.Write(m_downloader.bytes, 0, m_downloader.bytesDownloaded);
                }

                m_DownloadState = DOWNLOAD_STATE.STATE_DOWNLOADED;
            }
            else
            {
                // A CRC mismatch parks a retry of this part. FixedUpdate retries APK downloads
                // with no network check.
                m_fixedDownloadState = DOWNLOAD_STATE.STATE_DOWNLOAD_FROM_WEB;
            }
        }
    }

    /// <summary>
    /// Writes the parts, in index order and with each chunk reversed, into
    /// "&lt;product&gt;_Update.apk" under persistentDataPath. It deletes each part after copying it
    /// and does no whole-file CRC check.
    /// </summary>
    void _CombineAPK()
    {
        string sPath = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            sPath = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_sAPKName;
        }
        else
        {
            sPath = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_sAPKName;
        }

        // The output path always uses persistentDataPath, whatever the platform.
        string sWriteFile = Application.persistentDataPath + "/" + m_sProductName + "_Update.apk";

        int _BufferSize = (1 << 18) * 2;

        using (Stream output = File.Create(sWriteFile))
        {
            int iTotalLength = 0;
            for (int i = 0; i < m_iFileNumber; ++i)
            {
                byte[] buffer = new byte[(1 << 18) * 2];
                using (Stream input = File.OpenRead(sPath + "/" + m_sSplitFileNames[i]))
                {
                    int bytesToRead = _BufferSize;
                    int bytesRead;
                    // As in the bundle join, the loop reads at most 524288 bytes from each part.
                    while (bytesToRead > 0 && (bytesRead = input.Read(buffer, 0, Math.Min(bytesToRead, (1 << 18) * 2))) > 0)
                    {
                        byte[] temp = new byte[(1 << 18) * 2];
                        for (int j = 0; j < bytesRead; ++j)
                        {
                            temp[j] = buffer[bytesRead - j - 1];
                        }
                        output.Write(temp, 0, bytesRead);
                        bytesToRead -= bytesRead;
                        iTotalLength += bytesRead;
                    }
                    input.Close();
                    // A part that cannot be deleted is kept, and the IOException is swallowed.
                    FileInfo _NewFileInfo = new FileInfo(sPath + "/" + m_sSplitFileNames[i]);
                    if (_NewFileInfo.Exists)
                    {
                        try
                        {
                            _NewFileInfo.Delete();
                        }
                        catch (System.IO.IOException ex)
                        {
                            string _Message = ex.Message;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the zip's version XML. Unlike the other flows, a request error puts the retry straight
    /// back into m_DownloadZIpState, so Update re-requests it on the next frame with no network
    /// check or delay.
    /// </summary>
    IEnumerator DownloadZipXml()
    {
        int iRandNum = UnityEngine.Random.Range(100000, 999999);
        string sZipIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" + GameConfig_IG.instance.GetAssetbundlePort();
        string sZipFolder = GameConfig_IG.instance.GetAssetbundleFolder();

        m_downloader = new WWW("http://" + sZipIP_Port + "/" + sZipFolder + "/" + lannelio.Version.MB_VERSION + "/" + m_ZipXml + "?" + iRandNum.ToString());
        yield return m_downloader;

        if (m_downloader.error != null)
        {
            DebugConsole.LogError("SS : " + m_downloader.error);
            m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_XML;
        }
        else
        {
            byte[] decompressText = CLZF2.Decompress(m_downloader.bytes);
            string xmlString = IG_StringConvert.GetString(decompressText);
            xmlString = xmlString.Substring(xmlString.IndexOf("<IGGameConfig>"));
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlString);
            // Looks up the node named after m_Zipfile. Its crc attribute becomes m_iAssetbundleCrc
            // until the asset bundle XML replaces it.
            XmlNode node = xmlDoc.SelectSingleNode("/IGGameConfig/" + m_Zipfile);
            m_iAssetbundleCrc = uint.Parse(node.Attributes["crc"].Value);
            XmlNodeList xmlList = node.SelectNodes("SplitFile");
            m_iFileNumber = xmlList.Count;
            m_sSplitFileNames = new string[m_iFileNumber];
            m_iSplitFileCrcs = new uint[m_iFileNumber];

            int i = 0;
            foreach (XmlNode subNode in xmlList)
            {
                m_sSplitFileNames[i] = subNode.Attributes["file"].Value;
                _CheckSplitFileName(m_Zipfile, m_sSplitFileNames[i]);
                m_iSplitFileCrcs[i] = uint.Parse(subNode.Attributes["crc"].Value);
                ++i;
            }

            m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_INIT_LOAD_ASSETBUNDLE;
        }
    }

    /// <summary>
    /// Checks the current zip part on disk. A read error or wrong CRC sends the flow to the web
    /// download for the same index.
    /// </summary>
    IEnumerator DownloadZipFileFromLocal()
    {
        string sAssetbundleIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" + GameConfig_IG.instance.GetAssetbundlePort();
        string sPath = string.Empty;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sPath = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
        }
        else
        {
            sPath = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
        }

        m_downloader = new WWW("file://" + sPath + "/" + m_sSplitFileNames[m_iCurrentIndex]);
        yield return m_downloader;

        if (m_downloader.error != null)
        {
            m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_FROM_WEB;
        }
        else
        {
            uint iCrc = Crc32.CountCrc(m_downloader.bytes);

            if (iCrc == m_iSplitFileCrcs[m_iCurrentIndex])
            {
                m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOADED;
            }
            else
            {
                m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_FROM_WEB;
            }
        }
    }

    /// <summary>
    /// Fetches the current zip part and saves it to the zip cache folder after a CRC match. Errors
    /// and mismatches set the retry state directly, so the part is requested again on the next
    /// frame.
    /// </summary>
    IEnumerator DownloadZipFileFromWeb()
    {
        string sZipIP_Port = GameConfig_IG.instance.GetAssetbundleIP() + ":" + GameConfig_IG.instance.GetAssetbundlePort();
        string sZipFolder = GameConfig_IG.instance.GetAssetbundleFolder();
        int iRnd = UnityEngine.Random.Range(0, 1000000);

        m_downloader = new WWW("http://" + sZipIP_Port + "/" + sZipFolder + "/" + lannelio.Version.MB_VERSION + "/" + m_Zipfile + "/" + m_sSplitFileNames[m_iCurrentIndex] + "?" + iRnd.ToString());
        yield return m_downloader;

        if (m_downloader.error != null)
        {
            DebugConsole.LogError("WW : " + m_downloader.error);
            m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_FROM_WEB;
        }
        else
        {
            uint iCrc = Crc32.CountCrc(m_downloader.bytes);

            if (iCrc == m_iSplitFileCrcs[m_iCurrentIndex])
            {
                string sPath = string.Empty;

                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    sPath = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
                }
                else
                {
                    sPath = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
                }

                Directory.CreateDirectory(sPath);

                using (Stream output = File.Create(sPath + "/" + m_sSplitFileNames[m_iCurrentIndex]))
                {
                    output.Write(m_downloader.bytes, 0, m_downloader.bytesDownloaded);
                }

                m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOADED;
            }
            else
            {
                m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_FROM_WEB;
            }
        }
    }

    /// <summary>
    /// Joins the parts, with each chunk reversed, into "&lt;name&gt;.zip" and deletes each part as
    /// it goes. It then re-reads the zip to check its CRC, and on a match records the file's write
    /// time, size and CRC in _info.bin for IsLoaclZipOK.
    /// </summary>
    void _CombineZip()
    {
        #region Combie
        DebugConsole.LogWarning("Combine!!!!!!!!!!!!!!!");

        string sPathTemp = string.Empty;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sPathTemp = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
        }
        else
        {
            sPathTemp = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
        }

        string sWriteFile = sPathTemp + "/" + m_Zipfile + ".zip";

        int _BufferSize = (1 << 18) * 2;
        int iTotalLength = 0;

        using (Stream output = File.Create(sWriteFile))
        {
            for (int i = 0; i < m_iFileNumber; ++i)
            {
                string sDebugLog = string.Empty;
                byte[] buffer = new byte[(1 << 18) * 2];
                using (Stream input = File.OpenRead(sPathTemp + "/" + m_sSplitFileNames[i]))
                {
                    int bytesToRead = _BufferSize;
                    int bytesRead;
                    while (bytesToRead > 0 && (bytesRead = input.Read(buffer, 0, Math.Min(bytesToRead, (1 << 18) * 2))) > 0)
                    {
                        byte[] temp = new byte[(1 << 18) * 2];
                        for (int j = 0; j < bytesRead; ++j)
                        {
                            temp[j] = buffer[bytesRead - j - 1];
                        }

                        output.Write(temp, 0, bytesRead);
                        bytesToRead -= bytesRead;
                        iTotalLength += bytesRead;
                    }

                    input.Close();
                    FileInfo _NewFileInfo = new FileInfo(sPathTemp + "/" + m_sSplitFileNames[i]);
                    if (_NewFileInfo.Exists)
                    {
                        try
                        {
                            _NewFileInfo.Delete();
                        }
                        catch (System.IO.IOException ex)
                        {
                            sDebugLog = ex.Message;
                        }
                    }
                }
            }
        }
        #endregion

        #region Check And Bin
        // iTotalLength counts the bytes written, so the check is skipped when nothing was joined.
        if (iTotalLength != 0)
        {

            bool bCompareOK = false;
            using (Stream output2 = File.OpenRead(sWriteFile))
            {
                // The whole zip is read back into one buffer of the written length for the CRC.
                byte[] buffer = new byte[iTotalLength];

                output2.Read(buffer, 0, iTotalLength);

                uint iCrc = Crc32.CountCrc(buffer);
                if (iCrc == m_iAssetbundleCrc)
                {
                    bCompareOK = true;
                }
            }

            // The record holds three newline-terminated lines. For example "T\nS\nC\n" splits with
            // a limit of 4 into "T", "S", "C" and "", which passes the length test in
            // IsLoaclZipOK.
            if (bCompareOK == true)
            {
                string sAssetbundleLastWriteTime = string.Empty;
                string sAssetbundleFileSize = string.Empty;
                FileInfo _zipFile = new FileInfo(sWriteFile);
                if (_zipFile.Exists)
                {
                    sAssetbundleLastWriteTime = _zipFile.LastWriteTime.ToString();
                    sAssetbundleFileSize = _zipFile.Length.ToString();
                }

                string sInfoFile = sPathTemp +"/"+ m_Zipfile + "_info.bin";
                FileInfo _NewFileInfo = new FileInfo(sInfoFile);
                if (_NewFileInfo.Exists)
                {
                    try
                    {
                        _NewFileInfo.Delete();
                    }
                    catch (System.IO.IOException ex)
                    {
                        string _Message = ex.Message;
                    }
                }

                string sInfoString = string.Empty;
                sInfoString = sInfoString + sAssetbundleLastWriteTime + "\n";
                sInfoString = sInfoString + sAssetbundleFileSize + "\n";
                sInfoString = sInfoString + m_iAssetbundleCrc.ToString() + "\n";

                byte[] bytes = IG_StringConvert.GetBytes(sInfoString);
                byte[] zipData = CLZF2.Compress(bytes);

                File.WriteAllBytes(sInfoFile, zipData);
            }
        }
        #endregion

    }

    /// <summary>
    /// Requires both the .zip and its _info.bin. It then compares the zip's formatted write time,
    /// its length and the expected CRC with the recorded lines.
    /// </summary>
    bool IsLoaclZipOK()
    {
        bool bLaunchFromLocal = false;
        string sPathTemp = string.Empty;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sPathTemp = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
        }
        else
        {
            sPathTemp = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
        }


        string sAssetbundleFilePath = sPathTemp +"/"+ m_Zipfile + ".zip";

        int iBufferSize = 0;
        string sInfoString = string.Empty;
        string sInfoFile = sPathTemp + "/" + m_Zipfile + "_info.bin";

        FileInfo _NewFileInfo = new FileInfo(sInfoFile);

        string sAssetbundleFilePathZIP = sPathTemp + "/" + m_Zipfile + ".zip";

        FileInfo NewFileInfo2 = new FileInfo(sAssetbundleFilePathZIP);

        if (NewFileInfo2.Exists && _NewFileInfo.Exists)
        {
            // Set as soon as both files exist, even if the checks below then fail.
            GameIsExistState = GameIsDownload.STATE_GAME_HAS_RESOURCES;
            iBufferSize = (int)_NewFileInfo.Length;
            using (Stream sReader = File.OpenRead(sInfoFile))
            {
                byte[] buffer = new byte[iBufferSize];
                sReader.Read(buffer, 0, iBufferSize);
                byte[] decompress = CLZF2.Decompress(buffer);
                sInfoString = IG_StringConvert.GetString(decompress);
            }

            string[] line = sInfoString.Split(new char[] { '\n' }, 4);
            if (line.Length > 3)
            {
                string sAssetbundleLastWriteTime = line[0];
                string sAssetbundleFileSize = line[1];
                string sAssetbundleTargetCrc = line[2];
                FileInfo _fileInfo = new FileInfo(sAssetbundleFilePath);

                if (_fileInfo.Exists)
                {
                    if (_fileInfo.LastWriteTime.ToString() == sAssetbundleLastWriteTime)
                    {
                        if (_fileInfo.Length.ToString() == sAssetbundleFileSize && m_iAssetbundleCrc.ToString() == sAssetbundleTargetCrc)
                        {
                            bLaunchFromLocal = true;
                        }
                    }
                }
            }
        }
        return bLaunchFromLocal;
    }

    IEnumerator LoadZipFromLocal()
    {

        string sPathTemp = string.Empty;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sPathTemp = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
        }
        else
        {
            sPathTemp = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
        }


        string sAssetbundleFilePath = sPathTemp + "/" + m_Zipfile + ".zip";

        m_downloader = new WWW("file://" + sAssetbundleFilePath);
        yield return m_downloader;


        if (m_downloader.error != null)
        {
            if (m_DownloadZIpState != DOWNLOAD_ZIP_STATE.STATE_INIT_LOADING_ASSETBUNDLE)
            {
                Debug.LogError(m_downloader.error);
            }
            // A read error falls back to the per-part local check. m_iCurrentIndex is still 0 from
            // STATE_NONE.
            m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_FROM_LOCAL;
        }
        else
        {
            uint iCrc = Crc32.CountCrc(m_downloader.bytes);

            if (iCrc == m_iAssetbundleCrc)
            {
                if (m_bundle != null)
                {
                    m_bundle.Unload(true);
                    m_bundle = null;
                }
                m_bundle = m_downloader.assetBundle;

                m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_COMBINED;

                m_fProcess = 0.5f;
            }
            else
            {
                // A CRC mismatch on a cache launch falls back to the per-part check. In any other
                // state the value stays as it is.
                if (m_DownloadZIpState == DOWNLOAD_ZIP_STATE.STATE_INIT_LOADING_ASSETBUNDLE)
                {
                    m_DownloadZIpState = DOWNLOAD_ZIP_STATE.STATE_DOWNLOAD_FROM_LOCAL;
                }
            }
        }
    }

    /// <summary>
    /// Unpacks the joined zip. On Android and iPhone it goes to "&lt;zip name&gt;/Resources" under
    /// persistentDataPath; elsewhere it goes to "&lt;m_Respath&gt;/AssetBundle" under dataPath.
    /// </summary>
    void _UnZip()
    {
        #region UnZip
        DebugConsole.LogWarning("UNZip!!!!!!!!!!!!!!!");

        string sPathTemp = string.Empty;
        string targetPath = string.Empty;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sPathTemp = Application.persistentDataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
            targetPath = Application.persistentDataPath + "/" + m_Zipfile + "/Resources";

        }
        else
        {
            sPathTemp = Application.dataPath + "/" + m_sDownloadFolder + "/" + m_Zipfile;
            targetPath = Application.dataPath + "/" + m_Respath + "/AssetBundle";

        }


        string sWriteFile = sPathTemp + "/" + m_Zipfile + ".zip";

        // The target folder is created first if it is missing.
        if (!Directory.Exists(targetPath))
        {
            Directory.CreateDirectory(targetPath);
        }

        ZipUtil.Unzip(sWriteFile, targetPath);
        #endregion
    }
}
