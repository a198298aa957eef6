/*
 * Describes a prize as a code and an integer amount, registering both for JSON output under root
 * "info" with keys "am" and "cd". The code is written in its text form.
 */
using Bralefen.Serialization;
using Bralefen.Types;

namespace Bralefen.User.Finance
{
	public class PrizeInfo : Jsonlizable
	{

		public PrizeInfo ()
		{
			// The default prize is the Icoin code with amount 0.
			this.code = PrizeCode.Icoin ();
			this.amount = 0;
		}

		public PrizeInfo (PrizeCode code, int amount)
		{
			this.code = code;
			this.amount = amount;
		}

		public int amount {
			get;
			set;
		}

		public PrizeCode code {
			get;
			set;
		}

		/// <summary>
		/// GetObjectData uses this as the text form of code. Setting it parses into the existing
		/// code object via TryParse instead of assigning a new one.
		/// </summary>
		internal string prizeCodeString {
			get {
				return code.ToString ();
			}
			set {
				this.code.TryParse (value);
			}
		}


		public virtual void GetObjectData (JsonlizationInfo info)
		{
			info.rootName = "info";
			info.AddValue<int> (() => amount, "am");
			info.AddValue<string> (() => prizeCodeString, "cd");
		}
	}
}
