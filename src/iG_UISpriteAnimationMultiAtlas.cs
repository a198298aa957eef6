using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// iG_UISpriteAnimation over several atlases: the prefix list runs through m_vecAtlas in order
/// (with 30 and 20 matching sprites, frame 35 is the sixth of the second atlas), and each frame
/// puts its own atlas on the sprite.
/// </summary>
public class iG_UISpriteAnimationMultiAtlas : iG_UISpriteAnimation
{
	public List<UIAtlas> m_vecAtlas = new List<UIAtlas>();

	private List<UIAtlas> m_vecFrameAtlas = new List<UIAtlas>();

	public override void RebuildSpriteList()
	{
		m_vecSpriteName.Clear();
		m_vecFrameAtlas.Clear();
		for (int i = 0; i < m_vecAtlas.Count; i++)
		{
			_addSprites(m_vecAtlas[i], m_vecFrameAtlas);
		}
		m_bListDirty = false;
	}

	protected override void _applyFrame(int iIndex)
	{
		if (sprite.atlas != m_vecFrameAtlas[iIndex])
		{
			sprite.atlas = m_vecFrameAtlas[iIndex];
		}
		base._applyFrame(iIndex);
	}
}
