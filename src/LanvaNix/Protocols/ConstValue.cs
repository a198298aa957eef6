namespace LanvaNix.Protocols
{
    /// <summary>
    /// 定数定義
    /// </summary>
    public class ConstValue
    {
        /// <summary>
        /// ユーザー名称の長さ
        /// </summary>
		public const uint USER_NAME_LENGTH = 21;
        /// <summary>
        /// ユーザーパスワードの長さ
        /// </summary>
		public const uint USER_PASSWORD_LENGTH = 15;
        /// <summary>
        /// ユーザーニックネームの長さ
        /// </summary>
		public const uint USER_NICKNAME_LENGTH = 15;
        /// <summary>
        /// Encodeログイン結果の長さ
        /// </summary>
		public const uint NM_ENCODE_RESULT_SIZE = 67;
        /// <summary>
        /// 最大エンコードメッセージ長
        /// </summary>
		public const uint MAX_MSG_TEXT = 32;
    }
}
