/*
 * Sets up one lobby game icon from shared XML data. GameState finds the game's node in
 * CategoryEverRun.Icon_xml and reads its sort index. For each flag element whose text is "1", it
 * switches entries of Icon_list on or off by fixed index. The flags run in a set order, and New,
 * Disable, Disappear and Def start with Close_All, so they clear whatever earlier flags switched
 * on. DownloadIcon builds the game's resource paths and, through CheckSceneCrc2, compares the
 * checksum stored in the downloaded info file with the one in CategoryEverRun.Crc_xml to show the
 * download or update marker.
 */
using iGamingDll.iGIconSpecialEV;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class iG_IconControl : MonoBehaviour
{
	public enum IconState
	{
		Icon_none,
		Icon_downloading = 1
	}

	public int Icon_Number;

	public int Icon_Sort;

	public List<string> Category_type;

	public static bool g_bGameType_LowPixel;

	public GameObject[] Icon_list;

	public static int Icon_Total_sum = 0;

	private IG_NumberAnimation m_IGNumAniS4r;

	private IG_NumberAnimation m_IGNumAniJP;

	public static bool reRun_Grid;

	[HideInInspector]
	public IconState GameIconState;

	public bool b_IsUpdate;

	/// <summary>
	/// Set by CommingSoon_State; while it is true, DownloadIcon skips every file check.
	/// </summary>
	private bool CommingSoonMode;

	private void Awake()
	{
	}

	private void Start()
	{
	}

	public void GameState(string gamename)
	{
		if (CategoryEverRun.Icon_xml == null)
		{
			UnityEngine.Debug.LogError("Icon_xml is null!!!");
		}
		// This is an XPath for the Game element whose Name attribute equals gamename; the closing
		// quote and bracket are appended below.
		string text = "/IGGameConfig/Game[@Name='" + gamename;
		if (CategoryEverRun.Icon_xml.SelectSingleNode(text + "']") != null)
		{
			XmlNode xmlNode = CategoryEverRun.Icon_xml.SelectSingleNode(text + "']");
			if (xmlNode.SelectSingleNode("Sort") != null)
			{
				XmlNode xmlNode2 = xmlNode.SelectSingleNode("Sort");
				if (xmlNode2 == null)
				{
					UnityEngine.Debug.LogError("Sort is null!!!");
				}
				else
				{
					// Sort must be integer text. Otherwise int.Parse throws, and the exception
					// leaves GameState before the icon is positioned.
					Icon_Sort = int.Parse(xmlNode2.InnerText);
				}
			}
			if (xmlNode.SelectSingleNode("New") != null)
			{
				XmlNode xmlNode3 = xmlNode.SelectSingleNode("New");
				if (xmlNode3.InnerText == "1")
				{
					New_State();
				}
			}
			if (xmlNode.SelectSingleNode("Hot") != null)
			{
				XmlNode xmlNode4 = xmlNode.SelectSingleNode("Hot");
				if (xmlNode4.InnerText == "1")
				{
					Hot_State();
				}
			}
			if (xmlNode.SelectSingleNode("Normal") != null)
			{
				XmlNode xmlNode5 = xmlNode.SelectSingleNode("Normal");
				if (xmlNode5.InnerText == "1")
				{
					Normal_State();
				}
			}
			if (xmlNode.SelectSingleNode("NormalLock") != null)
			{
				XmlNode xmlNode6 = xmlNode.SelectSingleNode("NormalLock");
				if (xmlNode6.InnerText == "1")
				{
					NormalLock_State();
				}
			}
			if (xmlNode.SelectSingleNode("Disable") != null)
			{
				XmlNode xmlNode7 = xmlNode.SelectSingleNode("Disable");
				if (xmlNode7.InnerText == "1")
				{
					Disable_State();
				}
			}
			// The element name is matched exactly as spelled here.
			if (xmlNode.SelectSingleNode("CommmingSoon") != null)
			{
				XmlNode xmlNode8 = xmlNode.SelectSingleNode("CommmingSoon");
				if (xmlNode8.InnerText == "1")
				{
					CommingSoon_State();
				}
			}
			if (xmlNode.SelectSingleNode("MultiJP") != null)
			{
				XmlNode xmlNode9 = xmlNode.SelectSingleNode("MultiJP");
				if (xmlNode9.InnerText == "1")
				{
					MultiJP_State();
				}
			}
			if (xmlNode.SelectSingleNode("JP") != null)
			{
				XmlNode xmlNode10 = xmlNode.SelectSingleNode("JP");
				if (xmlNode10.InnerText == "1")
				{
					JP_State();
				}
			}
			if (xmlNode.SelectSingleNode("Disappear") != null)
			{
				XmlNode xmlNode11 = xmlNode.SelectSingleNode("Disappear");
				if (xmlNode11.InnerText == "1")
				{
					Disappear_State();
				}
			}
			if (xmlNode.SelectSingleNode("Def") != null)
			{
				XmlNode xmlNode12 = xmlNode.SelectSingleNode("Def");
				if (xmlNode12.InnerText == "1")
				{
					XmlNode xmlNode13 = xmlNode.SelectSingleNode("OpenIcon");
					string text2 = xmlNode13.InnerText;
					Def_openicon(text2);
				}
			}
			// Each call appends, so running GameState twice lists the same category twice.
			if (xmlNode.SelectSingleNode("Category") != null)
			{
				XmlNode xmlNode14 = xmlNode.SelectSingleNode("Category");
				AddCategory(xmlNode14.InnerText);
			}
			if (xmlNode.SelectSingleNode("Descript") != null)
			{
				XmlNode xmlNode15 = xmlNode.SelectSingleNode("Descript");
				GameObject gameObject = null;
				string text3 = string.Empty;
				text3 = xmlNode15.InnerText;
				try
				{
					// When there is no descript child, FindChild returns null and .gameObject
					// throws. The catch logs this and gameObject stays null for the check below.
					if ((UnityEngine.Object)base.gameObject.transform.FindChild("descript").gameObject != (UnityEngine.Object)null)
					{
						gameObject = base.gameObject.transform.FindChild("descript").gameObject;
					}
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.Log("no descript :" + ex);
				}
				if ((UnityEngine.Object)gameObject != (UnityEngine.Object)null)
				{
					gameObject.GetComponentInChildren<UILabel>().text = text3;
				}
				else
				{
					UnityEngine.Debug.Log(gamename + "dont have descript");
				}
			}
		}
		else
		{
			// Without a node the icon is still placed, at whatever Icon_Sort already holds (0 by
			// default).
			DebugConsole.LogError("Node is Null");
			Vector3 localPosition = base.gameObject.transform.localPosition;
			base.gameObject.transform.localPosition = new Vector3(Icon_Sort, localPosition.y, localPosition.z);
			return;
		}
		// Icon_Sort doubles as the local x coordinate: Sort 4 puts the icon at x = 4 and keeps y
		// and z.
		Vector3 localPosition2 = base.gameObject.transform.localPosition;
		base.gameObject.transform.localPosition = new Vector3(Icon_Sort, localPosition2.y, localPosition2.z);
	}

	/// <summary>
	/// Unlike Hot and Normal, this state clears everything first and leaves the atlas animation on
	/// index 1 running; icons tagged EV skip index 1 entirely.
	/// </summary>
	private void New_State()
	{
		Close_All();
		if (base.gameObject.tag != "EV")
		{
			Icon_list[1].SetActive(true);
			Icon_list[1].transform.GetComponent<IG_AnimationAtlas>().enabled = true;
		}
		else
		{
			UnityEngine.Debug.Log("new");
		}
		// Icons whose object name contains OceanKing2 keep index 5 hidden in New, Hot and Normal,
		// whereas NormalLock shows it for every icon.
		if (base.gameObject.name.Contains("OceanKing2"))
		{
			Icon_list[5].SetActive(false);
		}
		else
		{
			Icon_list[5].SetActive(true);
		}
		if ((UnityEngine.Object)Icon_list[7] != (UnityEngine.Object)null)
		{
			Icon_list[7].SetActive(true);
		}
		// Index 10 belongs only to New, as 8 does to Hot and 13 to NormalLock. Index 14 is shared
		// with Normal and moved to y = -200.8.
		Icon_list[10].SetActive(true);
		Icon_list[14].SetActive(true);
		Icon_list[14].transform.localPosition = new Vector3(0f, -200.8f, 0f);
		if ((UnityEngine.Object)Icon_list[3] != (UnityEngine.Object)null)
		{
			Icon_list[3].SetActive(true);
		}
	}

	private void Hot_State()
	{
		if (base.gameObject.tag != "EV")
		{
			Icon_list[1].SetActive(true);
			Icon_list[1].transform.GetComponent<IG_AnimationAtlas>().enabled = false;
		}
		else
		{
			UnityEngine.Debug.Log("Hot_State");
		}
		if (base.gameObject.name.Contains("OceanKing2"))
		{
			Icon_list[5].SetActive(false);
		}
		else
		{
			Icon_list[5].SetActive(true);
		}
		if ((UnityEngine.Object)Icon_list[7] != (UnityEngine.Object)null)
		{
			Icon_list[7].SetActive(true);
		}
		Icon_list[8].SetActive(true);
		if ((UnityEngine.Object)Icon_list[3] != (UnityEngine.Object)null)
		{
			Icon_list[3].SetActive(true);
		}
	}

	public void Normal_State()
	{
		if (base.gameObject.tag != "EV")
		{
			Icon_list[1].SetActive(true);
			Icon_list[1].transform.GetComponent<IG_AnimationAtlas>().enabled = false;
		}
		if (base.gameObject.name.Contains("OceanKing2"))
		{
			Icon_list[5].SetActive(false);
		}
		else
		{
			Icon_list[5].SetActive(true);
		}
		if ((UnityEngine.Object)Icon_list[7] != (UnityEngine.Object)null)
		{
			Icon_list[7].SetActive(true);
		}
		Icon_list[14].SetActive(true);
		Icon_list[14].transform.localPosition = new Vector3(0f, -200.8f, 0f);
		if ((UnityEngine.Object)Icon_list[3] != (UnityEngine.Object)null)
		{
			Icon_list[3].SetActive(true);
		}
	}

	private void NormalLock_State()
	{
		if (base.gameObject.tag != "EV")
		{
			Icon_list[1].SetActive(true);
			Icon_list[1].transform.GetComponent<IG_AnimationAtlas>().enabled = false;
		}
		Icon_list[5].SetActive(true);
		if ((UnityEngine.Object)Icon_list[7] != (UnityEngine.Object)null)
		{
			Icon_list[7].SetActive(true);
		}
		Icon_list[13].SetActive(true);
	}

	/// <summary>
	/// The flag is set even when Icon_list[9] is missing, so DownloadIcon still skips its file
	/// checks while the icon stays unchanged.
	/// </summary>
	private void CommingSoon_State()
	{
		CommingSoonMode = true;
		if ((UnityEngine.Object)Icon_list[9] != (UnityEngine.Object)null)
		{
			Icon_list[9].SetActive(true);
			Icon_list[6].SetActive(true);
			// Index 15, which DownloadIcon shows when no resource file exists, and index 18, which
			// marks a due update, are hidden here along with the rest.
			base.gameObject.GetComponent<LobbyGameBtn>().enabled = false;
			Icon_list[5].SetActive(false);
			Icon_list[8].SetActive(false);
			Icon_list[10].SetActive(false);
			Icon_list[11].SetActive(false);
			Icon_list[12].SetActive(false);
			Icon_list[13].SetActive(false);
			Icon_list[15].SetActive(false);
			Icon_list[16].SetActive(false);
			Icon_list[17].SetActive(false);
			Icon_list[18].SetActive(false);
		}
	}

	private void MultiJP_State()
	{
		GameObject s4RGameObject = GetS4RGameObject();
		if ((UnityEngine.Object)s4RGameObject != (UnityEngine.Object)null)
		{
			s4RGameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Slots 19 and 20 exist only in a 21-entry list; any other length returns null, so
	/// MultiJP_State and JP_State then do nothing.
	/// </summary>
	public GameObject GetS4RGameObject()
	{
		if (Icon_list.Length == 21)
		{
			return Icon_list[19];
		}
		return null;
	}

	public GameObject GetGameOJPbject()
	{
		if (Icon_list.Length == 21)
		{
			return Icon_list[20];
		}
		return null;
	}

	private void JP_State()
	{
		if (Icon_list.Length == 21)
		{
			Icon_list[20].SetActive(true);
		}
	}

	/// <summary>
	/// This state needs a BoxCollider2D on this object. Apart from index 0, only index 6 stays
	/// visible, and the collider is switched off.
	/// </summary>
	public void Disable_State()
	{
		Close_All();
		Icon_list[6].SetActive(true);
		UnityEngine.Debug.Log("no collider");
		base.gameObject.GetComponent<BoxCollider2D>().enabled = false;
	}

	/// <summary>
	/// Shows 11, 12, 16 and 17 and hides 15, without clearing any other entries.
	/// </summary>
	public void Download_State()
	{
		Icon_list[11].SetActive(true);
		Icon_list[12].SetActive(true);
		Icon_list[15].SetActive(false);
		Icon_list[16].SetActive(true);
		Icon_list[17].SetActive(true);
	}

	/// <summary>
	/// This is the only state that hides Icon_list[0], which Close_All leaves alone.
	/// </summary>
	private void Disappear_State()
	{
		Close_All();
		Icon_list[0].SetActive(false);
	}

	private void Def_openicon(string i_OpenIcon)
	{
		Close_All();
		string[] array = i_OpenIcon.Split('.');
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == "1" && (UnityEngine.Object)Icon_list[i] != (UnityEngine.Object)null)
			{
				Icon_list[i].SetActive(true);
			}
		}
	}

	public void Close_All()
	{
		// The loop starts at 1, so Icon_list[0], the entry whose LobbyGameBtn DownloadIcon reads,
		// is never hidden here; null entries are skipped.
		for (int i = 1; i < Icon_list.Length; i++)
		{
			if ((UnityEngine.Object)Icon_list[i] != (UnityEngine.Object)null)
			{
				Icon_list[i].SetActive(false);
			}
		}
	}

	private void AddCategory(string CategoryName)
	{
		Category_type.Add(CategoryName);
	}

	public void DownloadIcon()
	{
		string text = Icon_list[0].GetComponent<LobbyGameBtn>().m_sGameName;
		string text2 = LobbyGameDef.Instance.GetSceneNameByGameName(text);
		// IndexOf > 0 needs the text to start after the first character. A name beginning with
		// OceanKing2 returns 0 and keeps the scene name from LobbyGameDef.
		if (text.IndexOf("OceanKing2") > 0)
		{
			text2 = "OceanKing2";
		}
		// This is checked second, so a name containing both substrings, such as xOceanKing2Plus,
		// ends up as OceanKing2Plus.
		if (text.IndexOf("ceanKing2Plus") > 0)
		{
			text2 = "OceanKing2Plus";
		}
		bool isDownloadResource = base.gameObject.transform.GetComponent<LobbyDownloader>().m_isDownloadResource;
		string text3 = string.Empty;
		string text4 = string.Empty;
		string text5 = string.Empty;
		// Mobile players look for downloads under persistentDataPath and other platforms under
		// dataPath; the low-pixel info file sits in a folder with _low appended.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			text3 = Application.persistentDataPath + "/Downloads/" + text2 + "/" + text2 + ".unity3d";
			text4 = Application.persistentDataPath + "/Downloads/" + text2 + "/" + text2 + "_info.bin";
			text5 = Application.persistentDataPath + "/Downloads/" + text2 + "_low/" + text2 + "_low_info.bin";
		}
		else
		{
			text3 = Application.dataPath + "/Downloads/" + text2 + "/" + text2 + ".unity3d";
			text4 = Application.dataPath + "/Downloads/" + text2 + "/" + text2 + "_info.bin";
			text5 = Application.dataPath + "/Downloads/" + text2 + "_low/" + text2 + "_low_info.bin";
		}
		if (!CommingSoonMode)
		{
			// A low-pixel info file takes priority over the normal one, and with neither present
			// index 15 is shown.
			if (File.Exists(text5))
			{
				CheckSceneCrc2(text5, text2 + "_low");
				DebugConsole.Log("low pixel game");
			}
			else if (File.Exists(text4))
			{
				DebugConsole.Log("normal game");
				CheckSceneCrc2(text4, text2);
			}
			else
			{
				Icon_list[15].SetActive(true);
			}
		}
		string sGameName = base.gameObject.GetComponent<LobbyGameBtn>().m_sGameName;
		bool flag = LobbyGameDef.Instance.IsGameOpenedByGameName(sGameName);
		// A game that LobbyGameDef reports as not opened hides index 15, whatever the file checks
		// found.
		if (!flag)
		{
			Icon_list[15].SetActive(false);
		}
	}

	public void DownloadIconTS()
	{
		// The TweenScale starts only while index 15 is showing. A normalState child, if present,
		// is hidden and index 5 is shown instead.
		if (Icon_list[15].activeSelf)
		{
			Icon_list[15].GetComponent<TweenScale>().enabled = true;
		}
		if ((UnityEngine.Object)base.gameObject.transform.Find("normalState") != (UnityEngine.Object)null)
		{
			base.gameObject.transform.Find("normalState").gameObject.SetActive(false);
			Icon_list[5].SetActive(true);
		}
	}

	public void UpdateIconTS()
	{
		if (Icon_list[18].activeSelf)
		{
			Icon_list[18].GetComponent<TweenScale>().enabled = true;
		}
	}

	/// <summary>
	/// Reads the whole info file, decompresses it with CLZF2 and takes its first line as the stored
	/// checksum, which is compared with the crc attribute of the GameFile element in Crc_xml.
	/// </summary>
	private void CheckSceneCrc2(string sPath, string GameFile)
	{
		string text = string.Empty;
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			text = Application.persistentDataPath + "/Downloads/" + GameFile + "/" + GameFile + "_0.bin";
		}
		else
		{
			text = Application.dataPath + "/Downloads/" + GameFile + "/" + GameFile + "_0.bin";
		}
		// This check only logs; the presence of the _0.bin file is tested again below when
		// deciding the result.
		if (File.Exists(text))
		{
			DebugConsole.Log(GameFile + ".bin exists");
		}
		string s = string.Empty;
		FileInfo fileInfo = new FileInfo(sPath);
		int r = (int)fileInfo.Length;
		using (Stream stream = File.OpenRead(sPath))
		{
			byte[] array = new byte[r];
			stream.Read(array, 0, r);
			byte[] inData = CLZF2.Decompress(array);
			s = IG_StringConvert.GetString(inData);
		}
		// Splits into at most four parts, since only the first line is used.
		string[] array2 = s.Split(new char[] { '\n' }, 4);
		string text2 = array2[0];
		string text3 = string.Empty;
		if (CategoryEverRun.Crc_xml == null)
		{
			UnityEngine.Debug.LogError(base.gameObject.name + " : Crc_xml is null!!!");
			return;
		}
		if (CategoryEverRun.Crc_xml.SelectSingleNode("/IGGameConfig/" + GameFile) != null)
		{
			XmlNode xmlNode = CategoryEverRun.Crc_xml.SelectSingleNode("/IGGameConfig/" + GameFile);
			text3 = xmlNode.Attributes["crc"].Value;
			// A Compare result of 0 with the _0.bin file present means up to date: index 15 is
			// hidden and b_IsUpdate is false. A mismatch or a missing _0.bin shows index 18 and
			// sets b_IsUpdate. Without a GameFile element, nothing changes.
			if (string.Compare(text2, text3) == 0 && File.Exists(text))
			{
				Icon_list[15].SetActive(false);
				b_IsUpdate = false;
			}
			else
			{
				Icon_list[15].SetActive(false);
				Icon_list[18].SetActive(true);
				b_IsUpdate = true;
			}
		}
	}

	/// <summary>
	/// Icon_Total_sum is static, so destroying any one icon resets it for all of them.
	/// </summary>
	private void OnDestroy()
	{
		Icon_Total_sum = 0;
	}
}
