/*
 * Loads LoadingLabel.xml from the platform's data location with WWW, then parses it into the
 * static m_LoadingXml for other code to read. Start issues the request once, and Update polls it
 * each frame until it finishes without error.
 */
using UnityEngine;
using System.Xml;

public class DownloadLabel : MonoBehaviour {

	WWW xml_file;

	public static XmlDocument m_LoadingXml;

	bool waitForLabels=true;

	// Use this for initialization
	void Start () {
		LoadingLabel ();
	}
	
	// Update is called once per frame
	void Update () {
		// If the download fails, the flag stays true and no new request is made.
		if (waitForLabels && xml_file.isDone&&xml_file.error==null) {
			waitForLabels=false;
			try{
				string str=xml_file.text;
				// Everything before the "<LoadingLabel>" element is dropped before parsing; if the
				// element is missing, Substring throws and the error is only logged.
				str=str.Substring(str.IndexOf("<LoadingLabel>"));
				m_LoadingXml=new XmlDocument();
				m_LoadingXml.XmlResolver=null;
				m_LoadingXml.LoadXml(str);
			}catch(System.Exception e){Debug.LogError("LoadingLabel.xml parse fail: "+e.StackTrace);}
		}
	}
	
	void LoadingLabel(){
		string filePath;
		if (Application.isWebPlayer) {
			filePath=Application.streamingAssetsPath+"/Message/LoadingLabel.xml";		
		}else if (Application.isEditor) {		
			filePath=Application.streamingAssetsPath+"/Message/LoadingLabel.xml";
		} else if (Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer) {
			filePath=Application.streamingAssetsPath+"/Message/LoadingLabel.xml";
		} else {
			filePath=Application.dataPath+"/../Message/LoadingLabel.xml";
		}
		
		if (!Application.isWebPlayer&&Application.platform!=RuntimePlatform.Android) {
			xml_file = new WWW ("file://" + filePath);
		} else {
			xml_file=new WWW(filePath);
		}
	}

}
