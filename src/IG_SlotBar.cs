/*
 * Runs a slot machine's bet bar: bet-level selection, spin, start, take and auto-spin buttons, the
 * win display and the spin state. Button scripts set the public static click flags. Update
 * consumes each flag once per frame, runs its handler only while that button's disable flag is
 * off, then makes every UIButton's look match those flags. Game code wires behaviour through the
 * Set...CB callbacks, supplies money through SetMoney and bet levels through SetBetLevel, and
 * reports progress through SetSpinState. The State_SpinFinish step of SetSpinState re-checks funds
 * and lets Update start the next auto spin. Start (or ForceStart) must run first, since it finds
 * every child object the other methods use.
 */
using UnityEngine;
using System;
using lannelio;

public class IG_SlotBar : MonoBehaviour
{
	/// <summary>
	/// SpinState: 下注結果的狀態
	/// </summary>
	public enum SpinState
	{
		State_SpinStart = 0,            //	下注剛送出
		State_SpinStopRightNow = 1,		//	Spin的結果已經出來了，可以準備按Stop了
		State_SpinSettle = 2,			//	送出Stop，要停輪等待所有動作結束，Slot盤面為Server端實際結果值
		State_SpinFinish = 3,			//	所有盤面動作結束都已完成，Slot盤面已回復Spin前準備做下次Spin的動畫，及設定Slot遊戲完全結束
	}

	/// <summary>
	/// Static, so button scripts such as IG_SlotBarSpinBtn can set them without a reference. Update
	/// reads and clears each flag on its next run, so several clicks within one frame count as one.
	/// </summary>
	public static bool m_bNegativeBtnClicked = false;									//	以下是Player在這個下注區按鈕時的設定的值
	public static bool m_bPositiveBtnClicked = false;
	public static bool m_bSpinBtnClicked = false;
	public static bool m_bSpinBtnHoldPressed = false;
	public static bool m_bStartBtnClicked = false;
	public static bool m_bAutoSpinBtnClicked = false;

	public static bool m_bTakeBtnClicked = false;

	/// <summary>
	/// Checked in Update both to drop clicks and to grey out the matching UIButton; the
	/// Set...Disable methods and the fund check change them.
	/// </summary>
	private bool m_bNegativeBtnDisable = false;											//	以下是控制這個下注區按鈕是否可以按的值
	private bool m_bPositiveBtnDisable = false;
	private bool m_bSpinBtnDisable = false;
	private bool m_bStartBtnDisable = false;
	private bool m_bAutoSpinBtnDisable = false;

	private bool m_bTakeBtnDisable = false;

	private UIButton m_NegativeUIButton = null;
	private UIButton m_PositiveUIButton = null;
	private UIButton m_SpinUIButton = null;
	private UIButton m_StartUIButton = null;
	private UIButton m_AutoSpinUIButton = null;

	private UIButton m_TakeUIButton = null;
	private UIButton m_TurboUIButton = null;

	private UILabel m_PlayLabel = null;
	private UILabel m_TotalPlayLabel = null;
	private UILabel m_AutoSpinLabel = null;
	private IG_NumberAnimation m_WinMoneyAnimation = null;
	/// <summary>
	/// Per-line bet for each level; m_iCurrentBetLevelIndex points into it and the total bet is
	/// that value times m_iLines. While it is null or empty, the bet and spin handlers do nothing
	/// and the fund check disables the bet and spin buttons.
	/// </summary>
	private int[] m_BetLevelArray = null;
	private int m_iCurrentBetLevelIndex = 0;
	/// <summary>
	/// Balance last given to SetMoney; it is compared against level * m_iLines wherever
	/// affordability is decided.
	/// </summary>
	private int m_iMoney = 0;

	/// <summary>
	/// Optional callbacks supplied by game code; every caller checks for null first, so unset ones
	/// are skipped.
	/// </summary>
	private SpinBtnClickedCB m_SpinBtnClickedCB = null;
	private StartBtnClickedCB m_StartBtnClickedCB = null;
	private ChangeAutoSpinStateCB m_ChangeAutoSpinStateCB = null;
	private TakeBtnClickedCB m_TakeBtnClickedCB = null;
	private NegativeBtnClickedCB m_NegativeBtnClickedCB = null;
	private PositiveBtnClickedCB m_PositiveBtnClickedCB = null;

	/// <summary>
	/// Starts at State_SpinFinish so the first spin and the hold-press panel are allowed; a
	/// successful spin click sets State_SpinStart and callers move it on through SetSpinState.
	/// </summary>
	private IG_SlotBar.SpinState m_SpinState = SpinState.State_SpinFinish;
	private GameObject m_SpinBtn = null;
	private GameObject m_StartBtn = null;
	private GameObject m_AutoSpinBtn = null;
	private GameObject m_TakeBtn = null;
	private GameObject m_TakeLight = null;

