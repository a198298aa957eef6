/*
 * Loads the Login scene once two things are ready: the agreement XML has finished downloading and
 * been handled, and the engine has finished loading its config.
 */
using UnityEngine;
using lannelio;
using System.Collections;

public class LoadLogin : MonoBehaviour
{
	private WWW m_WWW;
	private float m_fProgress;
	private bool m_bOpened;
	private bool m_bCheckConfigLoaded;
	private bool m_bAgreementMsgLoaded;


	static AssetBundle m_bundle = null;

	// Use this for initialization
	void Start()
	{
		GameApp.m_bInGame = false;

		StartCoroutine("waitAgreementMsg");
	}


    IEnumerator waitAgreementMsg()
    {
        // Polls every 0.1 seconds and calls OnXmlLoaded only once, after the download is done.
        while (!AgreementMsg.instance.xml_file.isDone)
        {
            yield return new WaitForSeconds(0.1f);
        }
        AgreementMsg.instance.OnXmlLoaded();
        m_bAgreementMsgLoaded = true;
    }
    


	// Update is called once per frame
	void Update()
	{
        // m_bCheckConfigLoaded stops Update from loading the scene more than once.
        if (!m_bCheckConfigLoaded && m_bAgreementMsgLoaded && GameEngine.Instance().IsFinishLoadingConfig())
		{
			m_bCheckConfigLoaded = true;
			Application.LoadLevel("Login");
		}
	}



	void FixedUpdate()
	{
		
	}
}
