/*
 * Shows news rows parsed from a query-style string, one copy of the template label per message
 * under that label's parent. SetGridContent takes each value after "&msg=" up to the next "&sn=",
 * clones m_Text until there are enough copies, and places each row below the earlier ones. The
 * cancel button plays a click sound and hides the whole page.
 */
using UnityEngine;
using System.Collections.Generic;
using lannelio;

public class NewsPageControl : MonoBehaviour {

	[SerializeField]
	private GameObject m_Text;
	[SerializeField]
	private GameObject m_CancelBtn;

	private List<GameObject> vec_Text; // 用來存複製出來多列的Text物件，以設定各君定位

	private UIPanel m_scrollViewPanel;
	
	void Awake()
	{
	}
	// Use this for initialization
	void Start () {
		vec_Text = new List<GameObject>();

		m_scrollViewPanel = m_Text.transform.parent.parent.GetComponent<UIPanel> ();
		
		// Lobby close btn
		m_CancelBtn.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "OnCancelClicked"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetCloseBtnActive(bool isActive){
		m_CancelBtn.GetComponent<BoxCollider2D> ().enabled = isActive;
	}

	public void SetGridContent(string text)
	{
		List<string> NoticeContent = new List<string>();
		// process
		while (text.Contains("&msg="))
		{
			int start = text.IndexOf("&msg=");
			// Cutting the text at the marker makes the "&sn=" search start after it; for
			// "&msg=Hi&sn=2&msg=Yo" the first pass takes "Hi" and leaves "&sn=2&msg=Yo", and the
			// last message runs to the end.
			text = text.Substring(start);
			start = text.IndexOf("&msg=");
			int end = text.IndexOf("&sn=");
			
			int startMsg = start + "&msg=".Length;
			// the last one
			if (end == -1)
			{
				NoticeContent.Add(text.Substring(startMsg));
				text = text.Remove(start);
			}
			else
			{
				NoticeContent.Add(text.Substring(startMsg, end - startMsg));
				text = text.Remove(start, end - start);
			}

		}

		int iRowCount = NoticeContent.Count; 
		int iTextCount = vec_Text.Count;
		
		// 複製出更多Text物件
		if( iTextCount < iRowCount)
		{
			// Copies are kept in vec_Text across calls and are only ever added, so later calls
			// reuse them.
			for(int i = iTextCount; i < iRowCount; i++)
			{
				vec_Text.Add(GameObject.Instantiate(m_Text) as GameObject);
				vec_Text[i].transform.SetParent(m_Text.transform.parent);
				vec_Text[i].transform.localScale = Vector3.one;
			}
		}

		for (int i = 0; i < iRowCount; i++)
		{
			Debug.Log("sNews[" + i + "] : " + NoticeContent[i]);
			vec_Text[i].GetComponentInChildren<UILabel>().text = NoticeContent[i];

			if(i != 0)
			{
				int _y = 0;
				// Row y is minus the sum of earlier label heights plus a 15 pixel gap each;
				// heights 40 and 60 put the third row at -130.
				for(int j = 0; j < i ; j++)
				{
					// Set next row y position
					_y += vec_Text[j].GetComponent<UILabel>().height;
					_y += 15;
				}
				vec_Text[i].transform.localPosition = new Vector3(0, _y * -1, 0);
			}
			else 
			{
				vec_Text[i].transform.localPosition = Vector3.zero;
			}
		}

		for(int i=0;i < iRowCount;i++)
		{
			vec_Text[i].SetActive(true);
		}
	}

	void OnCancelClicked()
	{
		if (SoundManager.Instance() != null)
		{
			AudioClip btnClicked = SoundManager.Instance().GetSoundFromDic (IG_ResourceLoad.SOUND_SYSTEM_DEF_BTN_CLICKED);
			if(btnClicked != null)
			{
				SoundManager.Instance().PlaySoundByOrder(btnClicked, 0, false);
			}
		}

		this.gameObject.SetActive(false);
	}
}
