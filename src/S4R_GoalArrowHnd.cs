/*
 * Moves the goal marker on the goal bar, either at once or by a tween. setGoalPos stops any
 * running move and jumps the container to a Y, while setGoalTo tweens the container from where it
 * is now and plays the sprite animation. When that tween finishes, _onGoalToOK stops the
 * animation, shows its first frame and hides the alpha arrow, which showAlphaArrow starts on its
 * own. init and clear only hide the arrow.
 */
using UnityEngine;

public class S4R_GoalArrowHnd : MonoBehaviour {

    public iG_UISpriteAnimation m_aniGoal;  //180_UI_GoalStone Clone
    public TweenPosition m_twPosCntr;        //180_UI_GoalStone Bg
    public TweenAlpha m_twAlphaArrow;

    Transform m_tfCntr;
    /// <summary>
    /// Reused target position: only y is ever written, so the container always moves along x = 0, z
    /// = 0.
    /// </summary>
    Vector3 m_v3Pos;

    void Awake()
    {
        if (m_aniGoal == null)
        {
            Debug.LogError("m_aniGoal is null");
        }
        if (m_twPosCntr == null)
        {
            Debug.LogError("m_twPosCntr is null");
        }
        if (m_twAlphaArrow == null)
        {
            Debug.LogError("m_twAlphaArrow is null");
        }
        m_aniGoal.enabled = false;
        m_twPosCntr.enabled = false;
        // Registered once here, so every finished container move ends the goal animation and hides
        // the arrow.
        m_twPosCntr.onFinished.Add(new EventDelegate(_onGoalToOK));
        m_twAlphaArrow.enabled = false;

        m_v3Pos = Vector3.zero;
        m_tfCntr = m_twPosCntr.transform;

        m_twAlphaArrow.gameObject.SetActive(false);
    }

    void Start()
    {
        this.enabled = false;
    }

    public void init()
    {
        m_twAlphaArrow.gameObject.SetActive(false);
    }

    public void clear()
    {
        init();
    }

    public void showAlphaArrow()
    {
        m_twAlphaArrow.gameObject.SetActive(true);
        m_twAlphaArrow.ResetToBeginning();
        m_twAlphaArrow.enabled = true;
    }

    /// <summary>
    /// 移動目標物到對的位置
    /// </summary>
    /// <param name="GoalY"></param>
    public void setGoalPos(float GoalY)
    {
        // Stopping a running move keeps the tween from overwriting the jump on its next frame.
        if (m_twPosCntr.enabled)
        {
            m_twPosCntr.enabled = false;
        }
        m_v3Pos.y = GoalY;
        m_tfCntr.localPosition = m_v3Pos;
    }

    /// <summary>
    /// 移動目標物到對的位置 + 開始行進中的動畫
    /// </summary>
    /// <param name="GoalY"></param>
    public void setGoalTo(float GoalY)
    {
        // A move already in progress is never interrupted; the new Y is dropped, not queued.
        if(m_twPosCntr.enabled)
        {
            return;
        }
        m_v3Pos.y = GoalY;
        // Starting from the current position, with value set to match, stops the container from
        // snapping back to an older start point when the tween is reset.
        m_twPosCntr.from = m_tfCntr.localPosition;
        m_twPosCntr.value = m_tfCntr.localPosition;
        m_twPosCntr.ResetToBeginning();
        m_twPosCntr.to = m_v3Pos;
        m_twPosCntr.enabled = true;
        m_aniGoal.ResetToBeginning(false);
        m_aniGoal.enabled = true;
    }

    /// <summary>
    /// goal到OK
    /// </summary>
    private void _onGoalToOK()
    {
        m_aniGoal.enabled = false;
        m_aniGoal.ChangeSprite(0);
        m_twAlphaArrow.enabled = false;
        m_twAlphaArrow.ResetToBeginning();
        m_twAlphaArrow.gameObject.SetActive(false);
    }
}
