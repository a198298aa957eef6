/*
 * Creates one IG_ChangePW dialog from a prefab under this object in Start and opens it when
 * ChpwBtn is clicked; the other methods forward the finish callback or toggle the button.
 */
using UnityEngine;

public class IG_ChangePW_Top : MonoBehaviour
{
    public GameObject ChpwPrefab;
    public UIButton ChpwBtn;

    IG_ChangePW mChpw;

    void Awake()
    {
    }

	// Use this for initialization
	void Start ()
    {
        ChpwBtn.onClick.Add(new EventDelegate(onChpwBtnClicked));

        if (mChpw == null)
        {
            GameObject obj = Instantiate(ChpwPrefab) as GameObject;
            obj.transform.parent = gameObject.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            mChpw = obj.GetComponent<IG_ChangePW>();
        }
	}

    /// <summary>
    /// mChpw is created in Start, so this must be called after Start.
    /// </summary>
    public void SetChangePWFinishCB(IG_ChangePW.cbFunc cb)
    {
        mChpw.SetChpwFinCB(cb);
    }

    public void SetChpwBtnDisable(bool disable)
    {
        // The argument is inverted: true disables the button.
        ChpwBtn.isEnabled = !disable;
    }

    public void SetChpwBtnActive(bool active)
    {
        ChpwBtn.gameObject.SetActive(active);
    }

    public void onChpwBtnClicked()
    {
        mChpw.ShowChangePWScreen();
    }
}
