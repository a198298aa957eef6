using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fits the Image beside it to its sprite's own size, no larger than m_MaxSize.
/// </summary>
public class iG_UImageCorrect : MonoBehaviour
{
	public Vector2 m_MaxSize = new Vector2(256f, 256f);

	public void ImageCorrect()
	{
		Image image = GetComponent<Image>();
		if (image == null || image.sprite == null)
			return;
		image.SetNativeSize();
		Vector2 size = image.rectTransform.sizeDelta;
		float scale = Mathf.Min(1f, Mathf.Min(m_MaxSize.x / Mathf.Max(size.x, 1f), m_MaxSize.y / Mathf.Max(size.y, 1f)));
		image.rectTransform.sizeDelta = size * scale;
	}
}
