/*
 * Singleton holding the camera that turns the mouse position into UI coordinates; it disables
 * itself in Awake and works through its public method.
 */
using UnityEngine;

public class OK2_TouchMgr : MonoBehaviour {
    public Camera m_Camera;
    private static OK2_TouchMgr m_Instance;
    public static OK2_TouchMgr Instance {
        get { return m_Instance; }
    }

    void Awake() {
        if (m_Camera == null) {
            Debug.LogError("m_Camera is null!");
        }

        m_Instance = this;
        this.enabled = false;
    }

    public Vector3 getMouseWorldPos()
    {
        Vector3 mouse = m_Camera.ScreenToWorldPoint(Input.mousePosition);
        mouse.z = 0;
        // Dividing by the first UIRoot's scale converts world units into that root's local units:
        // with a root scale of 0.5, a world x of 1 becomes 2.
        return mouse / UIRoot.list[0].transform.localScale.x;
    }

    void chkDeskopInput() {
        float mx = Input.GetAxis("Mouse X");
        float my = Input.GetAxis("Mouse Y");
        float roationSpeed = 6.0f;
        if (mx != 0 || my != 0) {
            if (Input.GetMouseButton(0)) {
                Debug.LogWarning("Mouse Drag mx=" + mx + ", my=" + my);
            }
        }
    }

    public void OnDestroy() {
        m_Instance = null;
    }
}
