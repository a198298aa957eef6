/*
 * Holds an exchangeIcoin flag, defaulting to false, and an email, defaulting to empty. Both are
 * serialized under root "agreement" with keys "exi" and "em".
 */
using Bralefen.Serialization;

namespace Bralefen.User.Finance
{
	public class ScratchCardWebPrizeAgreement : Jsonlizable
	{

		public ScratchCardWebPrizeAgreement ()
		{
			this.exchangeIcoin = false;
			this.email = "";
		}

		public bool exchangeIcoin {
			get;
			set;
		}

		public string email {
			get;
			set;
		}


		/// <summary>
		/// Virtual, so derived types can override it to add members.
		/// </summary>
		public virtual void GetObjectData (JsonlizationInfo info)
		{
			info.rootName = "agreement";
			info.AddValue<bool> (() => exchangeIcoin, "exi");
			info.AddValue<string> (() => email, "em");
		}
	}
}
