/// <summary>
/// Runs the fish's animation as a chain of finish callbacks. After each swim pass it may puff up,
/// then repeats the puffed loop or plays the growth frames backwards and restarts Swim.
/// </summary>
public class OK2_fishFuguHnd : OK2_fishHnd
{
	public OK2_fishFuguHnd()
	{
	}

	public override void Swim()
	{
		base.Swim();

		m_AniScript.loop = false;
		m_AniScript.callWhenFinished = _onSwimOnce;
	}

	void _onSwimOnce()
	{
		// Range(0, 10) yields 0 to 9, so 0, 1 and 2 give a 30% chance to puff up.
		int iRan = UnityEngine.Random.Range(0, 10);
		if(iRan < 3)
			_ToBig(_onBigOK);
		else
		{
			m_AniScript.ResetToBeginning(false);
			m_AniScript.enabled = true;
		}
	}

	void _onBigOK()
	{
		_setAniInfo(m_atlas_get, m_aniInfo_Get);
		m_AniScript.framesPerSecond = m_aniInfo_Swim.FPS;
		m_AniScript.loop = false;
		m_AniScript.callWhenFinished = _onBigSwimOnce;
	}

	void _onBigSwimOnce()
	{
		int iRan = UnityEngine.Random.Range(0, 10);
		if(iRan < 4)
		{
			m_AniScript.ResetToBeginning(false);
			m_AniScript.enabled = true;
		}
		else
		{
			_setAniInfo(m_atlas_toBig, m_aniInfo_ToBig);
			//使用 m_AniScript.ResetToEnd(true);似乎會有一些問題
			int iIdx = m_AniScript.frames + m_AniScript.m_iStartIndex - 1;
			m_AniScript.m_iEndIndex = m_AniScript.m_iStartIndex;
			m_AniScript.m_iStartIndex = iIdx;
			m_AniScript.ResetToBeginning(false);
			m_AniScript.loop = false;
			m_AniScript.callWhenFinished = Swim;
		}
	}
}