	private GameObject m_AutoSpinPanel = null;
	private bool m_bAutoSpinPanelOpened = false;
	private bool m_bInAutoSpin = false;
	/// <summary>
	/// Set when Update launches an auto spin and cleared only when SetSpinState receives
	/// State_SpinFinish, so Update cannot launch another spin before the current one reports
	/// finishing.
	/// </summary>
	private bool m_bWaitNextSpinFinish = false;
	/// <summary>
	/// Remaining auto spins; decremented just before each spin is launched, and auto play ends when
	/// it reaches 0.
	/// </summary>
	private int m_iAutoSpinNumber = 0;

	/// <summary>
	/// Number of paylines multiplying the per-line bet: with 9 lines, a level of 5 is a total bet
	/// of 45.
	/// </summary>
	public int m_iLines = 9;

	/// <summary>
	/// Set in Awake, so with more than one bar the last one to wake is the one returned.
	/// </summary>
	private static IG_SlotBar m_Instance = null;
	public static IG_SlotBar Instance
	{
		get { return m_Instance; }
	}

	/// <summary>
	/// Makes Start run only once, so after ForceStart has done setup early, Unity's own Start call
	/// returns at once.
	/// </summary>
	private bool m_bStart = false;

	private bool OnTurboMode = false;
	private GameObject m_TurboBtn = null;
	private GameObject m_TurboMode = null;
	void Awake ()
	{
		m_Instance = this;
	}

	void Start()
	{
		if (m_bStart == true)
		{
			return ;
		}
		m_bStart = true;
		// TurboPanel is optional; without it m_TurboBtn and m_TurboMode stay null and the null
		// checks elsewhere skip them.
		Transform TurboObj = gameObject.transform.Find ("TurboPanel");
		if (TurboObj != null)
		{
			m_TurboBtn = TurboObj.gameObject;
			TurboObj = m_TurboBtn.transform.Find ("TurboOn");
			m_TurboMode = TurboObj.gameObject;
		}

		// These lookups are required: Find returns null for a missing path and the .gameObject
		// access that follows would then throw.
		Transform _PlayLabelTransform = gameObject.transform.Find("Play/Label");
		m_PlayLabel = _PlayLabelTransform.gameObject.GetComponent<UILabel>();
		
		Transform _TotalPlayLabelTransform = gameObject.transform.Find("TotalPlay/Label");
		m_TotalPlayLabel = _TotalPlayLabelTransform.gameObject.GetComponent<UILabel>();
		
		Transform _WinMoneyTransform = gameObject.transform.Find("Win/Label");
		m_WinMoneyAnimation = _WinMoneyTransform.gameObject.GetComponent<IG_NumberAnimation>();
		
		Transform _NegativeBtnTransform = gameObject.transform.Find("Play/Negative");    
		m_NegativeUIButton = _NegativeBtnTransform.gameObject.GetComponent<UIButton>();    
		
		Transform _PositiveBtnTransform = gameObject.transform.Find("Play/Positive");    
		m_PositiveUIButton = _PositiveBtnTransform.gameObject.GetComponent<UIButton>();    
		
		Transform _SpinBtnTransform = gameObject.transform.Find("SpinBtn");
		m_SpinBtn = _SpinBtnTransform.gameObject;
		
		m_SpinUIButton = m_SpinBtn.GetComponent<UIButton>();
		
		Transform _StartBtnTransform = gameObject.transform.Find("StartBtn");
		m_StartBtn = _StartBtnTransform.gameObject;
		
		m_StartUIButton = m_StartBtn.GetComponent<UIButton>();

		Transform _AutoSpinBtnTransform = gameObject.transform.Find("AutoSpinBtn");
		m_AutoSpinBtn = _AutoSpinBtnTransform.gameObject;

		m_AutoSpinUIButton = m_AutoSpinBtn.GetComponent<UIButton>();

		Transform _AutoSpinLabelTransform = gameObject.transform.Find("AutoSpinBtn/Label");
		m_AutoSpinLabel = _AutoSpinLabelTransform.gameObject.GetComponent<UILabel>();

		Transform _TakeBtnTransform = gameObject.transform.Find("TakeBtn");
		m_TakeBtn = _TakeBtnTransform.gameObject;
		
		m_TakeUIButton = m_TakeBtn.GetComponent<UIButton>();
		
		Transform _TakeLightTransform = gameObject.transform.Find("TakeBtn/Light");
		m_TakeLight = _TakeLightTransform.gameObject;

		Transform _AutoSpinPanelTransfrom = gameObject.transform.Find("AutoSpinPanel");
		m_AutoSpinPanel = _AutoSpinPanelTransfrom.gameObject;

		// All four auto-spin count buttons share OnSpinNumberBtnClicked; each passes its own
		// count.
		IG_SlotBarSpinNumBtn _AutoSpinNumBtn = null;
		Transform _Spin1BtnTransfrom = m_AutoSpinPanel.transform.Find("Spin1Btn");
		_AutoSpinNumBtn = _Spin1BtnTransfrom.gameObject.GetComponent<IG_SlotBarSpinNumBtn>();
		_AutoSpinNumBtn.SetSpinNumberBtnClickedCB(OnSpinNumberBtnClicked);

		Transform _Spin2BtnTransfrom = m_AutoSpinPanel.transform.Find("Spin2Btn");
		_AutoSpinNumBtn = _Spin2BtnTransfrom.gameObject.GetComponent<IG_SlotBarSpinNumBtn>();
		_AutoSpinNumBtn.SetSpinNumberBtnClickedCB(OnSpinNumberBtnClicked);

		Transform _Spin3BtnTransfrom = m_AutoSpinPanel.transform.Find("Spin3Btn");
		_AutoSpinNumBtn = _Spin3BtnTransfrom.gameObject.GetComponent<IG_SlotBarSpinNumBtn>();
		_AutoSpinNumBtn.SetSpinNumberBtnClickedCB(OnSpinNumberBtnClicked);

		Transform _Spin4BtnTransfrom = m_AutoSpinPanel.transform.Find("Spin4Btn");
		_AutoSpinNumBtn = _Spin4BtnTransfrom.gameObject.GetComponent<IG_SlotBarSpinNumBtn>();
		_AutoSpinNumBtn.SetSpinNumberBtnClickedCB(OnSpinNumberBtnClicked);
		
		// Init comes last because it uses the labels, buttons and panel found above.
		Init();
	}

