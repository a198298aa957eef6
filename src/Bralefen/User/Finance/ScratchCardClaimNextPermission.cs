/*
 * Pairs an integer result with a ScratchCardInfo and serializes both under root "permit" without
 * explicit keys.
 */
using Bralefen.Serialization;
using Bralefen.User.Finance;

namespace Bralefen.User.Finance
{
	public class ScratchCardClaimNextPermission : Jsonlizable
	{

		public ScratchCardClaimNextPermission ()
		{
			this.result = 0;
			this.info = new ScratchCardInfo ();
		}

		public int result {
			get;
			set;
		}

		public ScratchCardInfo info {
			get;
			set;
		}


		public void GetObjectData (JsonlizationInfo info)
		{
			info.rootName = "permit";
			info.AddValue<int> (() => result);
			// this.info names the property, because the parameter called info shadows it here.
			info.AddValue<ScratchCardInfo> (() => this.info);
		}
	}
}
