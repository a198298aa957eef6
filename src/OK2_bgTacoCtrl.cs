using UnityEngine;

/// <summary>
/// The taco king's background: the king is its tentacles, which rise out of the background where
/// the paths put fish 19. CreateTaco hands out the tentacle of a line's fish index, each drawn a
/// little above the one before.
/// </summary>
public class OK2_bgTacoCtrl : MonoBehaviour
{
	public OK2_fishTacoKingHnd[] m_arrTaco;
	public int m_iBaseDepth = 40;

	private void Awake()
	{
		if (m_arrTaco == null || m_arrTaco.Length == 0) { Debug.LogError("OK2_fishTacoKingHnd[] m_arrTaco is empty"); }
		for (int i = 0; i < m_arrTaco.Length; i++)
		{
			m_arrTaco[i].BaseDepth = m_iBaseDepth + i;
		}
	}

	public OK2_fishTacoKingHnd CreateTaco(int iIndex)
	{
		OK2_fishTacoKingHnd taco = m_arrTaco[((iIndex % m_arrTaco.Length) + m_arrTaco.Length) % m_arrTaco.Length];
		if (!taco.gameObject.activeSelf)
		{
			taco.gameObject.SetActive(true);
		}
		return taco;
	}
}
