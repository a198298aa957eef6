/*
 * Keeps this object at the point DEF_RANGE_RADIUS_SIT inside the rotating m_tfbombRotate, while it
 * stays under its own parent. Awake creates a helper child that LateUpdate uses each frame to
 * convert that point into the parent's space.
 */
using UnityEngine;
using DG.Tweening;

public class OK2_PositionRotate : MonoBehaviour
{
    protected Transform m_tf = null;
    protected Transform m_tfPosSet = null;
    protected Transform m_tfParent = null;

    public Vector3 DEF_RANGE_RADIUS_SIT;
    public Transform m_tfbombRotate;

    public virtual void Awake()
    {
        if (m_tfbombRotate == null)
            Debug.LogError("請把負責顯示旋轉的Transform拖進m_tfbombRotate");
        m_tf = transform;
        m_tfParent = m_tf.parent;

        // Helper child under the rotator; it is only used for converting coordinates.
        GameObject goPosSet = NGUITools.AddChild(m_tfbombRotate.gameObject, true);
        goPosSet.name = "__PositionSet__";
        m_tfPosSet = goPosSet.transform;
        m_tfPosSet.localScale = Vector3.one;
    }

    void LateUpdate()
    {
        // Set the offset under the rotator, then reparent; Unity keeps the world position, so
        // localPosition becomes parent space. LateUpdate runs after the frame's Update changes, so
        // the latest rotation is used.
        m_tfPosSet.parent = m_tfbombRotate;
        m_tfPosSet.localPosition = DEF_RANGE_RADIUS_SIT;

        m_tfPosSet.parent = m_tfParent;
        m_tf.localPosition = m_tfPosSet.localPosition;
    }
}
