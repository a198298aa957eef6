using System;
using Bralefen.Serialization;
using Bralefen.Types;

namespace Bralefen
{
	/// <summary>
	/// MAX_GAMES_PER_USER caps how many games one user may join at once.
	/// </summary>
	public class BaseUserProtocol
	{
		/// <summary>
		/// 一人のユーザが参加できるゲームの最大数
		/// </summary>
		public const uint MAX_GAMES_PER_USER = 8;
	}

	/// <summary>
	/// Keep-alive timing for a theme, in seconds. The defaults give a notify every 5 s and a watch
	/// window of 100 s, about 20 missed notifies before timeout.
	/// </summary>
	public class ThemeKeepAliveSetting : Serializable
	{
		/// <summary>
		/// デフォルトの通知間隔（秒）
		/// </summary>
		public const uint DEFAULT_INTERVAL = 5;

		/// <summary>
		/// デフォルトの監視間隔（秒）
		/// </summary>
		public const uint DEFAULT_TIMEOUT = 100;

		/// <summary>
		/// 初期化
		/// </summary>
		public ThemeKeepAliveSetting()
		{
			interval = DEFAULT_INTERVAL;
			timeout = DEFAULT_TIMEOUT;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			// interval precedes timeout on the wire.
			info.AddValue(() => interval);
			info.AddValue(() => timeout);
		}

		/// <summary>
		/// 通知間隔（秒）
		/// </summary>
		/// <value></value>
		public uint interval { get; private set; }

		/// <summary>
		/// 監視間隔（秒）
		/// </summary>
		/// <value></value>
		public uint timeout { get; private set; }
	}
}

namespace Bralefen.Protocols
{
	/// <summary>
	/// Unlike the other messages here, its properties have public setters, so callers fill it in
	/// after construction.
	/// </summary>
	public sealed class ThemeKeepAliveInfo : Bralefen.Serialization.Serializable
	{
		/// <summary>
		/// 初期化
		/// </summary>
		public ThemeKeepAliveInfo()
		{
			accountId = AccountId.INVALID;
			// UInt32.MaxValue serves as the "no game" index, the same unset value used by the join
			// and leave messages below.
			gameIndex = UInt32.MaxValue;
			themeName = string.Empty;
			serialNo = 0;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			// Order is accountId, gameIndex, themeName, serialNo; the receiver reads fields
			// positionally.
			info.AddValue(() => accountId);
			info.AddValue(() => gameIndex);
			info.AddValue(() => themeName, StringType.NARROW);
			info.AddValue(() => serialNo);
		}

		public AccountId accountId { get; set; }
		public uint gameIndex { get; set; }
		public string themeName { get; set; }
		public uint serialNo { get; set; }
	}
}

namespace Bralefen
{
	/// <summary>
	/// Pairs a game name with the user's client key.
	/// </summary>
	public class GameProfile : Serializable
	{
		public GameProfile() : this(string.Empty, new UserClientKey()) { }

		public GameProfile(string name, UserClientKey userClientKey)
		{
			this.name = name;
			this.userClientKey = userClientKey;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => name, StringType.NARROW);
			info.AddValue(() => userClientKey);
		}

		/// <summary>
		/// ゲーム名
		/// </summary>
		/// <value></value>
		public string name { get; private set; }

