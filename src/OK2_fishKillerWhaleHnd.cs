/*
 * Plays the swim animation by stepping through a list of atlases, where each non-looping run
 * chains to the next atlas when it finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class OK2_fishKillerWhaleHnd : OK2_fishHnd
{
	public List<UIAtlas> m_vecSwimAtlas;
	private int m_iIndex;
	
	protected override void Awake()
	{
		base.Awake();
		if(m_vecSwimAtlas.Count == 0){
			Debug.LogError("m_vecSwimAtlas.Count is 0");
		}
	}

	public override void Swim()
	{
		_setSwimAtlas();
	}

	private void _setSwimAtlas()
	{
		_setAniInfo(m_vecSwimAtlas[m_iIndex] , m_aniInfo_Swim);
		m_AniScript.loop			= false;
		m_AniScript.callWhenFinished= _setSwimAtlas;
		// The index wraps after the last atlas, so with three atlases it runs 0, 1, 2, 0.
		m_iIndex = (m_iIndex + 1)%m_vecSwimAtlas.Count;
	}
}