	/// <summary>
	/// Runs setup on demand for callers that need the bar before Unity calls Start; m_bStart keeps
	/// it from running twice.
	/// </summary>
	public void ForceStart()
	{
		Start ();
	}

	void Update()
	{



		// Each flag is cleared even while its button is disabled, so a click made then is dropped
		// rather than replayed later.
		if (m_bNegativeBtnClicked == true)
		{
			m_bNegativeBtnClicked = false;
			if (m_bNegativeBtnDisable == false)
			{
				OnNegativeBtnClicked();
			}            
		}
		
		if (m_bPositiveBtnClicked == true)
		{
			m_bPositiveBtnClicked = false;
			if (m_bPositiveBtnDisable == false)
			{
				OnPositiveBtnClicked();
			}
		}
		
		if (m_bSpinBtnClicked == true)
		{
			m_bSpinBtnClicked = false;
			if (m_bSpinBtnDisable == false)
			{
				OnSpinBtnClicked();
			}
		}

		if (m_bSpinBtnHoldPressed == true)
		{
			m_bSpinBtnHoldPressed = false;
			if (m_bSpinBtnDisable == false)
			{
				OnSpinBtnHoldPressed();
			}
		}
		
		if (m_bStartBtnClicked == true)
		{
			m_bStartBtnClicked = false;
			if (m_bStartBtnDisable == false)
			{
				OnStartBtnClicked();
			}
		}

		if (m_bAutoSpinBtnClicked == true)
		{
			m_bAutoSpinBtnClicked = false;
			if (m_bAutoSpinBtnDisable == false)
			{
				OnAutoSpinBtnClicked();
			}
		}

		if (m_bTakeBtnClicked == true)
		{
			m_bTakeBtnClicked = false;
			if (m_bTakeBtnDisable == false)
			{
				OnTakeBtnClicked();
			}
		}

		// The button looks follow the disable flags every frame; Normal is restored only when
		// isEnabled reports false, so an enabled button is not reset each frame.
		if (m_bNegativeBtnDisable == true)
		{
			m_NegativeUIButton.SetState(UIButtonColor.State.Disabled, true);    
			m_NegativeUIButton.enabled = false;
		}
		else
		{
			if (m_NegativeUIButton.isEnabled == false)
			{
				m_NegativeUIButton.SetState(UIButtonColor.State.Normal, true);    
				m_NegativeUIButton.enabled = true;
			}
		}
		
		if (m_bPositiveBtnDisable == true)
		{
			m_PositiveUIButton.SetState(UIButtonColor.State.Disabled, true);    
			m_PositiveUIButton.enabled = false;
		}
		else
		{
			if (m_PositiveUIButton.isEnabled == false)
			{
				m_PositiveUIButton.SetState(UIButtonColor.State.Normal, true);    
				m_PositiveUIButton.enabled = true;
			}

		}
		
		if (m_bSpinBtnDisable == true)
		{
			m_SpinUIButton.SetState(UIButtonColor.State.Disabled, true);    
			m_SpinUIButton.enabled = false;
		}
		else
		{
			if (m_SpinUIButton.isEnabled == false)
			{
				m_SpinUIButton.SetState(UIButtonColor.State.Normal, true);    
				m_SpinUIButton.enabled = true;
			}
		}
		
		if (m_bStartBtnDisable == true)
		{
			m_StartUIButton.SetState(UIButtonColor.State.Disabled, true);    
			m_StartUIButton.enabled = false;
		}
		else
		{
			if (m_StartUIButton.isEnabled == false)
			{
				m_StartUIButton.SetState(UIButtonColor.State.Normal, true);    
				m_StartUIButton.enabled = true;
			}
		}

		if (m_bAutoSpinBtnDisable == true)
		{
			m_AutoSpinUIButton.SetState(UIButtonColor.State.Disabled, true);    
			m_AutoSpinUIButton.enabled = false;
		}
		else
		{
			if (m_AutoSpinUIButton.isEnabled == false)
			{
				m_AutoSpinUIButton.SetState(UIButtonColor.State.Normal, true);    
				m_AutoSpinUIButton.enabled = true;
			}
		}

		if (m_bTakeBtnDisable == true)
		{
			m_TakeUIButton.SetState(UIButtonColor.State.Disabled, true);    
			m_TakeUIButton.enabled = false;
		}
		else
		{
			if (m_TakeUIButton.isEnabled == false)
			{
				m_TakeUIButton.SetState(UIButtonColor.State.Normal, true);    
				m_TakeUIButton.enabled = true;
			}
		}

		// Starts one auto spin per finish. With a count of 3: it goes to 2 and a spin starts;
		// after SetSpinState(State_SpinFinish) it goes to 1; then to 0, the last spin starts and
		// OnAutoSpinBtnClicked ends auto mode while that spin is still running.
		if ((m_bInAutoSpin == true) && (m_iAutoSpinNumber > 0) && (m_SpinState == SpinState.State_SpinFinish) && (m_bWaitNextSpinFinish == false))
		{
			m_bWaitNextSpinFinish = true;
			m_iAutoSpinNumber--;
			SetAutoSpinBtnNumber(m_iAutoSpinNumber);
			OnSpinBtnClicked();
			if (m_iAutoSpinNumber == 0)
			{
				OnAutoSpinBtnClicked();
			}
		}
	}
	
