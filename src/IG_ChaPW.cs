/*
 * Runs a change-password dialog. Three inputs decide whether Submit is enabled. Submit checks that
 * the new password matches its confirmation and differs from the current one, then
 * ieSendChpwRequest fills an XML envelope template and posts it to the configured URL.
 * checkChpwResult parses the reply and every outcome ends in onRecvChangePWResult, which stores
 * isPWChangeSuccess and shows one result object inside MsgView. onCloseBtnClicked reads that flag
 * to either clear and close the dialog and fire the finish callback, or reset the messages so the
 * user can edit and submit again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using lannelio;
using System.Xml;

public class IG_ChaPW : MonoBehaviour
{
    public UIButton CloseBtn;
    public UIButton SubmitBtn;
    public UIButton ConfirmBtn;

    public GameObject MainView;

    public GameObject MsgView;

    public UILabel AccountLabel;

    public UIInput PWInput_Current;
    public UIInput PWInput_New;
    public UIInput PWInput_NewConfirm;

    public delegate void cbFunc();
    /// <summary>
    /// Called from onCloseBtnClicked only when the last result was a success; while null, nothing
    /// is called.
    /// </summary>
    public cbFunc cbChangPWFinish;

    /// <summary>
    /// Reset to false by ShowChangePWScreen and set by onRecvChangePWResult; it picks the branch
    /// that onCloseBtnClicked takes.
    /// </summary>
    bool isPWChangeSuccess;

    /// <summary>
    /// Shown while a request is running and hidden by onRecvChangePWResult on every outcome,
    /// including failures that happen before any network call.
    /// </summary>
    public GameObject Loadinglobby;

    XmlDocument m_LoadPWXml;


    public AudioClip m_clicked_sound;
    public GameObject GoSuccess;
    public GameObject GoOriginal_error; 
    public GameObject GoInterDifferently;
    public GameObject GoAdjustment_Error;
    public GameObject GoTheSame;
    public GameObject GoSuccessSymbol;  //成功符號
    public GameObject GOfailureSymbol;

    /// <summary>
    /// Static, so it is shared by all instances and kept between requests; it is regenerated only
    /// when empty or when StaticSession.CheckCode rejects it.
    /// </summary>
    static string SessionCode = string.Empty;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        m_LoadPWXml = new XmlDocument();
        m_LoadPWXml = DownloadLabel.m_LoadingXml;
        CloseBtn.onClick.Add(new EventDelegate(onExitBtnClicked));
        SubmitBtn.onClick.Add(new EventDelegate(onSubmitBtnClicked));
        ConfirmBtn.onClick.Add(new EventDelegate(onCloseBtnClicked));
        // Every edit re-runs checkSubmitEnabled, so Submit is enabled only while all three fields
        // are non-empty.
        PWInput_Current.onChange.Add(new EventDelegate(checkSubmitEnabled));
        // Pressing submit in a field moves focus to the next field; the confirm field has no
        // submit handler, so focus stops there.
        PWInput_Current.onSubmit.Add(new EventDelegate(delegate()
            {
                PWInput_New.isSelected = true;
            }));
        PWInput_New.onChange.Add(new EventDelegate(checkSubmitEnabled));
        PWInput_New.onSubmit.Add(new EventDelegate(delegate()
            {
                PWInput_NewConfirm.isSelected = true;
            }));
        PWInput_NewConfirm.onChange.Add(new EventDelegate(checkSubmitEnabled));
    }

    /// <summary>
    /// Clears the previous result, restores the stored input values with LoadValue and hides all
    /// messages, then sets Submit from the restored values.
    /// </summary>
    public void ShowChangePWScreen()
    {

        AccountLabel.text = ClientNetwork.Instance.m_userClient.userName;

        isPWChangeSuccess = false;

        SubmitBtn.isEnabled = false;


        // onSubmitBtnClicked turns these colliders off while a request runs, and exiting with the
        // close button does not turn them back on, so they are re-enabled here.
        PWInput_Current.GetComponent<BoxCollider2D>().enabled = true;
        PWInput_New.GetComponent<BoxCollider2D>().enabled = true;
        PWInput_NewConfirm.GetComponent<BoxCollider2D>().enabled = true;


        MainView.SetActive(true);
        PWInput_Current.LoadValue();
        PWInput_New.LoadValue();
        PWInput_NewConfirm.LoadValue();

        MsgDisable();

        checkSubmitEnabled();
    }

    /// <summary>
    /// Hides the panel and every result object, including both symbols, so a later ShowMsg shows
    /// only the object it is given.
    /// </summary>
    public void MsgDisable()
    {
        MsgView.SetActive(false);

        GoOriginal_error.SetActive(false);
        GoInterDifferently.SetActive(false);
        GoAdjustment_Error.SetActive(false);
        GoTheSame.SetActive(false);

        GoSuccess.SetActive(false);

        GoSuccessSymbol.SetActive(false);
        GOfailureSymbol.SetActive(false);

    }


    public void SetChpwFinCB(cbFunc cb)
    {
        cbChangPWFinish = cb;
    }


    /// <summary>
    /// Only hides MainView: the success flag and the field values are left as they are, and the
    /// finish callback is not fired even after a success.
    /// </summary>
    public void onExitBtnClicked()
    {
        if (SoundManager.Instance() != null)
        {
            AudioClip clip = SoundManager.Instance().GetSoundFromDic(IG_ResourceLoad.SOUND_SYSTEM_DEF_BTN_CLICKED);
            if (clip != null)
            {
                SoundManager.Instance().PlaySoundByOrder(clip);
            }
        }

        MainView.SetActive(false);
    }


    /// <summary>
    /// Re-enables CloseBtn, which onSubmitBtnClicked disables during a request; callers turn on the
    /// success or failure symbol themselves.
    /// </summary>
    public void ShowMsg(GameObject msgContent)
    {
        CloseBtn.isEnabled = true;
        msgContent.SetActive(true);
        MsgView.SetActive(true);
       


    }

    /// <summary>
    /// Handles the confirm button on the message panel; both the SoundManager click and the
    /// GameEngine clip can play.
    /// </summary>
    public void onCloseBtnClicked()
    {
        if (SoundManager.Instance() != null)
        {
            AudioClip clip = SoundManager.Instance().GetSoundFromDic(IG_ResourceLoad.SOUND_SYSTEM_DEF_BTN_CLICKED);
            if (clip != null)
            {
                SoundManager.Instance().PlaySoundByOrder(clip);
            }
        }

        if (m_clicked_sound != null && GameEngine.Instance() != null)
        {
            GameEngine.Instance().PlaySound(m_clicked_sound);
        }

        // The callback runs before the views are hidden and the fields cleared.
        if (isPWChangeSuccess && cbChangPWFinish != null)
        {
            cbChangPWFinish();
        }

        if (isPWChangeSuccess)
        {
            MainView.SetActive(false);
            MsgView.SetActive(false);
            GoSuccess.SetActive(false);
            GoSuccessSymbol.SetActive(false);

            PWInput_Current.value = string.Empty;
            PWInput_New.value = string.Empty;
            PWInput_NewConfirm.value = string.Empty;
        }
        else
        {
            // After a server failure Submit is still disabled from the request; this enables it
            // again if all three fields still hold text.
            checkSubmitEnabled();
            
            PWInput_Current.LoadValue();
            PWInput_New.LoadValue();
            PWInput_NewConfirm.LoadValue();


            MsgView.SetActive(false);
            GoOriginal_error.SetActive(false);
            GoInterDifferently.SetActive(false);
            GoAdjustment_Error.SetActive(false);
            GoTheSame.SetActive(false);
            GOfailureSymbol.SetActive(false);


            // Unlocks the inputs that were locked for the request, so the user can correct the
            // values and submit again.
            PWInput_Current.GetComponent<BoxCollider2D>().enabled = true;
            PWInput_New.GetComponent<BoxCollider2D>().enabled = true;
            PWInput_NewConfirm.GetComponent<BoxCollider2D>().enabled = true;

        }
    }

    /// <summary>
    /// The mismatch check runs first. For example, with current "abc", new "abc" and confirm "abd",
    /// the user sees GoInterDifferently, not GoTheSame. A local failure leaves the inputs and
    /// Submit usable.
    /// </summary>
    public void onSubmitBtnClicked()
    {

        if (m_clicked_sound != null && GameEngine.Instance() != null)
        {
            GameEngine.Instance().PlaySound(m_clicked_sound);
        }


        if (PWInput_New.value != PWInput_NewConfirm.value)
        {
            GOfailureSymbol.SetActive(true);
            ShowMsg(GoInterDifferently);
        }
        else if (PWInput_New.value == PWInput_Current.value)
        {
            GOfailureSymbol.SetActive(true);
            ShowMsg(GoTheSame);
        }
        else
        {
            // Locks the inputs, Close and Submit so the values can't change and a second request
            // can't start. ShowMsg restores Close, and the close handler restores the rest.
            Loadinglobby.SetActive(true);
            PWInput_Current.GetComponent<BoxCollider2D>().enabled = false;
            PWInput_New.GetComponent<BoxCollider2D>().enabled = false;
            PWInput_NewConfirm.GetComponent<BoxCollider2D>().enabled = false;
            CloseBtn.isEnabled = false;
            SubmitBtn.isEnabled = false;

            string appName = "Lobby";
            StartCoroutine(ieSendChpwRequest(appName, ClientNetwork.Instance.m_userClient.userName, PWInput_Current.value, PWInput_New.value, PWInput_NewConfirm.value));
        }
    }

    /// <summary>
    /// Single end point for every outcome. A null ErrorCode comes from local failures: missing
    /// config, an unreadable template, a network error or an unparsable or incomplete reply.
    /// </summary>
    public void onRecvChangePWResult(bool isSuccess, string ErrorCode)
    {
        Debug.Log("isSuccess:" + isSuccess);
        isPWChangeSuccess = isSuccess;

        Loadinglobby.SetActive(false);

        if (isPWChangeSuccess)
        {
            GoSuccessSymbol.SetActive(true);
            ShowMsg(GoSuccess);
        }
        else
        {
            GOfailureSymbol.SetActive(true);
            // This is a substring test, so the server text "2100" matches, and so does "12100";
            // any other code, or none, shows GoAdjustment_Error.
            if (ErrorCode != null && ErrorCode.Contains("2100"))
                ShowMsg(GoOriginal_error);           //原始密碼輸入錯誤
            else
                ShowMsg(GoAdjustment_Error);
        }
    }


    void FixedUpdate()
    {

    }


    /// <summary>
    /// Yields twice, once for the template read and once for the POST; every failure path reports
    /// false with a null code.
    /// </summary>
    IEnumerator ieSendChpwRequest(string appName, string sPlayerAC, string sOldPW, string sNewPW, string sNewPW2)
    {
        string ChpwURL = lannelio.GameConfig_IG.instance.GetChangePWURL();
        string ChpwHost = lannelio.GameConfig_IG.instance.GetChangePWHost();

        string ChpwEnvelop = string.Empty;

        // With an empty URL or host, the result is reported before the first yield, so it arrives
        // inside the StartCoroutine call.
        if (ChpwURL == string.Empty || ChpwHost == string.Empty)
        {
            onRecvChangePWResult(false, null);
        }
        else
        {
            string filepath;


            // Web, editor, Android and iOS read the template from streaming assets; other players
            // read the file next to the data folder.
            if (Application.isWebPlayer)
            {
                filepath = Application.streamingAssetsPath + "/ChangePWAsmx.xml";
            }
            else if (Application.isEditor)
            {
                filepath = Application.streamingAssetsPath + "/ChangePWAsmx.xml";
            }
            else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                filepath = Application.streamingAssetsPath + "/ChangePWAsmx.xml";
            }
            else
            {
                filepath = Application.dataPath + "/../ChangePWAsmx.xml";
            }



            WWW xml_file;


            if (Application.isWebPlayer || Application.platform == RuntimePlatform.Android)
            {

                xml_file = new WWW(filepath);

            }
            else
            {
                xml_file = new WWW("file://" + filepath);
            }

            yield return xml_file;


            if (xml_file.error != null)
            {
                onRecvChangePWResult(false, null);
            }
            else
            {
                if (SessionCode == string.Empty || (StaticSession.CheckCode(SessionCode) == false))
                {
                    SessionCode = StaticSession.GenCode();
                }

                string xmlString = xml_file.text;
				// The text is read before the WWW object is disposed.
				xml_file.Dispose();

                // Placeholders are plain-text replacements, and each one is replaced everywhere it
                // appears. The user values are XML-escaped so that a password such as a<b goes in
                // as a&lt;b and the envelope stays well formed.
                xmlString = xmlString.Replace("msStaticSession", SessionCode);
                xmlString = xmlString.Replace("msAppName", appName);
                
                xmlString = xmlString.Replace("msPlayerAccount", System.Security.SecurityElement.Escape(sPlayerAC));
                xmlString = xmlString.Replace("msOldPassword", System.Security.SecurityElement.Escape(sOldPW));  //變更前
                xmlString = xmlString.Replace("msNewPassword", System.Security.SecurityElement.Escape(sNewPW)); //變更後

                ChpwEnvelop = xmlString;

                // Content-Length counts UTF-8 bytes, not characters: a password containing "é"
                // adds 2 bytes for that letter.
                byte[] ChpwEnvelopByteArr = System.Text.Encoding.UTF8.GetBytes(ChpwEnvelop);

                Hashtable ChpwHeaders = new Hashtable();
                ChpwHeaders.Add("Host", ChpwHost);
                ChpwHeaders.Add("Content-type", "text/xml; charset=utf-8");
                ChpwHeaders.Add("Content-Length", ChpwEnvelopByteArr.Length.ToString());

                // Every header key and value is a string, so the casts in HashtableToDictionary
                // succeed.
                WWW ChpwRequest = new WWW(ChpwURL, ChpwEnvelopByteArr, HashtableToDictionary<string, string>(ChpwHeaders));
                yield return ChpwRequest;

                if (ChpwRequest.error != null)
                {
                    DebugConsole.LogError(ChpwRequest.error);
                    onRecvChangePWResult(false, null);
                }
                else
                {
                    checkChpwResult(System.Text.Encoding.UTF8.GetString(ChpwRequest.bytes));
                }
            }
        }
    }
    /// <summary>
    /// Casts each entry to K and V; an entry of another type throws InvalidCastException. Duplicate
    /// keys can't arise because Hashtable keys are already unique.
    /// </summary>
    public static Dictionary<K, V> HashtableToDictionary<K, V>(Hashtable table)
    {
        return table
              .Cast<DictionaryEntry>()
              .ToDictionary(kvp => (K)kvp.Key, kvp => (V)kvp.Value);
    }


    /// <summary>
    /// Only empty strings count as missing, so a field holding just a space still enables Submit.
    /// </summary>
    void checkSubmitEnabled()
    {
        if (PWInput_Current.value != string.Empty && PWInput_New.value != string.Empty && PWInput_NewConfirm.value != string.Empty)
        {
            SubmitBtn.isEnabled = true;
        }
        else
        {
            SubmitBtn.isEnabled = false;
        }
    }

    void checkChpwResult(string resultXml)
    {
        DebugConsole.Log("Change Password ResultXml: \n" + resultXml);

        XmlDocument xmlDoc;
        xmlDoc = new XmlDocument();
        // With no resolver, LoadXml does not fetch external DTDs or entities named in the reply.
        xmlDoc.XmlResolver = null;
        try
        {
            xmlDoc.LoadXml(resultXml);
        }
        catch (System.Exception)
        {
            // A malformed reply is reported as a failure with a null code, which shows
            // GoAdjustment_Error.
            onRecvChangePWResult(false, null);
            return;
        }

        if (resultXml != null)
        {
            XmlNamespaceManager xmlNameMgr = new XmlNamespaceManager(xmlDoc.NameTable);
            // XPath can only match namespaced elements through a prefix, so the reply namespace is
            // bound to "default" here.
            xmlNameMgr.AddNamespace("default", "http://tempuri.org/");

            XmlNode ErrorCode = xmlDoc.SelectSingleNode("//default:LobbyChangePlayerPasswordResult", xmlNameMgr);
            // The message node is only logged; it never reaches the UI.
            XmlNode nodeResultMsg = xmlDoc.SelectSingleNode("//default:sMsgContent", xmlNameMgr);


            if (ErrorCode == null)
            {
                onRecvChangePWResult(false, null);
                return;
            }

            DebugConsole.Log("ErrorCode:" + ErrorCode.InnerText);
            DebugConsole.Log("nodeResultMsg:" + (nodeResultMsg != null ? nodeResultMsg.InnerText : string.Empty));

            int code;
            // int.TryParse accepts surrounding whitespace and leading zeros, so "0", " 0" and "00"
            // all count as success; non-numeric text such as "OK" fails and is passed on as the
            // code.
            if (int.TryParse(ErrorCode.InnerText, out code) && code == 0)
            {
                onRecvChangePWResult(true, ErrorCode.InnerText);
            }
            else
            {
                onRecvChangePWResult(false, ErrorCode.InnerText);
            }
        }
        else
        {
            onRecvChangePWResult(false, null);
        }

    }
}
