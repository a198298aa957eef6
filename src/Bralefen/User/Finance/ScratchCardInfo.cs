/*
 * Holds scratch-card state as two strings and a card count. These are serialized under root "info"
 * with keys "ft", "hm" and "tc".
 */
using Bralefen.Serialization;

namespace Bralefen.User.Finance
{
	public class ScratchCardInfo : Jsonlizable
	{

		public ScratchCardInfo ()
		{
			// firstVisit is a text flag that defaults to "NO", not a bool.
			this.firstVisit = "NO";
			this.totalCards = 0;
			this.hintMessage = "";
		}

		public string firstVisit {
			get;
			set;
		}

		public string hintMessage {
			get;
			set;
		}

		public uint totalCards {
			get;
			set;
		}


		public void GetObjectData (JsonlizationInfo info)
		{
			info.rootName = "info";
			info.AddValue<string> (() => firstVisit, "ft");
			info.AddValue<string> (() => hintMessage, "hm");
			info.AddValue<uint> (() => totalCards, "tc");
		}



	}
}
