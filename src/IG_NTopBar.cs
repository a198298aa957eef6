using System.Collections.Generic;

/// <summary>
/// The lobby's top bar: IG_TopBar in lobby mode, with the jackpot numbers on the game icons and the
/// agreement and password buttons. The icons show the S4R pool (the fourth value), as the game's
/// pool counter does.
/// </summary>
public class IG_NTopBar : IG_TopBar
{
    public delegate void BtnClickedCB();

    /// <summary>
    /// Set when a broadcast S4R value starts the icons rolling; GameS4RAnimation clears it.
    /// </summary>
    public static bool m_bS4R_OnRolling = false;

    public Dictionary<int, IG_NumberAnimation> m_iIDMapNumAni = new Dictionary<int, IG_NumberAnimation>();
    public List<IG_NumberAnimation> m_vecNumAniS4r = new List<IG_NumberAnimation>();

    private BtnClickedCB m_AgreementBtnCB;
    private BtnClickedCB m_PWBtnCB;

    public void SetAgreementBtnCB(BtnClickedCB cb)
    {
        m_AgreementBtnCB = cb;
    }

    public void SetPWBtnCB(BtnClickedCB cb)
    {
        m_PWBtnCB = cb;
    }

    public void OnAgreementBtnClicked()
    {
        if (m_AgreementBtnCB != null)
            m_AgreementBtnCB();
    }

    public void OnPWBtnClicked()
    {
        if (m_PWBtnCB != null)
            m_PWBtnCB();
    }

    public void SetS4R()
    {
        m_bS4R_OnRolling = true;
        _SetS4R(false);
    }

    public void SetS4RNow()
    {
        _SetS4R(true);
    }

    /// <summary>
    /// bNow shows the values at once; otherwise they roll to them.
    /// </summary>
    public void SetGameJP(bool bNow)
    {
        foreach (KeyValuePair<int, IG_NumberAnimation> pair in m_iIDMapNumAni)
        {
            int iJackpot;
            if (pair.Value != null && ClientNetwork.Instance.m_iMapIDJP.TryGetValue(pair.Key, out iJackpot))
            {
                _SetNumber(pair.Value, iJackpot, bNow);
            }
        }
    }

    private void _SetS4R(bool bNow)
    {
        int[] jp = ClientNetwork.Instance.getS4R();
        if (jp == null)
            return;
        foreach (IG_NumberAnimation anim in m_vecNumAniS4r)
        {
            if (anim != null)
                _SetNumber(anim, jp[3], bNow);
        }
    }

    private void _SetNumber(IG_NumberAnimation anim, int iNumber, bool bNow)
    {
        if (bNow)
            anim.SetTargetNumberNow(iNumber);
        else
            anim.SetTargetNumber(iNumber);
    }
}
