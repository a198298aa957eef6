using System;
using System.Linq.Expressions;
using Bralefen.Serialization;

namespace Bralefen.Types
{
	/// <summary>
	///  空的欄位
	/// </summary>
	public class EmptyType : Serializable
	{
		/// <summary>
		/// create the empty type
		/// </summary>
		public EmptyType() : base()
		{
			// implicit
		}

		/// <summary>
		/// Writes nothing, so this type adds no fields to the stream.
		/// </summary>
		public void GetObjectData(SerializationInfo info)
		{
			// implicit
		}
	}
}
