/*
 * Draws a test GUI button that reparents m_goTest under m_goTestCntr when clicked.
 */
using UnityEngine;

public class elecTest : MonoBehaviour {
    public GameObject m_goTest = null;
    public GameObject m_goTestCntr = null;

	void Start () {
	
	}
	
    void OnGUI()
    {
        if (GUI.Button(new Rect(5, 100, 50, 50), "test"))
        {
            m_goTest.transform.parent = m_goTestCntr.transform;
        }
    }
}
