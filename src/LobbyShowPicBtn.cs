/*
 * Cycles which one of six panel pictures is visible, advancing each time this object is clicked.
 * Update looks up each UITexture by its scene path until it is found. OnClick does nothing until
 * all six are found; it then hides all six, advances the index and shows one.
 */
using UnityEngine;

public class LobbyShowPicBtn : MonoBehaviour {

	int m_iIndex;
	UITexture m_pic1_texture;
	UITexture m_pic2_texture;
	UITexture m_pic3_texture;
	UITexture m_pic4_texture;
	UITexture m_pic5_texture;
	UITexture m_pic6_texture;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		// Each lookup repeats every frame only while its field is still null, so pictures that
		// appear later in the scene are picked up once they exist.
		if (m_pic1_texture == null) {
			GameObject go = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Pic1");
			if (go) {
				m_pic1_texture = go.GetComponent<UITexture>();
			}
		}
		if (m_pic2_texture == null) {
			GameObject go = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Pic2");
			if (go) {
				m_pic2_texture = go.GetComponent<UITexture>();
			}
		}
		if (m_pic3_texture == null) {
			GameObject go = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Pic3");
			if (go) {
				m_pic3_texture = go.GetComponent<UITexture>();
			}
		}
		if (m_pic4_texture == null) {
			GameObject go = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Pic4");
			if (go) {
				m_pic4_texture = go.GetComponent<UITexture>();
			}
		}
		if (m_pic5_texture == null) {
			GameObject go = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Pic5");
			if (go) {
				m_pic5_texture = go.GetComponent<UITexture>();
			}
		}
		if (m_pic6_texture == null) {
			GameObject go = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Pic6");
			if (go) {
				m_pic6_texture = go.GetComponent<UITexture>();
			}
		}

	}

	void OnClick () {
		if (m_pic1_texture
			&& m_pic2_texture
			&& m_pic3_texture
			&& m_pic4_texture
			&& m_pic5_texture
			&& m_pic6_texture) {
			m_pic1_texture.alpha = 0;
			m_pic2_texture.alpha = 0;
			m_pic3_texture.alpha = 0;
			m_pic4_texture.alpha = 0;
			m_pic5_texture.alpha = 0;
			m_pic6_texture.alpha = 0;
			// The index starts at 0 and is advanced before use, so the first click shows Pic2;
			// after Pic6 (index 5) it wraps to 0 and shows Pic1.
			m_iIndex++;
			if (m_iIndex >= 6) {
				m_iIndex = 0;
			}

			if (m_iIndex == 0) {
				m_pic1_texture.alpha = 255;
			}
			else if (m_iIndex == 1) {
				m_pic2_texture.alpha = 255;
			}
			else if (m_iIndex == 2) {
				m_pic3_texture.alpha = 255;
			}
			else if (m_iIndex == 3) {
				m_pic4_texture.alpha = 255;
			}
			else if (m_iIndex == 4) {
				m_pic5_texture.alpha = 255;
			}
			else if (m_iIndex == 5) {
				m_pic6_texture.alpha = 255;
			}

			// Resizes all six textures to their native pixel size after the alpha change.
			m_pic1_texture.MakePixelPerfect();
			m_pic2_texture.MakePixelPerfect();
			m_pic3_texture.MakePixelPerfect();
			m_pic4_texture.MakePixelPerfect();
			m_pic5_texture.MakePixelPerfect();
			m_pic6_texture.MakePixelPerfect();
		}
	}
}
