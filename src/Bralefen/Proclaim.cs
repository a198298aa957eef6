using Bralefen.Serialization;

namespace Bralefen
{
	/// <summary>
	/// Server announcement. Only the message is supplied; the rest defaults to white, normal style,
	/// game scope.
	/// </summary>
	public class Proclaim : Serializable
	{
		public Proclaim() : this(string.Empty) { }

		public Proclaim(string message)
		{
			this.message = message;
			color = Types.Color.WHITE;
			scope = ProclaimScope.GAME;
			// The scope parameter defaults to the raw id of an invalid ThemeId, so it names no
			// theme until set.
			scopeParameter = Types.ThemeId.INVALID.id;
			style = ProclaimStyle.NORMAL;
		}

		/// <summary>
		/// Serializableオブジェクトのデータを取得します
		/// </summary>
		/// <param name="info"></param>
		public void GetObjectData(SerializationInfo info)
		{
			// The message is wide so it can carry localized text; the other four fields follow in
			// fixed order.
			info.AddValue(() => message, StringType.WIDE);
			info.AddValue(() => color);
			info.AddValue(() => scope);
			info.AddValue(() => scopeParameter);
			info.AddValue(() => style);
		}

		/// <summary>
		/// 告知メッセージ
		/// </summary>
		/// <value></value>
		public string message { get; private set; }

		/// <summary>
		/// 告知メッセージの文字色
		/// </summary>
		/// <value></value>
		public Types.Color color { get; private set; }

		/// <summary>
		/// 配布用インデックス番号
		/// </summary>
		/// <value></value>
		public ProclaimScope scope { get; private set; }

		/// <summary>
		/// 配布用インデックス番号の種類毎の固有番号
		/// </summary>
		/// <value></value>
		public uint scopeParameter { get; private set; }

		/// <summary>
		/// 告知メッセージの表示スタイル
		/// </summary>
		/// <value></value>
		public ProclaimStyle style { get; private set; }
	}
}
