using UnityEngine;

/// @delegate PositiveBtnClickedCB
public delegate void PositiveBtnClickedCB();

/// @delegate NegativeBtnClickedCB
public delegate void NegativeBtnClickedCB();

/// @delegate RollingCB
public delegate void RollingCB();

/// @delegate SpinBtnClickedCB
public delegate void SpinBtnClickedCB(int iBetMoney);

/// @delegate ChangeAutoSpinStateCB
public delegate void ChangeAutoSpinStateCB(bool bInAutoSpin);

/// @delegate FinishRollingCB
public delegate void FinishRollingCB();

/// @delegate SpinNumberBtnClickedCB
public delegate void SpinNumberBtnClickedCB(int iSpinNumber);

/// @delegate StartBtnClickedCB
public delegate void StartBtnClickedCB();

/// @delegate TakeBtnClickedCB
public delegate void TakeBtnClickedCB();

/// @delegate InfoBtnClickedCB
public delegate void InfoBtnClickedCB();

/// @delegate HomeBtnClickedCB
public delegate void HomeBtnClickedCB();

/// @delegate JpBoardCB
public delegate void JpBoardCB(int Grand, int Major, int Minor, int Mini);

/// @delegate S4RCbFunc
public delegate void S4RCbFunc();

/// @delegate CheatItemBtnClickedCB
public delegate void CheatItemBtnClickedCB(string sCBKey);