		/// <summary>
		/// クライアントキー
		/// </summary>
		/// <value></value>
		public UserClientKey userClientKey { get; private set; }
	}

	/// <summary>
	/// Join by theme name; RequestJoinGameByIp is the address-based variant with the same layout.
	/// </summary>
	public class RequestJoinGame : Serializable
	{
		public RequestJoinGame() : this(string.Empty, new ReleaseVersion()) { }

		public RequestJoinGame(string themeName, ReleaseVersion version)
		{
			this.themeName = themeName;
			this.version = version;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => themeName, StringType.NARROW);
			info.AddValue(() => version);
		}

		/// <summary>
		/// テーマ名
		/// </summary>
		/// <value></value>
		public string themeName { get; private set; }

		/// <summary>
		/// テーマリリースバージョン
		/// </summary>
		/// <value></value>
		public ReleaseVersion version { get; private set; }
	}

	/// <summary>
	/// ipAddressAndPort is a single narrow string holding both the address and the port.
	/// </summary>
	public class RequestJoinGameByIp : Serializable
	{
		public RequestJoinGameByIp() : this(string.Empty, new ReleaseVersion()) { }

		public RequestJoinGameByIp(string ipAddressAndPort, ReleaseVersion version)
		{
			this.ipAddressAndPort = ipAddressAndPort;
			this.version = version;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => ipAddressAndPort, StringType.NARROW);
			info.AddValue(() => version);
		}

		/// <summary>
		/// IPアドレスとポート番号
		/// </summary>
		/// <value></value>
		public string ipAddressAndPort { get; private set; }

		/// <summary>
		/// テーマリリースバージョン
		/// </summary>
		/// <value></value>
		public ReleaseVersion version { get; private set; }
	}

	/// <summary>
	/// Server reply to a join request. The defaults mean no game was granted: UNDEF result,
	/// MaxValue index, invalid theme.
	/// </summary>
	public class PermitJoinGameContent : Serializable
	{
		/// <summary>
		/// 初期化
		/// </summary>
		public PermitJoinGameContent()
		{
			result = UserJoinGameResult.UNDEF;
			gameIndex = UInt32.MaxValue;
			themeId = ThemeId.INVALID;
			themeName = string.Empty;
			themeTitle = string.Empty;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => result);
			info.AddValue(() => gameIndex);
			info.AddValue(() => themeId);
			info.AddValue(() => themeName, StringType.NARROW);
			// themeTitle is the only wide string in this message, because it holds the localized
			// title; themeName stays narrow.
			info.AddValue(() => themeTitle, StringType.WIDE);
		}

		/// <summary>
		/// 応答結果
		/// </summary>
		/// <value></value>
		public UserJoinGameResult result { get; private set; }

		/// <summary>
		/// ユーザ向けのインデックス番号
		/// </summary>
		/// <value></value>
		public uint gameIndex { get; private set; }

		/// <summary>
		/// テーマID
		/// </summary>
		/// <value></value>
		public ThemeId themeId { get; private set; }

		/// <summary>
		/// テーマ名
		/// </summary>
		/// <value></value>
		public string themeName { get; private set; }

		/// <summary>
		/// テーマ名(多言語)
		/// </summary>
		/// <value></value>
		public string themeTitle { get; private set; }
	}

	/// <summary>
	/// gameIndex should be one handed out in PermitJoinGameContent; MaxValue is only the unset
	/// default.
	/// </summary>
	public class RequestLeaveGame : Serializable
	{
		public RequestLeaveGame() : this(UInt32.MaxValue, UserDisconnectReason.UNDEF) { }

		public RequestLeaveGame(uint gameIndex, UserDisconnectReason reason)
		{
			this.gameIndex = gameIndex;
			this.reason = reason;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => gameIndex);
			info.AddValue(() => reason);
		}

		/// <summary>
		/// ゲーム番号
		/// </summary>
		/// <value></value>
		public uint gameIndex { get; private set; }

		/// <summary>
		/// 切断理由
		/// </summary>
		/// <value></value>
		public UserDisconnectReason reason { get; private set; }
	}

	/// <summary>
	/// Same layout as RequestLeaveGame, gameIndex then reason, but sent in the other direction.
	/// </summary>
	public class NotifyLeaveGameContent : Serializable
	{
		public NotifyLeaveGameContent() : this(UInt32.MaxValue, UserDisconnectReason.UNDEF) { }

		public NotifyLeaveGameContent(uint gameIndex, UserDisconnectReason reason)
		{
			this.gameIndex = gameIndex;
			this.reason = reason;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => gameIndex);
			info.AddValue(() => reason);
		}

		/// <summary>
		/// ゲーム番号
		/// </summary>
		/// <value></value>
		public uint gameIndex { get; private set; }

		/// <summary>
		/// ゲーム退室理由種別
		/// </summary>
		/// <value></value>
		public UserDisconnectReason reason { get; private set; }
	}

	/// <summary>
	/// Reply to a leave request; rejected is written first, and a false default means permitted.
	/// </summary>
	public class PermitLeaveGameContent : Serializable
	{
		/// <summary>
		/// 初期化
		/// </summary>
		public PermitLeaveGameContent()
		{
			rejected = false;
			gameIndex = UInt32.MaxValue;
			themeId = ThemeId.INVALID;
			themeName = string.Empty;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			info.AddValue(() => rejected);
			info.AddValue(() => gameIndex);
			info.AddValue(() => themeId);
			info.AddValue(() => themeName, StringType.NARROW);
		}

		/// <summary>
		/// 許可しない
		/// </summary>
		/// <value></value>
		public bool rejected { get; private set; }

		/// <summary>
		/// ユーザ向けのインデックス番号
		/// </summary>
		/// <value></value>
		public uint gameIndex { get; private set; }

		/// <summary>
		/// テーマID
		/// </summary>
		/// <value></value>
		public ThemeId themeId { get; private set; }

		/// <summary>
		/// テーマ名
		/// </summary>
		/// <value></value>
		public string themeName { get; private set; }
	}
}
