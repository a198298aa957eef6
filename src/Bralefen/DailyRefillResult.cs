/*
 * Holds the result of a daily refill: benefit type, upper bound, amount refilled, a cumulative day
 * count and an effect flag. GetObjectData hands all five to the serializer.
 */
namespace Bralefen
{
	using System.Linq.Expressions;

    public class DailyRefillResult
        : Bralefen.Serialization.Serializable
    {
        /// <summary>
        /// A negative marker kept in the signed refilledAmount field. Every new instance starts
        /// with this value.
        /// </summary>
        public const int ALREADY_REFILLED_TODAY = -1;

		/// <summary>
		/// Initializes a new instance of the <see cref="Bralefen.DailyRefillResult"/> class.
		/// </summary>
        public DailyRefillResult()
			: base()
        {
			// Implicit
			this.userBenefitType = UserBenefitType.UNVERIFIED;
			this.upperBound = 0;
			// An instance that is never filled in therefore reads as "already refilled today"
			// rather than as a refill of zero.
			this.refilledAmount = ALREADY_REFILLED_TODAY;
			this.cumulativeDays = 1;
			this.needsEffect = false;
        }
        
        /// <summary>
        /// Values are passed to info in declaration order.
        /// </summary>
        public void GetObjectData(Bralefen.Serialization.SerializationInfo info)
        {
			info.AddValue(() => this.userBenefitType);
			info.AddValue(() => this.upperBound);
			info.AddValue(() => this.refilledAmount);
            info.AddValue(() => this.cumulativeDays);
			info.AddValue(() => this.needsEffect);
        }

        public UserBenefitType userBenefitType { set; get; }

        public uint upperBound { set; get; }

        public int refilledAmount { set; get; }

        public uint cumulativeDays { set; get; }
        
        public bool needsEffect { set; get; }
    }
}
