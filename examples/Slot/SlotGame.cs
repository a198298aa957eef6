// The slot game's part (SlotGame) and its server's (SlotServer): what a slot game does with the
// slot bar, the top bar, the cheat panel, the jackpot board and the chest game. No reels.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Slot
{
    /// <summary>
    /// Registers the bar's callbacks, runs a round of ROUND_TIME per spin with the server's answer,
    /// starts the chest game when the answer says so and passes its requests to the server.
    /// </summary>
    public class SlotGame : MonoBehaviour
    {
        const float ROUND_TIME = 0.5f;

        public IG_SlotBar m_bar;
        public IG_TopBar m_top;
        public S4R_JpGameCtrl m_jp;
        public S4R_JpBoardMgr m_board;
        public IG_CheatItemBtn[] m_cheatJp;
        public SlotServer m_server = new SlotServer();
        public int m_iSpins;

        SlotServer.SpinResult m_result;
        float m_fRound = -1;
        bool m_bInJp;

        void Start()
        {
            m_bar.ForceStart();
            m_bar.SetBetLevel(m_server.m_arBetLevel);
            SetMoney(true);
            m_bar.SetNegativeBtnClickedCB(OnBetChanged);
            m_bar.SetPositiveBtnClickedCB(OnBetChanged);
            m_bar.SetSpinBtnClickedCB(OnSpin);
            m_bar.SetChangeAutoSpinStateCB(OnAutoSpin);
            m_top.SetInfoBtnClickedCB(() => Debug.Log("[slot] info: bets " + string.Join("/", m_server.m_arBetLevel)
                + ", jackpots " + string.Join("/", m_server.m_vecPool)));

            m_jp.m_JpTitleMgr.setSlotBarUI(m_bar);
            m_jp.m_sendStartReq = () => StartCoroutine(Answer(() => { m_server.JpStart(); m_jp.onRecvStartAck(); }));
            m_jp.m_sendSpinReq = index => StartCoroutine(Answer(() => { m_server.JpSpin(index); m_jp.onRecvSpinAck(); }));
            m_jp.m_sendSettleReq = () => StartCoroutine(Answer(() => { m_server.JpSettle(); m_jp.onRecvSettleAck(); }));

            m_board.SetJpValues(m_server.m_vecPool, true);
            OnBetChanged();

            foreach (IG_CheatItemBtn item in m_cheatJp)
            {
                item.SetCheatItemText("JP game");
                item.SetCheatItemCBKey("JP");
                item.SetCheatItemBtnClickedCB(key => m_server.m_sCheat = key);
            }
            m_bar.SetSpinState(IG_SlotBar.SpinState.State_SpinFinish);
        }

        /// <summary>The server's answer comes on a later frame, as over the network.</summary>
        IEnumerator Answer(System.Action answer)
        {
            yield return null;
            answer();
        }

        void SetMoney(bool bNow)
        {
            bool bEnough;
            m_bar.SetMoney(m_server.m_iMoney, out bEnough);
            if (bNow) m_top.SetMoneyNow(m_server.m_iMoney);
            else m_top.SetMoney(m_server.m_iMoney);
        }

        void OnBetChanged()
        {
            m_board.UpdateJpMode(m_bar.GetNowTotalBet());
        }

        void OnAutoSpin(bool bInAutoSpin)
        {
            m_bar.SetAutoSpinBtnActive(bInAutoSpin);
            m_bar.SetSpinBtnActive(!bInAutoSpin);
        }

        /// <summary>A click during a round stops it at once.</summary>
        void OnSpin(int iTotalBet)
        {
            if (m_fRound >= 0) { m_fRound = 0; return; }
            m_iSpins++;
            m_result = m_server.Spin(iTotalBet);
            Debug.Log("[slot] spin " + iTotalBet + " -> win " + m_result.m_iWin + (m_result.m_bJpGame ? ", chest game" : ""));
            m_bar.SetPositiveNegativeBtnsDisable(true);
            m_bar.SetWinMoneyNow(0);
            m_top.SetMoneyNow(m_server.m_iMoney - m_result.m_iWin);
            m_board.SetJpValues(m_server.m_vecPool);
            m_fRound = ROUND_TIME;
        }

        void Update()
        {
            if (m_fRound >= 0 && (m_fRound -= Time.deltaTime) < 0)
            {
                m_bar.SetWinMoney(m_result.m_iWin);
                if (m_result.m_bJpGame) { m_bInJp = true; m_jp.Spin4RichStart(m_result.m_iTotalBet); }
                else EndRound();
            }
            if (m_bInJp && m_jp.IsJpGameFinish)
            {
                m_bInJp = false;
                m_bar.SetTakeBtnActive(false);
                m_bar.SetSpinBtnActive(true);
                m_bar.AddWinMoney(S4R_GameData.Instance.m_iFinalJPWin);
                m_board.SetJpValues(m_server.m_vecPool);
                EndRound();
            }
        }

        void EndRound()
        {
            SetMoney(false);
            m_bar.SetSpinState(IG_SlotBar.SpinState.State_SpinFinish);
        }
    }

    /// <summary>
    /// The slot game's server: money, the four jackpot pools (mini, minor, major, grand), spins and
    /// the chest game, each answer worked out from what the request carries.
    /// </summary>
    public class SlotServer
    {
        public const int CHESTS = 9, PICKS = 3;
        static readonly int[] POOL_SEED = { 1000, 5000, 20000, 100000 };
        static readonly int[] PAY = { 0, 0, 0, 1, 2, 5 };

        public readonly int[] m_arBetLevel = { 1, 2, 5, 10, 20 };
        public int m_iMoney = 2000;
        public List<int> m_vecPool = new List<int>(POOL_SEED);
        /// <summary>The cheat key for the next spin; "JP" starts the chest game.</summary>
        public string m_sCheat = "";

        System.Random m_rand = new System.Random(11);
        List<int> m_vecMap;
        int m_iLevel, m_iTotal, m_iTarget, m_iRemain;

        public struct SpinResult { public int m_iTotalBet, m_iWin; public bool m_bJpGame; }

        /// <summary>Takes the bet, feeds the pools from it and pays bet × a random line.</summary>
        public SpinResult Spin(int iTotalBet)
        {
            SpinResult r = new SpinResult { m_iTotalBet = iTotalBet };
            m_iMoney -= iTotalBet;
            for (int i = 0; i < m_vecPool.Count; i++) m_vecPool[i] += iTotalBet * (i + 1);
            r.m_iWin = iTotalBet * PAY[m_rand.Next(PAY.Length)];
            m_iMoney += r.m_iWin;
            r.m_bJpGame = m_sCheat == "JP";
            m_sCheat = "";
            if (r.m_bJpGame) m_vecMap = null;
            return r;
        }

        /// <summary>A level's chests; the goals add up across levels, as the goal bar reads them.</summary>
        public void JpStart()
        {
            if (m_vecMap == null) { m_iLevel = 0; m_iTotal = 0; m_iTarget = 0; }
            m_iTarget += 50 * (m_iLevel + 1);
            m_iRemain = PICKS;
            m_vecMap = new List<int>();
            for (int i = 0; i < CHESTS; i++) m_vecMap.Add((10 + m_rand.Next(31)) * (m_iLevel + 1));
            S4R_GameData d = S4R_GameData.Instance;
            d.m_iCurJPLevel = m_iLevel;
            d.m_iJPTargetScores = m_iTarget;
            d.m_iCurLvRemainingJPTimes = m_iRemain;
            d.m_iCurLvAccumulateJPScores = m_iTotal;
        }

        public void JpSpin(int iIndex)
        {
            S4R_GameData d = S4R_GameData.Instance;
            d.m_iThisJPScores = m_vecMap[iIndex];
            m_iTotal += m_vecMap[iIndex];
            m_iRemain--;
            d.m_iCurLvAccumulateJPScores = m_iTotal;
            d.m_iCurLvRemainingJPTimes = m_iRemain;
            d.m_vecCurLvJPScoresMap.Clear();
            d.m_vecCurLvJPScoresMap.AddRange(m_vecMap);
        }

        /// <summary>
        /// Picks left, or the goal reached below the top level: go on (JP_GAME). Otherwise the jackpot of
        /// the level reached is won and its pool starts again (MAIN_GAME).
        /// </summary>
        public void JpSettle()
        {
            S4R_GameData d = S4R_GameData.Instance;
            d.m_iNextStatus = (int)S4R_JpGameCtrl.GAME_STATE.JP_GAME;
            if (m_iRemain > 0) return;
            if (m_iTotal >= m_iTarget && m_iLevel < 3) { m_iLevel++; return; }
            d.m_iNextStatus = (int)S4R_JpGameCtrl.GAME_STATE.MAIN_GAME;
            d.m_iFinalWinJPType = m_iLevel;
            d.m_iFinalJPWin = m_vecPool[m_iLevel];
            m_iMoney += m_vecPool[m_iLevel];
            m_vecPool[m_iLevel] = POOL_SEED[m_iLevel];
            d.m_vecJPValues.Clear();
            d.m_vecJPValues.AddRange(m_vecPool);
            m_vecMap = null;
            Debug.Log("[slot] chest game won jackpot " + m_iLevel + ": " + d.m_iFinalJPWin);
        }
    }
}
