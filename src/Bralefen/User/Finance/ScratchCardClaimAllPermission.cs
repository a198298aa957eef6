/*
 * Bundles an integer result, a ScratchCardInfo named rest and a list of ScratchCardCategory
 * entries. They are serialized under root "permit" with keys "rt", "rs" and "pl".
 */
using Bralefen.Serialization;
using Bralefen.User.Finance;
using System.Collections.Generic;

namespace Bralefen.User.Finance
{
	public class ScratchCardClaimAllPermission : Jsonlizable
	{

		/// <summary>
		/// All three members start non-null, with rest at ScratchCardInfo defaults and prizeList
		/// empty, so serialization always has objects to write.
		/// </summary>
		public ScratchCardClaimAllPermission ()
		{
			this.result = 0;
			this.rest = new ScratchCardInfo ();
			this.prizeList = new List<ScratchCardCategory> ();
		}

		public int result {
			get;
			set;
		}

		public ScratchCardInfo rest {
			get;
			set;
		}

		public List<ScratchCardCategory> prizeList {
			get;
			set;
		}


		public void GetObjectData (JsonlizationInfo info)
		{
			info.rootName = "permit";
			info.AddValue<int> (() => result, "rt");
			info.AddValue<ScratchCardInfo> (() => rest, "rs");
			info.AddValue<List<ScratchCardCategory>> (() => prizeList, "pl");
		}
	}
}
