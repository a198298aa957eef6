/*
 * Holds the gate server's default ports as ushort constants: 2594 for GT users and 2593 for
 * general users.
 */
using Bralefen.Serialization;
using Bralefen.Types;

namespace Bralefen.Protocols
{
	public class LoginProtocol
	{
		/// <summary>
		/// デフォルトのゲートサーバのGTユーザ向けポート番号
		/// </summary>
		public const ushort DEFAULT_LOGIN_SERVER_GT_USER_PORT = 2594;
	}

	public class LoginUserProtocol
	{
		/// <summary>
		/// デフォルトのゲートサーバの一般ユーザ向けポート番号
		/// </summary>
		public const ushort DEFAULT_LOGIN_SERVER_USER_PORT = 2593;
	}
}
