/*
 * Hides three option buttons at start and, on click, shows them, moves this button to (0, -45) and
 * disables its UIButton.
 */
using UnityEngine;

public class SettingBtnClick : MonoBehaviour {

	private UIButton setBtn;
	public GameObject speakerBtn;
	public GameObject adBtn;
	public GameObject logWebViewBtn;
	// Use this for initialization
	void Start () {
		speakerBtn.SetActive(false);
		adBtn.SetActive(false);
		logWebViewBtn.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick(){
		this.gameObject.transform.localPosition = new Vector3 (0f, -45f, 0f);
		setBtn = this.gameObject.GetComponent<UIButton> ();
		setBtn.isEnabled = false;
		speakerBtn.SetActive (true);
		adBtn.SetActive (true);
		logWebViewBtn.SetActive (true);
	}
}
