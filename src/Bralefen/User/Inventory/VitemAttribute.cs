/*
 * Holds the descriptive record for one item kind: its id, value, kind, tradable and stack bytes,
 * three text fields and a validity date. GetObjectData hands each of these to a SerializationInfo.
 * The constructor sets the numbers to zero, the strings to empty and the date to
 * DateTime.MinValue, so a fresh instance carries no null strings.
 */
using System;
using Bralefen.Serialization;

using SData = System.Collections.Generic.KeyValuePair<System.Type[], System.Func<object, object>[]>;

using System.Linq.Expressions;

namespace Bralefen.User.Inventory
{
	public class VitemAttribute : Serializable
	{
		#region Constructors
		public VitemAttribute()
		{
			this.id = 0;
			this.value = 0;
			this.kind = 0;
			this.tradable = 0;
			this.stack = 0;
			this.name = string.Empty;
			this.desc = string.Empty;
			this.source = string.Empty;
			this.validDate = DateTime.MinValue;
		}
		#endregion

		#region Properties
		public uint id { get; set; }
		public int value { get; set; }
		public byte kind { get; set; }
		public byte tradable { get; set; }
		public byte stack { get; set; }
		public string name { get; set; }
		public string desc { get; set; }
		public string source { get; set; }
		public DateTime validDate { get; set; }
		#endregion

		#region Methods
		#region Serializable
		public void GetObjectData(SerializationInfo info)
		{
			// The nine values reach info in this order, so reordering these calls changes the
			// sequence info receives.
			info.AddValue(()=>this.id);
			info.AddValue(()=>this.value);
			info.AddValue(()=>this.kind);
			info.AddValue(()=>this.tradable);
			info.AddValue(()=>this.stack);
			// Only the three text fields pass StringType.WIDE; the numeric and date fields use the
			// overload without a string type.
			info.AddValue(()=>this.name, StringType.WIDE);
			info.AddValue(()=>this.desc, StringType.WIDE);
			info.AddValue(()=>this.source, StringType.WIDE);
			info.AddValue(()=>this.validDate);
		}
		#endregion
		#endregion
	}
}
