using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The chain lightning of a fort: each fish the chain takes shows its lightning and is struck by a
/// bolt from the fish before it (the first from the fort). A batch of fish struck together calls
/// back once, DEF_CHAIN_TIME after the last of them, to ask for the next link; showChainFishDie
/// ends the chain and every fish it took dies.
/// </summary>
public class OK2_ChainLightningHnd : MonoBehaviour
{
	public delegate void cbFunc();

	public UISprite m_sptBoltPrefab;

	private Vector3 m_v3Start;
	private List<OK2_fishHnd> m_vecFish = new List<OK2_fishHnd>();
	private List<UISprite> m_vecBolt = new List<UISprite>();
	private int m_iBoltShow;
	private cbFunc m_cb;

	private readonly float DEF_CHAIN_TIME = 1f;

	public int FishCount { get { return m_vecFish.Count; } }

	public void init(Vector3 v3Start)
	{
		m_v3Start = v3Start;
		_hideBolts();
	}

	public void showChain(OK2_fishHnd fish, cbFunc cb)
	{
		Vector3 v3From = m_vecFish.Count > 0 && m_vecFish[m_vecFish.Count - 1] != null ? m_vecFish[m_vecFish.Count - 1].position : m_v3Start;
		m_vecFish.Add(fish);
		fish.showLightingEfft();
		_showBolt(v3From, fish.position);
		m_cb = cb;
		CancelInvoke("_onChainOK");
		if (gameObject.activeInHierarchy)
		{
			Invoke("_onChainOK", DEF_CHAIN_TIME);
		}
		else
		{
			_onChainOK();
		}
	}

	public void showChainFishDie()
	{
		CancelInvoke("_onChainOK");
		m_cb = null;
		_hideBolts();
		for (int i = 0, imax = m_vecFish.Count; i < imax; i++)
		{
			if (m_vecFish[i] != null)
			{
				m_vecFish[i].showChainOKLightning();
				m_vecFish[i].showChainFishDie();
			}
		}
		m_vecFish.Clear();
	}

	private void _onChainOK()
	{
		_hideBolts();
		cbFunc cb = m_cb;
		m_cb = null;
		if (cb != null)
		{
			cb();
		}
	}

	/// <summary>
	/// A bolt is the prefab's sprite stretched from one point to the other.
	/// </summary>
	private void _showBolt(Vector3 v3From, Vector3 v3To)
	{
		if (m_sptBoltPrefab == null)
		{
			return;
		}
		if (m_iBoltShow >= m_vecBolt.Count)
		{
			m_vecBolt.Add(NGUITools.AddChild(gameObject, m_sptBoltPrefab.gameObject).GetComponent<UISprite>());
		}
		UISprite bolt = m_vecBolt[m_iBoltShow++];
		Vector3 d = v3To - v3From;
		Transform tf = bolt.transform;
		tf.localPosition = (v3From + v3To) * 0.5f;
		tf.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
		bolt.width = (int)d.magnitude;
		bolt.gameObject.SetActive(true);
	}

	private void _hideBolts()
	{
		for (int i = 0; i < m_vecBolt.Count; i++)
		{
			m_vecBolt[i].gameObject.SetActive(false);
		}
		m_iBoltShow = 0;
	}
}
