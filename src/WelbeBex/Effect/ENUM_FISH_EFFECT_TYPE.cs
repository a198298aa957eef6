/*
 * Kinds of fish visual effect; NONE is 0, the value of an unset field.
 */
namespace WelbeBex.Effect
{
	public enum ENUM_FISH_EFFECT_TYPE
	{
		NONE,
		DEFAULT,
		FLASH,
		ICED,
		LIGHTING,
		FIRE,
		APPEARANCE
	}
}
