/*
 * Defines the request and result records for inventory operations: a slot holding, a compose entry
 * and its result, a move and its result, and a sale and its result. Each default constructor sets
 * every property to zero, false or UNKNOWN, or to a new nested record. Each GetObjectData writes
 * the properties to a SerializationInfo in the order they are declared. The result types nest
 * other records, and those are passed to info as whole objects.
 */
using System;
using Bralefen.Serialization;

using SData = System.Collections.Generic.KeyValuePair<System.Type[], System.Func<object, object>[]>;

using System.Linq.Expressions;

namespace Bralefen.User.Inventory
{
	/// <summary>
	/// count is a byte, so one record can describe at most 255 units.
	/// </summary>
	public class VitemData : Serializable
	{
		#region Constructors
		public VitemData()
		{
			this.serialNumber = 0;
			this.vitemId = 0;
			this.slotIndex = 0;
			this.count = 0;
		}
		#endregion

		#region Properties
		public uint serialNumber { get; set; }
		public uint vitemId { get; set; }
		public uint slotIndex { get; set; }
		public byte count { get; set; }
		#endregion

		#region Methods
		#region Serializable
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(()=>this.serialNumber);
			info.AddValue(()=>this.vitemId);
			info.AddValue(()=>this.slotIndex);
			info.AddValue(()=>this.count);
		}
		#endregion
		#endregion
	}

	/// <summary>
	/// Has the same shape and write order as VitemData, but its first field is index rather than
	/// serialNumber.
	/// </summary>
	public class VitemComposeData : Serializable
	{
		#region Constructors
		public VitemComposeData()
		{
			this.index = 0;
			this.vitemId = 0;
			this.slotIndex = 0;
			this.count = 0;
		}
		#endregion

		#region Properties
		public uint index { get; set; }
		public uint vitemId { get; set; }
		public uint slotIndex { get; set; }
		public byte count { get; set; }
		#endregion

		#region Methods
		#region Serializable
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(()=>this.index);
			info.AddValue(()=>this.vitemId);
			info.AddValue(()=>this.slotIndex);
			info.AddValue(()=>this.count);
		}
		#endregion
		#endregion
	}

	public class VitemComposedResult : Serializable
	{
		#region Constructors
		public VitemComposedResult()
		{
			this.type = Type.UNKNOWN;
			// Creating the nested record here means GetObjectData on a default result has a
			// non-null object to pass to info.
			this.composedVitem = new VitemComposeData();
			this.recipeId = 0;
		}
		#endregion

		#region Classes
		/// <summary>
		/// UNKNOWN is the constructor default, so a result that is never filled in reports UNKNOWN
		/// (255), not SUCCESS (0).
		/// </summary>
		public enum Type : byte
		{
			SUCCESS = 0,
			FAILED = 1,
			USER_DONT_HAVE_SPACE = 2,
			RECIPE_EXPIRED = 3,
			MATERIAL_NOT_ENOUGH = 4,
			INDEX_INVALID = 5,
			DB_FAILED = 6,

			UNKNOWN = 255,
		}
		#endregion

		#region Properties
		public Type type { get; set; }
		public VitemComposeData composedVitem { get; set; }
		public uint recipeId { get; set; }
		#endregion

		#region Methods
		#region Serializable
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(()=>this.type);
			info.AddValue(()=>this.composedVitem);
			info.AddValue(()=>this.recipeId);
		}
		#endregion
		#endregion
	}

	public class VitemMoveData : Serializable
	{
		#region Constructors
		public VitemMoveData()
		{
			this.vitemId = 0;
			this.slotIndex = 0;
			this.count = 0;
		}
		#endregion

		#region Properties
		public uint vitemId { get; set; }
		public uint slotIndex { get; set; }
		public byte count { get; set; }
		#endregion

		#region Methods
		#region Serializable
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(()=>this.vitemId);
			info.AddValue(()=>this.slotIndex);
			info.AddValue(()=>this.count);
		}
		#endregion
		#endregion
	}

	public class VitemMovedResult : Serializable
	{
		#region Constructors
		public VitemMovedResult()
		{
			this.succeeded = false;
			this.type = Type.UNKNOWN;
			// Both ends are built up front for the same reason as composedVitem, so a default
			// result still writes two nested records.
			this.from = new VitemMoveData();
			this.to = new VitemMoveData();
		}
		#endregion

		#region Classes
		/// <summary>
		/// This enum has no zero member. The kind of move is kept apart from the succeeded flag, so
		/// a failed SWAP can still report SWAP.
		/// </summary>
		public enum Type : byte
		{
			CHANGE = 1,
			SWAP = 2,
			COMBINE = 3,

			UNKNOWN = 255,
		}
		#endregion

		#region Properties
		public bool succeeded { get; set; }
		public Type type { get; set; }
		public VitemMoveData from { get; set; }
		public VitemMoveData to { get; set; }
		#endregion

		#region Methods
		#region Serializable
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(()=>this.succeeded);
			info.AddValue(()=>this.type);
			info.AddValue(()=>this.from);
			info.AddValue(()=>this.to);
		}
		#endregion
		#endregion
	}

	public class VitemSellData : Serializable
	{
		#region Constructors
		public VitemSellData()
		{
			this.slotIndex = 0;
			this.vitemId = 0;
			this.serialNumber = 0;
			this.count = 0;
		}

		/// <summary>
		/// The parameters follow the order GetObjectData writes (slotIndex, vitemId, serialNumber,
		/// count), which is not the same as VitemData, where serialNumber comes first.
		/// </summary>
		public VitemSellData(uint slotIndex, uint vitemId, uint serialNumber, byte count)
		{
			this.slotIndex = slotIndex;
			this.vitemId = vitemId;
			this.serialNumber = serialNumber;
			this.count = count;
		}
		#endregion

		#region Properties
		public uint slotIndex { get; set; }
		public uint vitemId { get; set; }
		public uint serialNumber { get; set; }
		public byte count { get; set; }
		#endregion

		#region Methods
		#region Serializable
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(()=>this.slotIndex);
			info.AddValue(()=>this.vitemId);
			info.AddValue(()=>this.serialNumber);
			info.AddValue(()=>this.count);
		}
		#endregion
		#endregion
	}

	/// <summary>
	/// Repeats the sale fields without serialNumber, and writes succeeded ahead of them.
	/// </summary>
	public class VitemSoldResult : Serializable
	{
		#region Constructors
		public VitemSoldResult()
		{
			this.succeeded = false;
			this.vitemId = 0;
			this.slotIndex = 0;
			this.count = 0;
		}
		#endregion

		#region Properties
		public bool succeeded { get; set; }
		public uint vitemId { get; set; }
		public uint slotIndex { get; set; }
		public byte count { get; set; }
		#endregion

		#region Methods
		#region Serializable
		public void GetObjectData(SerializationInfo info)
		{
			// succeeded goes first, so a reader of info meets the outcome before the item fields.
			info.AddValue(()=>this.succeeded);
			info.AddValue(()=>this.vitemId);
			info.AddValue(()=>this.slotIndex);
			info.AddValue(()=>this.count);
		}
		#endregion
		#endregion
	}
}
