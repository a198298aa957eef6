using System;
using Bralefen.Serialization;
using Bralefen.Types;

namespace Bralefen.Protocols
{
	/// <summary>
	/// Asks to move to another server; baseId of UInt32.MaxValue marks it unset.
	/// </summary>
	public class RequestTransferContent : Serializable
	{
		/// <summary>
		/// 初期化
		/// </summary>
		public RequestTransferContent() : this(UInt32.MaxValue, String.Empty) { }

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="baseId"></param>
		/// <param name="gameName"></param>
		public RequestTransferContent(uint baseId, string gameName)
		{
			this.baseId = baseId;
			this.gameName = gameName;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => baseId);
			info.AddValue(() => gameName, StringType.NARROW);
		}

		/// <summary>
		/// 他サーバの通信ID
		/// </summary>
		/// <value></value>
		public uint baseId { get; private set; }

		/// <summary>
		/// ゲーム名(テーマ名)
		/// </summary>
		/// <value></value>
		public string gameName { get; private set; }
	}

	/// <summary>
	/// Reply carrying where to reconnect; the empty address and port 0 are the defaults before the
	/// reply is read.
	/// </summary>
	public class PermitTransferContent : Serializable
	{
		/// <summary>
		/// 初期化
		/// </summary>
		public PermitTransferContent()
		{
			result = TransferResult.UNDEF;
			baseAddress = String.Empty;
			basePort = 0;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			// result comes first so the reader can check it before relying on the address and
			// port.
			info.AddValue(() => result);
			info.AddValue(() => baseAddress, StringType.NARROW);
			info.AddValue(() => basePort);
		}

		/// <summary>
		/// 転送実行判定
		/// </summary>
		/// <value></value>
		public TransferResult result { get; private set; }

		/// <summary>
		/// ベースアドレス
		/// </summary>
		/// <value></value>
		public string baseAddress { get; private set; }

		/// <summary>
		/// ベースポート
		/// </summary>
		/// <value></value>
		public ushort basePort { get; private set; }
	}
}
