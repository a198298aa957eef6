/*
 * Extends PrizeInfo with an isRare flag that defaults to false. Serialization writes the base code
 * and amount, switches the root name to "prize", then adds isRare.
 */
using Bralefen.Serialization;

namespace Bralefen.User.Finance
{
	public class ScratchCardPrize : PrizeInfo
	{

		public ScratchCardPrize ()
		{
			this.isRare = false;
		}

		public bool isRare {
			get;
			set;
		}


		public override void GetObjectData (JsonlizationInfo info)
		{
			base.GetObjectData(info);
			info.rootName = "prize";
			info.AddValue<bool>(() => isRare);
		}
	}
}