	/// <summary>
	/// Resets the bar to its look before any spin: win 0, a bet of 1 shown, bet and spin buttons
	/// disabled, only the spin button visible and the auto-spin panel closed. SetMoney(0) then runs
	/// the fund check, which with no bet levels yet disables the bet and spin buttons.
	/// </summary>
	void Init()
	{
		m_bNegativeBtnClicked = false;
		m_bPositiveBtnClicked = false;

		//尚未按下Spin為止，所有數字都歸零

		SetWinMoneyNow(0);
		SetPlayLabelAndTotalPlayLabel(1);
		SetPositiveNegativeBtnsDisable(true);

		SetSpinBtnDisable(true);
		SetSpinBtnActive(true);
		SetStartBtnActive(false);
		SetAutoSpinBtnActive(false);  
		SetTakeBtnActive(false);

		m_AutoSpinPanel.SetActive(false);
		m_bAutoSpinPanelOpened = false;
		bool bEnough = false;
		SetMoney(0, out bEnough);

		if (m_TurboMode != null)
		{
			m_TurboMode.SetActive(false);
			m_TurboBtn.SetActive (false);
		}
	}

	/// <summary>
	/// Steps the bet down, wrapping from the lowest level to the highest, then walks down to the
	/// first level the balance can pay. Example with levels {1,2,5}, 9 lines, money 20 and index 0:
	/// the index wraps to 2 (45 too much), then 1 (18) fits, so 2 is shown. If even level 0 is too
	/// much, the index stays 0 and a not-enough-coins warning appears.
	/// </summary>
	void OnNegativeBtnClicked()
	{
		if ((m_BetLevelArray != null) && (m_BetLevelArray.Length > 0))
		{
			m_iCurrentBetLevelIndex--;
			if (m_iCurrentBetLevelIndex < 0)
			{
				m_iCurrentBetLevelIndex = m_BetLevelArray.Length - 1;
			}

			//檢查一下Money是否足夠Bet，如果足夠，直接從大到小再找一次，如果不夠，就把位置停在最小值

			bool bCoinEnough = false;

			for (int i = m_iCurrentBetLevelIndex ; i >= 0 ;i--)
			{
				if (m_iMoney >= (m_BetLevelArray[i] * m_iLines))
				{
					m_iCurrentBetLevelIndex = i;
					bCoinEnough = true;
					break;
				}
			}

			if (bCoinEnough == false)
			{
				m_iCurrentBetLevelIndex = 0;
				
				TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Warning,
				                                      TopViewModel.MessageUI_BtnType.OnlyConfirm,
				                                      GameErrorCode.instance.GetMsg(GameErrorCode.ERRORID_COIN_NOT_ENOUGH),
				                                      null, 
				                                      null);
			}

			SetPlayLabelAndTotalPlayLabel(m_BetLevelArray[m_iCurrentBetLevelIndex]);
			
			// Runs after the label update whether or not the warning was shown.
			if (m_NegativeBtnClickedCB != null)
			{
				m_NegativeBtnClickedCB();
			}
		}

		
	}
	
	/// <summary>
	/// Steps the bet up, wrapping past the highest level to 0. An unaffordable next level also
	/// falls back to 0, and the warning only appears when the bet was already at level 0. Example
	/// with levels {1,2,5}, 9 lines, money 20 and index 1: the next total, 45, exceeds 20, so the
	/// index drops to 0 with no warning.
	/// </summary>
	void OnPositiveBtnClicked()
	{
		if ((m_BetLevelArray != null) && (m_BetLevelArray.Length > 0))
		{
			int temp = m_iCurrentBetLevelIndex;
			m_iCurrentBetLevelIndex++;
			if (m_iCurrentBetLevelIndex >= m_BetLevelArray.Length)
			{
				m_iCurrentBetLevelIndex = 0;
			}
			else
			{
				//檢查money是否足夠投注下一個level，如果不行，就把位置停在最小值
				
				if (m_iMoney < (m_BetLevelArray[m_iCurrentBetLevelIndex] * m_iLines))
				{
					m_iCurrentBetLevelIndex = 0;

					//加入in game host error
					if(temp == 0){
						TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Warning,
						                                      TopViewModel.MessageUI_BtnType.OnlyConfirm,
						                                      GameErrorCode.instance.GetMsg(GameErrorCode.ERRORID_COIN_NOT_ENOUGH),
						                                      null, 
						                                      null);
					}
				}
			}

			SetPlayLabelAndTotalPlayLabel(m_BetLevelArray[m_iCurrentBetLevelIndex]);
			
			if (m_PositiveBtnClickedCB != null)
			{
				m_PositiveBtnClickedCB();
			}
		}
	}

	/// <summary>
	/// Play shows the per-line bet and TotalPlay the bet times m_iLines, so 5 becomes 45 with 9
	/// lines.
	/// </summary>
	private void SetPlayLabelAndTotalPlayLabel(int iPlayNumber)
	{
		Debug.Log ("m_PlayLabel : " + m_PlayLabel.name);
		m_PlayLabel.text = iPlayNumber.ToString();            
		m_TotalPlayLabel.text = (iPlayNumber * m_iLines).ToString();
	}

	public void SetNegativeBtnClickedCB(NegativeBtnClickedCB cb)
	{
		m_NegativeBtnClickedCB = cb;
	}
	
	public void SetPositiveBtnClickedCB(PositiveBtnClickedCB cb)
	{
		m_PositiveBtnClickedCB = cb;
	}
	
	/// <summary>
	/// The win-display methods forward to the IG_NumberAnimation on Win/Label; Init uses this one
	/// to show 0.
	/// </summary>
	public void SetWinMoneyNow(int iMoney)
	{
		m_WinMoneyAnimation.SetTargetNumberNow(iMoney);
	}
	
	public void SetWinMoney(int iMoney)
	{
		m_WinMoneyAnimation.SetTargetNumber(iMoney);
	}
	
	public void SetWinMoneyRollingTime(double dRollingTime)
	{
		m_WinMoneyAnimation.SetRollingTime(dRollingTime);
	}
	
	public void SetWinMoneyRollingCB(RollingCB cb)
	{
		// Checks the component, so a callback set before Start is ignored instead of throwing.
		if(m_WinMoneyAnimation)
		{
			m_WinMoneyAnimation.SetRollingCB(cb);
		}
	}
	
	public void AddWinMoneyNow(int iAddMoney)
	{
		m_WinMoneyAnimation.AddTargetNumberNow(iAddMoney);
	}

	public void AddWinMoney(int iAddMoney)
	{
		m_WinMoneyAnimation.AddTargetNumber(iAddMoney);
	}
	
	
	public void SetFinishRollingCB(FinishRollingCB cb)
	{
		m_WinMoneyAnimation.SetFinishRollingCB(cb);
	}

	public void SetPositiveNegativeBtnsDisable(bool bDisable)
	{
		m_bNegativeBtnDisable = bDisable;
		m_bPositiveBtnDisable = bDisable;
	}

	/// <summary>
	/// Replaces the levels and resets to level 0, then runs the fund check against the current
	/// m_iMoney, which enables spin if level 0 is affordable outside auto play. A null or empty
	/// array disables the bet and spin buttons.
	/// </summary>
	public void SetBetLevel(int[] betLevelArray)
	{
		m_BetLevelArray = betLevelArray;
		m_iCurrentBetLevelIndex = 0;
		
		if ((m_BetLevelArray != null) && (m_BetLevelArray.Length > 0))
		{
			SetPlayLabelAndTotalPlayLabel( m_BetLevelArray[m_iCurrentBetLevelIndex] );
		}
		
		//	在set bet level的時候，一併比較m_iMoney和m_BetLevelArray，看是否最小的Bet level足夠
		
		_CheckMoneyEnoughBet(false);
	}

	/// <summary>
	/// For an ascending array this picks the highest level not above iBet: with levels {1,2,5} and
	/// iBet 3 the index becomes 1. A bet below every level leaves index 0. The label shows iBet
	/// itself, which may differ from the chosen level.
	/// </summary>
	public void SetBetForce(int iBet)
	{
		if ((m_BetLevelArray != null) && (m_BetLevelArray.Length > 0))
		{
			m_iCurrentBetLevelIndex = 0;
			for(int i = 0; i < m_BetLevelArray.Length; ++i)
			{
				if(m_BetLevelArray[i] > iBet)
					break;
				
				m_iCurrentBetLevelIndex = i;
			}
		}
		
		SetPlayLabelAndTotalPlayLabel(iBet);
	}

	/// <summary>
	/// Needs a non-empty level array; with levels {1,2,5}, index 2 and 9 lines it returns 45.
	/// </summary>
	public int GetNowTotalBet()
	{
		return m_BetLevelArray[m_iCurrentBetLevelIndex] * m_iLines;
	}

	/// <summary>
	/// 每次Money有更動後，一定要呼叫這一個Func.
	/// </summary>
	public void SetMoney(int iMoney, out bool bEnoughNextSpin, bool bIgnoreCheckBtn = false)
	{
		// bEnoughNextSpin reports whether some level at or below the current one is affordable.
		// With bIgnoreCheckBtn the bet index and spin button are left alone when it is.
		m_iMoney = iMoney;
		bEnoughNextSpin = _CheckMoneyEnoughBet(bIgnoreCheckBtn);
	}

	/// <summary>
	/// Walks down from the current level to the first affordable one. bCoinEnough stays true only
	/// when none fits, and is then passed on as the disable value. Example with levels {1,2,5}, 9
	/// lines, money 30 and index 2: 45 fails and 18 fits, so the bet drops to 2 and spin is enabled
	/// outside auto play.
	/// </summary>
	private bool _CheckMoneyEnoughBet(bool bIgnoreCheckBtn = false)
	{
		bool bEnoughNextSpin = false;
		
		if ((m_BetLevelArray != null) && (m_BetLevelArray.Length > 0))
		{
			bool bCoinEnough = true;
			
			//	檢查此時是否有現金足以投注現在的Bet(m_BetLevelArray[m_iCurrentBetLevelIndex] * m_iLines)
			//	有的話則沒事，沒有的話，由高往低找到剛好夠可以投注的那個Index，作為m_BetLevelArray[m_iCurrentBetLevelIndex]
			//	將數字顯示出來
			
			for (int i = m_iCurrentBetLevelIndex ; i >= 0 ;i--)
			{
				if (m_iMoney >= (m_BetLevelArray[i] * m_iLines))
				{
					if (bIgnoreCheckBtn == false)
					{
						m_iCurrentBetLevelIndex = i;
						SetPlayLabelAndTotalPlayLabel(m_BetLevelArray[m_iCurrentBetLevelIndex] );
					}
					bCoinEnough = false;

					if ((m_bInAutoSpin == false) && (bIgnoreCheckBtn == false))
					{
						SetSpinBtnDisable(bCoinEnough);  
					}

					break;
				}
			}
			
			// No level fits. With bIgnoreCheckBtn, the bet and spin buttons are disabled and the
			// index kept. Otherwise the index drops to 0 and the buttons are left as they were.
			if (bCoinEnough == true)
			{
				//做一個判斷，如果bIgnoreCheckBtn == true的話，這代表可能接下來要請求自動遊戲，所以要變化Betbtn跟Negative, Positive按鈕狀態，
				//否則才歸零Bet Index
				
				if (bIgnoreCheckBtn == true)
				{
					SetPositiveNegativeBtnsDisable(bCoinEnough);  
					SetSpinBtnDisable(bCoinEnough);
				}
				else
				{
					m_iCurrentBetLevelIndex = 0;
					SetPlayLabelAndTotalPlayLabel(m_BetLevelArray[m_iCurrentBetLevelIndex] );
				}
				
				bEnoughNextSpin = false;
			}
			else
			{
				bEnoughNextSpin = true;
			}            
		}
		else
		{
			// With no levels nothing can be bet, so the bet and spin buttons are disabled and
			// false is returned.
			SetPositiveNegativeBtnsDisable(true);
			SetSpinBtnDisable(true);
			bEnoughNextSpin = false;
		}

		return bEnoughNextSpin;
	}
	
	public void SetSpinBtnClickedCB(SpinBtnClickedCB cb)
	{
		m_SpinBtnClickedCB = cb;
	}
	
	public void SetStartBtnClickedCB(StartBtnClickedCB cb)
	{
		m_StartBtnClickedCB = cb;
	}
	
	public void SetChangeAutoSpinStateCB(ChangeAutoSpinStateCB cb)
	{
		m_ChangeAutoSpinStateCB = cb;
	}
	
	public void SetTakeBtnClickedCB(TakeBtnClickedCB cb)
	{
		m_TakeBtnClickedCB = cb;
	}

	/// <summary>
	/// These setters only change flags; Update applies them to the UIButtons on its next run.
	/// </summary>
	public void SetSpinBtnDisable(bool bDisable)
	{
		m_bSpinBtnDisable = bDisable;
	}

	public void SetStartBtnDisable(bool bDisable)
	{
		m_bStartBtnDisable = bDisable;
	}
	public void SetAutoSpinBtnDisable(bool bDisable)
	{
		m_bAutoSpinBtnDisable = bDisable;
	}

	public void SetTakeBtnDisable(bool bDisable)
	{
		m_bTakeBtnDisable = bDisable;
	}

	/// <summary>
	/// A click while the auto-spin panel is open only closes it. Otherwise the total bet goes to
	/// the spin callback. The money check applies only in State_SpinFinish, so clicks during a spin
	/// reach the callback regardless of balance.
	/// </summary>
	void OnSpinBtnClicked()
	{
		if (m_bAutoSpinPanelOpened == true)
		{
			m_bAutoSpinPanelOpened = false;
			m_AutoSpinPanel.SetActive(m_bAutoSpinPanelOpened);
			if(m_TurboBtn!=null)
				m_TurboBtn.SetActive(m_bAutoSpinPanelOpened);
		}
		else
		{
			if ((m_SpinBtnClickedCB != null) && (m_BetLevelArray != null) && (m_BetLevelArray.Length > 0))
			{            
				if ((m_iMoney >= (m_BetLevelArray[ m_iCurrentBetLevelIndex ] * m_iLines)) || (m_SpinState != SpinState.State_SpinFinish))
				{
				
					m_SpinBtnClickedCB(m_BetLevelArray[ m_iCurrentBetLevelIndex ] * m_iLines);

					// Every click that reaches the callback, including one during a spin, sets the
					// state back to State_SpinStart.
					m_SpinState = IG_SlotBar.SpinState.State_SpinStart;
				}
				else
				{
					TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Warning,
					                                      TopViewModel.MessageUI_BtnType.OnlyConfirm,
					                                      GameErrorCode.instance.GetMsg(GameErrorCode.ERRORID_COIN_NOT_ENOUGH),
					                                      null, 
					                                      null);
				}
			}
		}
	}

	/// <summary>
	/// A hold press opens the auto-spin count panel, and only between spins.
	/// </summary>
	void OnSpinBtnHoldPressed()
	{
		if (m_SpinState == SpinState.State_SpinFinish)
		{
			m_bAutoSpinPanelOpened = true;
			m_AutoSpinPanel.SetActive(m_bAutoSpinPanelOpened);
			if(m_TurboBtn!=null)
				m_TurboBtn.SetActive(m_bAutoSpinPanelOpened);
		}
	}
	
	void OnStartBtnClicked()
	{
		if (m_StartBtnClickedCB != null)
		{			
			m_StartBtnClickedCB();
		}
	}

	/// <summary>
	/// Ends auto play rather than toggling it. It clears the flag, re-enables spin and tells the
	/// callback false. The fund check then runs in ignore mode, which disables the spin and bet
	/// buttons again if no level up to the current one can be paid. Update calls this when the
	/// count hits 0, and SetSpinState calls it when money runs short.
	/// </summary>
	void OnAutoSpinBtnClicked()
	{
		m_bInAutoSpin = false;
		SetSpinBtnDisable(false);

		if (m_ChangeAutoSpinStateCB != null)
		{			
			m_ChangeAutoSpinStateCB(m_bInAutoSpin);
		}

		_CheckMoneyEnoughBet(true);
	}

	/// <summary>
	/// Flips turbo and shows or hides the TurboOn marker; it needs TurboPanel/TurboOn to exist,
	/// since m_TurboMode is used without a null check.
	/// </summary>
	public void OnTurboBtnClicked()
	{
		Debug.Log ("OnTurboBtnClicked");
		if (OnTurboMode == true) 
		{
			OnTurboMode = false;
			m_TurboMode.SetActive(false);
		}
		else 
		{
			OnTurboMode = true;
			m_TurboMode.SetActive(true);
		}
	}
	public bool isTurboMode()
	{
		return OnTurboMode;
	}

	void OnTakeBtnClicked()
	{
		if (m_TakeBtnClickedCB != null)
		{			
			m_TakeBtnClickedCB();
		}
	}

	/// <summary>
	/// These show or hide the whole button object, unlike the disable flags, which only grey it
	/// out.
	/// </summary>
	public void SetSpinBtnActive(bool bActive)
	{
		m_SpinBtn.SetActive(bActive);
	}
	public void SetStartBtnActive(bool bActive)
	{
		m_StartBtn.SetActive(bActive);
	}
	public void SetAutoSpinBtnActive(bool bActive)
	{
		m_AutoSpinBtn.SetActive(bActive);
	}
	public void SetTakeBtnActive(bool bActive)
	{
		m_TakeBtn.SetActive(bActive);
	}
	public void SetTakeLightActive(bool bActive)
	{
		m_TakeLight.SetActive(bActive);
	}	

	/// <summary>
	/// Only State_SpinFinish has side effects. It releases the auto-spin wait and re-checks money,
	/// possibly lowering the bet. It ends auto play if the bet is still unaffordable, and outside
	/// auto play it re-enables the bet and spin buttons. That happens even when nothing is
	/// affordable; a spin click then shows the warning instead of spinning.
	/// </summary>
	public void SetSpinState(IG_SlotBar.SpinState state)
	{
		m_SpinState = state;
		if (m_SpinState == SpinState.State_SpinFinish)
		{
			m_bWaitNextSpinFinish = false;
			_CheckMoneyEnoughBet();

			if (m_bInAutoSpin == true)
			{
				if (m_iMoney < (m_BetLevelArray[m_iCurrentBetLevelIndex] * m_iLines))
				{
					OnAutoSpinBtnClicked();
				}
			}
			
			if (m_bInAutoSpin == false)
			{
				SetPositiveNegativeBtnsDisable(false);
				SetSpinBtnDisable(false);
			}
		}
	}

	void SetAutoSpinBtnNumber(int iSpinNumber)
	{
		m_AutoSpinLabel.text = iSpinNumber.ToString();
	}

	/// <summary>
	/// Each count button calls this with its number. With an affordable bet the panel closes, the
	/// count is stored and auto play is switched on; Update starts the first spin once the state is
	/// State_SpinFinish. With no bet levels the click does nothing and the panel stays open.
	/// </summary>
	void OnSpinNumberBtnClicked(int iSpinNumber)
	{
		if ((m_BetLevelArray != null) && (m_BetLevelArray.Length > 0))
		{
			if (m_iMoney < (m_BetLevelArray[ m_iCurrentBetLevelIndex ] * m_iLines))
			{
				m_bAutoSpinPanelOpened = false;
				m_AutoSpinPanel.SetActive(m_bAutoSpinPanelOpened);
				if(m_TurboBtn!=null)
					m_TurboBtn.SetActive(m_bAutoSpinPanelOpened);
				TopViewModel.Instance().ShowMessageUI(TopViewModel.MessageUI_Priority.Warning,
				                                      TopViewModel.MessageUI_BtnType.OnlyConfirm,
				                                      GameErrorCode.instance.GetMsg(GameErrorCode.ERRORID_COIN_NOT_ENOUGH),
				                                      null, 
				                                      null);
			}
			else
			{
				m_iAutoSpinNumber = iSpinNumber;
				SetAutoSpinBtnNumber(m_iAutoSpinNumber);
				
				m_bAutoSpinPanelOpened = false;
				m_AutoSpinPanel.SetActive(m_bAutoSpinPanelOpened);
				if(m_TurboBtn!=null)
					m_TurboBtn.SetActive(m_bAutoSpinPanelOpened);
				
				m_bInAutoSpin = true;
				if (m_ChangeAutoSpinStateCB != null)
				{			
					m_ChangeAutoSpinStateCB(m_bInAutoSpin);
				}
			}	
		}
	}
}
