using UnityEngine;

/// <summary>
/// Clicking does nothing. Start only caches the TweenScale on this object.
/// </summary>
public class OceanKing2CommingSoonBtn : MonoBehaviour {

	TweenScale m_TweeScale;

	// Use this for initialization
	void Start () {
		m_TweeScale = this.gameObject.GetComponent<TweenScale> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick () {
	}

	
}
