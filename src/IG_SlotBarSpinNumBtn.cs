/*
 * Auto-spin count button: shows its Inspector-set m_iSpinNumber on its Label child and, when NGUI
 * sends OnClick, passes that number to the callback IG_SlotBar registers.
 */
using UnityEngine;

public class IG_SlotBarSpinNumBtn : MonoBehaviour {

	public int m_iSpinNumber;
    
    private SpinNumberBtnClickedCB m_SpinNumberBtnClickedCB;
    
    // Use this for initialization
	void Start () {
	
        Transform _TextTransform = gameObject.transform.Find("Label");
        UILabel label = _TextTransform.gameObject.GetComponent<UILabel>();
        label.text = m_iSpinNumber.ToString();
	}    

    void Update()
    {

    }
    
    /// <summary>
    /// Clicks before a callback is registered are ignored.
    /// </summary>
    void OnClick()
    {
        if (m_SpinNumberBtnClickedCB != null)
        {
            m_SpinNumberBtnClickedCB(m_iSpinNumber);
        }
    }
    public void SetSpinNumberBtnClickedCB(SpinNumberBtnClickedCB cb)
    {
        m_SpinNumberBtnClickedCB = cb;
    }
}
