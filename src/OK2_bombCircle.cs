/*
 * Range circle for the bomb crab. It follows the rotating radar point through OK2_PositionRotate
 * and uses a TweenScale to grow and shrink with its sprite. Awake disables the tween so it plays
 * only when showScale is called.
 */
using UnityEngine;

/// <summary>
/// Ok2 bomb circle.
/// 
/// 閃雷範圍的元件
/// </summary>
public class OK2_bombCircle : OK2_PositionRotate
{
    private TweenScale m_twScale;

    public override void Awake()
    {
        base.Awake();

        if (m_twScale == null)
        {
            m_twScale = gameObject.GetComponent<TweenScale>();
            if (m_twScale == null)
            {
                Debug.LogError("m_twScale is null");
                return;
            }
            else
                m_twScale.enabled = false;
        }
    }
    /// <summary>
    /// 配合sprite的大小做增減縮放的動畫
    /// </summary>
    public void showScale()
    {
        // The tween is looked up again in case Awake did not find it; resetting before enabling
        // replays it from the start on every call.
        if (m_twScale == null)
            m_twScale = gameObject.GetComponent<TweenScale>();

        m_twScale.ResetToBeginning();
        m_twScale.enabled = true;
    }
}
