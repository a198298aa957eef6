/*
 * Groups an email, a ScratchCardInfo and a ScratchCardPrize for two serializers. Both
 * GetObjectData overloads add the same three members in the same order, but only the JSON one sets
 * a root name, "promotion".
 */
using Bralefen.Serialization;
using Bralefen.User.Finance;

namespace Bralefen.User.Finance
{
	public class ScratchCardNextCard : Jsonlizable
	{

		public ScratchCardNextCard ()
		{
			this.info = new ScratchCardInfo ();
			this.prize = new ScratchCardPrize ();
			this.email = "";
		}

		public string email {
			get;
			set;
		}

		public ScratchCardInfo info {
			get;
			set;
		}

		public ScratchCardPrize prize {
			get;
			set;
		}


		public void GetObjectData (SerializationInfo info)
		{
			info.AddValue<string> (() => email);
			// this.info refers to the property, since the parameter info shadows it.
			info.AddValue<ScratchCardInfo> (() => this.info);
			info.AddValue<ScratchCardPrize> (() => prize);
		}

		public void GetObjectData (JsonlizationInfo info)
		{
			info.rootName = "promotion";
			info.AddValue<string> (() => email);
			info.AddValue<ScratchCardInfo> (() => this.info);
			info.AddValue<ScratchCardPrize> (() => prize);
		}
	}
}
