/*
 * Runs a second change-password dialog. Start fills its labels from a shared XML document, wires
 * the handlers and hides the object; ShowChangePWScreen shows it again. A valid submit starts two
 * coroutines: one animates "Processing" in MainMsg and one posts a SOAP envelope built from a
 * template. The animation loops until onRecvChangePWResult sets isRecvResponse, and that method
 * shows either the failure text or SuccessView. Closing after a success fires the callback and
 * returns to login; otherwise the dialog just hides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class IG_ChangePW : MonoBehaviour
{
    public UIButton CloseBtn;
    public UIButton SubmitBtn;

    public GameObject MainView;
    public UILabel MainMsg;

    public GameObject SuccessView;
    public UILabel SuccessMsg;

    public UIInput PWInput_Current;
    public UIInput PWInput_New;
    public UIInput PWInput_NewConfirm;

    public delegate void cbFunc();
    public cbFunc cbChangPWFinish;

    bool isPWChangeSuccess;


    /// <summary>
    /// Cleared when ieProcessing starts and set by onRecvChangePWResult; it is the only exit
    /// condition of the animation loop.
    /// </summary>
    bool isRecvResponse;

    /// <summary>
    /// ChangePWLabel writes indexes 0 to 5 of ChangePwlabel and 0 to 1 of Successlabel, and each
    /// entry needs a UILabel.
    /// </summary>
    public GameObject[] ChangePwlabel;
    public GameObject[] Successlabel;

    System.Xml.XmlDocument m_LoadPWXml;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        m_LoadPWXml = new System.Xml.XmlDocument();
        // ChangePWLabel reads this document right away, so it must already hold every
        // /LoadingLabel/ChangePW node.
        m_LoadPWXml = DownloadLabel.m_LoadingXml;       
        ChangePWLabel();

        CloseBtn.onClick.Add(new EventDelegate(onCloseBtnClicked));
        SubmitBtn.onClick.Add(new EventDelegate(onSubmitBtnClicked));
        PWInput_Current.onChange.Add(new EventDelegate(checkSubmitEnabled));
        PWInput_New.onChange.Add(new EventDelegate(checkSubmitEnabled));
        PWInput_NewConfirm.onChange.Add(new EventDelegate(checkSubmitEnabled));

        MainView.SetActive(false);
        SuccessView.SetActive(false);
        // The object deactivates itself only after the handlers are wired; Start runs once, so
        // showing the dialog again does not wire them twice.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Activates the object before anything else. Submit stays disabled even when the restored
    /// values fill all three fields, until an input raises a change event.
    /// </summary>
    public void ShowChangePWScreen()
    {
        gameObject.SetActive(true);

        isPWChangeSuccess = false;
        MainView.SetActive(true);
        MainMsg.text = string.Empty;
        PWInput_Current.LoadValue();
        PWInput_New.LoadValue();
        PWInput_NewConfirm.LoadValue();
        SubmitBtn.isEnabled = false;
        SuccessView.SetActive(false);
    }

    public void SetChpwFinCB(cbFunc cb)
    {
        cbChangPWFinish = cb;
    }


    /// <summary>
    /// After a success the dialog is not deactivated; the callback runs first, then the game is
    /// left and login is shown.
    /// </summary>
    public void onCloseBtnClicked()
    {
        if (isPWChangeSuccess && cbChangPWFinish != null)
        {
            cbChangPWFinish();
        }

        if (isPWChangeSuccess)
        {
            ClientNetwork.Instance.LeaveGame();
            ClientNetwork.Instance.OnReturnLogin();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same check order as the other dialog: a mismatch with the confirmation is reported
    /// before a new password that equals the current one.
    /// </summary>
    public void onSubmitBtnClicked()
    {
        if (PWInput_New.value != PWInput_NewConfirm.value)
        {
            MainMsg.text = "[b]New password doesn't match the confirm password.";
        }
        else if (PWInput_New.value == PWInput_Current.value)
        {
            MainMsg.text = "[b]New password cannot be same as the old password.";
        }
        else
        {
            MainMsg.text = "[b]Processing";
            // ieProcessing starts first and runs up to its first yield at once, so the buttons are
            // locked and isRecvResponse is false before the request begins. A request that fails
            // without yielding, such as one with an empty URL, therefore still stops the loop.
            StartCoroutine(ieProcessing());
            StartCoroutine(ieSendChpwRequest(ClientNetwork.Instance.m_userClient.userName, PWInput_Current.value, PWInput_New.value, PWInput_NewConfirm.value));
        }


    }

    /// <summary>
    /// On success only SuccessView is turned on; on failure the description replaces the processing
    /// text with a bold prefix.
    /// </summary>
    public void onRecvChangePWResult(bool isSuccess, string discription)
    {
        isRecvResponse = true;
        isPWChangeSuccess = isSuccess;

        if (isPWChangeSuccess)
        {
            SuccessView.SetActive(true);
        }
        else
        {
            MainMsg.text = "[b]" + discription;
        }
    }

    IEnumerator ieProcessing()
    {
        CloseBtn.isEnabled = false;
        SubmitBtn.isEnabled = false;

        isRecvResponse = false;

        int timeCount = 0;

        // The flag is checked after each 0.2 second wait, and the loop exits without writing, so
        // the failure text set by onRecvChangePWResult stays visible.
        while (!isRecvResponse)
        {
            // Cycles 1, 2, 3, 4, 1: after 4, 4 % 4 is 0 and the increment gives 1, so the dots
            // grow every 0.2 seconds over a 0.8 second cycle.
            timeCount %= 4;
            timeCount++;

            switch (timeCount)
            {
                case 1:
                    MainMsg.text = "[b]Processing   ";
                    break;
                case 2:
                    MainMsg.text = "[b]Processing.  ";
                    break;
                case 3:
                    MainMsg.text = "[b]Processing.. ";
                    break;
                case 4:
                    MainMsg.text = "[b]Processing...";
                    break;

            }

            yield return new WaitForSeconds(0.2f);
        }

        // Re-enabled after every response, success included.
        CloseBtn.isEnabled = true;
        SubmitBtn.isEnabled = true;
    }


    /// <summary>
    /// Every failure here gets a readable description instead of a null code.
    /// </summary>
    IEnumerator ieSendChpwRequest(string sPlayerAC, string sOldPW, string sNewPW, string sNewPW2)
    {
        string ChpwURL = lannelio.GameConfig_IG.instance.GetChangePWURL();
        string ChpwHost = lannelio.GameConfig_IG.instance.GetChangePWHost();

        string ChpwEnvelop = string.Empty;

        if (ChpwURL == string.Empty || ChpwHost == string.Empty)
        {
            onRecvChangePWResult(false, "Sorry, Change password URL/Host is not exist!");
        }
        else
        {
            string filepath;


            if (Application.isWebPlayer)
            {
                filepath = Application.streamingAssetsPath + "/ChangePWAsmx.xml";
            }
            else if (Application.isEditor)
            {
                filepath = Application.streamingAssetsPath + "/ChangePWAsmx.xml";
            }
            else if (Application.platform == RuntimePlatform.Android)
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
                onRecvChangePWResult(false, "ChangePWAsmx.xml Read Error!");
            }
            else
            {
                string xmlString = xml_file.text;
                // Each placeholder is replaced everywhere it appears. User values are XML-escaped
                // first, so "a&b" is inserted as "a&amp;b".
                xmlString = xmlString.Replace("mPlayerAccount", System.Security.SecurityElement.Escape(sPlayerAC));
                xmlString = xmlString.Replace("mOldPassword", System.Security.SecurityElement.Escape(sOldPW));  //變更前
                xmlString = xmlString.Replace("mNewPassword1", System.Security.SecurityElement.Escape(sNewPW)); //變更後
                xmlString = xmlString.Replace("mNewPassword2", System.Security.SecurityElement.Escape(sNewPW2));

                ChpwEnvelop = xmlString;

                byte[] ChpwEnvelopByteArr = System.Text.Encoding.UTF8.GetBytes(ChpwEnvelop);

                Hashtable ChpwHeaders = new Hashtable();
                ChpwHeaders.Add("Host", ChpwHost);
                // Sent as SOAP 1.2, which matches the envelope namespace registered when the reply
                // is parsed.
                ChpwHeaders.Add("Content-type", "application/soap+xml; charset=utf-8");
                ChpwHeaders.Add("Content-Length", ChpwEnvelopByteArr.Length.ToString());

                WWW ChpwRequest = new WWW(ChpwURL, ChpwEnvelopByteArr, HashtableToDictionary<string, string>(ChpwHeaders));
                yield return ChpwRequest;

                if (ChpwRequest.error != null)
                {
                    onRecvChangePWResult(false, "ChangePassWord Request Read Error!");
                }
                else
                {
                    checkChpwResult(System.Text.Encoding.UTF8.GetString(ChpwRequest.bytes));
                }
            }
        }
    }
    public static Dictionary<K, V> HashtableToDictionary<K, V>(Hashtable table)
    {
        return table
              .Cast<DictionaryEntry>()
              .ToDictionary(kvp => (K)kvp.Key, kvp => (V)kvp.Value);
    }


    void checkSubmitEnabled()
    {
        if(PWInput_Current.value != string.Empty && PWInput_New.value != string.Empty && PWInput_NewConfirm.value != string.Empty)
        {
            SubmitBtn.isEnabled = true;
        }
        else
        {
            SubmitBtn.isEnabled = false;
        }
    }

    /// <summary>
    /// A result code of 0 succeeds and carries the server message. Any other number fails with the
    /// message and code, so "Wrong" with 3 becomes "Wrong (3)". A missing or non-numeric result
    /// gives the generic load error.
    /// </summary>
    void checkChpwResult(string resultXml)
    {
        Debug.Log("Change Password ResultXml: \n" + resultXml);

        System.Xml.XmlDocument xmlDoc;
        xmlDoc = new System.Xml.XmlDocument();
        xmlDoc.XmlResolver = null;
        try
        {
            xmlDoc.LoadXml(resultXml);
        }
        catch (System.Exception)
        {
            onRecvChangePWResult(false, "ChpwResultXml Can't be load!");
            return;
        }

        if (resultXml != null)
        {
            System.Xml.XmlNamespaceManager xmlNameMgr = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);
            xmlNameMgr.AddNamespace("soap", "http://www.w3.org/2003/05/soap-envelope");
            xmlNameMgr.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xmlNameMgr.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
            xmlNameMgr.AddNamespace("chpw", "http://tempuri.org/");

            // Elements are matched by local name within the namespace bound to chpw; without the
            // prefix the XPath would find nothing.
            System.Xml.XmlNode nodeResult = xmlDoc.SelectSingleNode("//chpw:ChangePlayerPasswordFor7PKResult", xmlNameMgr);
            System.Xml.XmlNode nodeResultMsg = xmlDoc.SelectSingleNode("//chpw:sMsgContent", xmlNameMgr);
            

            int resultCode;
            string sMsg = nodeResultMsg != null ? nodeResultMsg.InnerText : string.Empty;
            if (nodeResult == null || !int.TryParse(nodeResult.InnerText, out resultCode))
            {
                onRecvChangePWResult(false, "ChpwResultXml Can't be load!");
            }
            else if (resultCode == 0)
            {
                onRecvChangePWResult(true, sMsg);
            }
            else
            {
                onRecvChangePWResult(false, sMsg + " (" + nodeResult.InnerText + ")");
            }
        }
        else
        {
            onRecvChangePWResult(false, "ChpwResultXml Can't be load!");
        }

    }

    /// <summary>
    /// Every path must exist in the shared document; a missing node throws during Start, before the
    /// handlers are wired and before the object hides itself.
    /// </summary>
    void ChangePWLabel()
    {
        System.Xml.XmlNode node = m_LoadPWXml.SelectSingleNode("/LoadingLabel/ChangePW/Title1");        
        ChangePwlabel[0].GetComponent<UILabel>().text = node.InnerText;
        System.Xml.XmlNode node_1 = m_LoadPWXml.SelectSingleNode("/LoadingLabel/ChangePW/Current");        
        ChangePwlabel[1].GetComponent<UILabel>().text = node_1.InnerText;        
        System.Xml.XmlNode node_2 = m_LoadPWXml.SelectSingleNode("/LoadingLabel/ChangePW/New");        
        ChangePwlabel[2].GetComponent<UILabel>().text = node_2.InnerText;      
        System.Xml.XmlNode node_3 = m_LoadPWXml.SelectSingleNode("/LoadingLabel/ChangePW/Confirm");        
        ChangePwlabel[3].GetComponent<UILabel>().text = node_3.InnerText;
        System.Xml.XmlNode node_4 = m_LoadPWXml.SelectSingleNode("/LoadingLabel/ChangePW/Descript1");        
        ChangePwlabel[4].GetComponent<UILabel>().text = node_4.InnerText;     
        System.Xml.XmlNode node_5 = m_LoadPWXml.SelectSingleNode("/LoadingLabel/ChangePW/Submit");
        ChangePwlabel[5].GetComponent<UILabel>().text = node_5.InnerText;
         System.Xml.XmlNode node_6 = m_LoadPWXml.SelectSingleNode("/LoadingLabel/ChangePW/Title2");        
        Successlabel[0].GetComponent<UILabel>().text = node_6.InnerText;
        System.Xml.XmlNode node_7 = m_LoadPWXml.SelectSingleNode("/LoadingLabel/ChangePW/Descript2");
        Successlabel[1].GetComponent<UILabel>().text = node_7.InnerText;
    }
}
