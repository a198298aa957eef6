/*
 * Adds an integer total to a scratch-card prize. Serialization writes the inherited prize members
 * first, then total.
 */
using Bralefen.Serialization;
using Bralefen.User.Finance;

namespace Bralefen.User.Finance
{
	public class ScratchCardCategory : ScratchCardPrize, Jsonlizable
	{

		public ScratchCardCategory ()
		{
			this.total = 0;
		}

		public int total {
			get;
			set;
		}


		public override void GetObjectData (JsonlizationInfo info)
		{
			base.GetObjectData(info);
			// Overrides the "prize" root name that the base call just set.
			info.rootName = "info";
			info.AddValue<int> (() => total);
		}
	}
}
