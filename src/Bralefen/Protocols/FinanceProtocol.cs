using Bralefen.Serialization;
using Bralefen.Types;
using UnityEngine;

namespace Bralefen.Protocols
{
	/// <summary>
	/// Statement page size, fixed by the finance side.
	/// </summary>
	public class FinanceProtocol
	{
		/// <summary>
		/// 一枚のページで扱う明細最大数。
		/// サーバ側制限による。
		/// </summary>
		/// <remarks>
		/// 一枚のページで扱う明細最大数7件は、ファイナンス側で定められた制限値。
		/// これを変える場合は、バックID(上限件数)を160→200に変更したりするなどの
		/// ファイナンス側での作業が必要になる。
		/// </remarks>
		public const int		PAGE_ITEM_MAX = 7;
	}
}
