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

		/// <summary>
		/// Other names, by who won: the local player's own shots (golden), other players (blue),
		/// the local player's bonus or special shots (pink).
		/// </summary>
		TEXT_RED = TEXT_GOLDEN,
		WHITE = TEXT_GOLDEN,
		LocalPlayer = TEXT_PINK,
		POWERFUL = TEXT_PINK,
		RED = TEXT_BLUE,
		OtherPlayer = TEXT_BLUE,
	}
}
