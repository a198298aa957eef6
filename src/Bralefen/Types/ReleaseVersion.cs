/*
 * Identifies a release by country, phase and number. GetObjectData serializes the three in that
 * order, == and != compare them by value, and FormatedString renders them as phase-number-country.
 */
namespace Bralefen.Types
{
	using System;
	using System.Linq.Expressions;
	using Bralefen.Serialization;

	public class ReleaseVersion : Serializable
	{
		#region constructor
		public ReleaseVersion() 
			: base()
		{
			// implicit

			this.country = CountryId.TAIWAN;
			this.phase = PhaseType.DRAFT;
			this.number = 0;
		}

		public ReleaseVersion(CountryId country_,
			                  PhaseType phase_,
                              uint number_)
		{
			// implicit

			this.country = country_;
			this.phase = phase_;
			this.number = number_;
		}
		#endregion

		#region public member
		public enum PhaseType : byte
		{
			DRAFT = 0,
			ALPHA = 1,
			BETA = 2,
			OFFICIAL = 3,
		}

		public CountryId country { set; get; }

		public PhaseType phase { set; get; }

		public uint number { set; get; }

		#region implements Serializable
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => this.country);
			info.AddValue(() => this.phase);
			info.AddValue(() => this.number);
		}
		#endregion

		#region override
		/// <summary>
		/// Equals and GetHashCode defer to the base class, not to the field comparison that ==
		/// uses. So Equals and == need not agree for two separate instances.
		/// </summary>
		public override bool Equals(System.Object obj)
		{
			return base.Equals(obj);
		}

		public override System.Int32 GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// For example, BETA with number 7 in HONGKONG gives "020-007-HK". Countries other than the
		/// three listed show as "??".
		/// </summary>
		public string FormatedString()
		{
			var countryAbbreviation = this.country == CountryId.TAIWAN ? "TW" :
								 	  this.country == CountryId.HONGKONG ? "HK" :
									  this.country == CountryId.CHINA ? "CN" : "??";

			var phaseAbbreviation = this.phase == PhaseType.OFFICIAL ? "030" :
								   (this.phase == PhaseType.BETA ? "020" :
								   (this.phase == PhaseType.ALPHA ? "010" :
								   (this.phase == PhaseType.DRAFT ? "000" : "???")));

			// The number must stay below 1000 because the format pads it to exactly three digits.
			Ishtar.Assert.IsTrue(() => this.number < 1000);
			return string.Format("{0}-{1:000}-{2}", 
								 phaseAbbreviation, 
								 this.number, 
								 countryAbbreviation);
		}
		#endregion

		#region override operator
		public static bool operator ==(ReleaseVersion lhs, ReleaseVersion rhs)
		{
			// Two nulls compare equal, and one null compares unequal. Otherwise all three fields
			// must match.
			if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null)) return object.ReferenceEquals(lhs, rhs);
			return lhs.country == rhs.country && lhs.phase == rhs.phase && lhs.number == rhs.number;
		}

		public static bool operator !=(ReleaseVersion lhs, ReleaseVersion rhs)
		{
			return !(lhs == rhs);
		}

		#endregion
		#endregion
	}
}
