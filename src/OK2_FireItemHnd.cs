using UnityEngine;

/// <summary>
/// An item that a fish of the fire storm drops: more seconds (Time) or more odds (Odds) for the
/// storm. It flies from the fish to the storm's panel and hands its value over when it gets there.
/// </summary>
public class OK2_FireItemHnd : MonoBehaviour
{
	public enum ITEM_TYPE
	{
		Time,
		Odds
	}

	public delegate void cbFunc(OK2_FireItemHnd item);

	public UILabel m_txtValue;
	public UISprite m_sptIcon;

	private readonly float DEF_FLY_TIME = 1f;
	private readonly string DEF_ICON_NAME_PREFIX = "fire_item_";

	public ITEM_TYPE Type { get; private set; }
	public int Value { get; private set; }

	private cbFunc m_cb;

	public void show(ITEM_TYPE type, int iValue, Vector3 v3From, Vector3 v3To, cbFunc cb)
	{
		Type = type;
		Value = iValue;
		m_cb = cb;
		if (m_txtValue != null)
		{
			m_txtValue.text = (type == ITEM_TYPE.Time ? "+" : "x") + iValue;
		}
		if (m_sptIcon != null)
		{
			m_sptIcon.spriteName = DEF_ICON_NAME_PREFIX + (int)type;
		}
		transform.localPosition = v3From;
		gameObject.SetActive(true);
		TweenPosition tw = TweenPosition.Begin(gameObject, DEF_FLY_TIME, v3To);
		tw.SetOnFinished(_onArrive);
	}

	private void _onArrive()
	{
		gameObject.SetActive(false);
		cbFunc cb = m_cb;
		m_cb = null;
		if (cb != null)
		{
			cb(this);
		}
	}
}
