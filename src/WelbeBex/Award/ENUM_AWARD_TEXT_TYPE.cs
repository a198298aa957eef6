namespace WelbeBex.Award
{
	/// <summary>
	/// Values are implicit, 0 to 2; reordering changes their numbers.
	/// </summary>
	public enum ENUM_AWARD_TEXT_TYPE
	{
		TEXT_GOLDEN,
		TEXT_BLUE,
		TEXT_PINK,
	}
}
