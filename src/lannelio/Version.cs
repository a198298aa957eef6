namespace lannelio
{
	/// <summary>
	/// VERSION joins the fixed-width parts with dashes, giving "010-0066-001". MB_VERSION is
	/// separate and assignable.
	/// </summary>
	public class Version
	{
		/// @brief three digits ex)"010"
		public static readonly string MAJOR = "010";
		
		/// @brief four digits ex) "0066"
		public static readonly string COUNTER = "0066";
		
		/// @brief three digits ex) "001"
		public static readonly string COUNTRY = "001";
		
		/// @brief MAJOR-COUNTER-COUNTRY
		public static readonly string VERSION = MAJOR + "-" + COUNTER + "-" + COUNTRY;
		
		/// @brief mobile version
		public static string MB_VERSION = "3.40.757";
	}
}
