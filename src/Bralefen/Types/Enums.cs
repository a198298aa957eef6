namespace Bralefen.Types
{
    /// <summary>
    /// Why the login or base server refused the user; the byte also names its message.
    /// </summary>
    public enum AccessDenyReason
    {
        UNDEF,
        USER_NAME_NOT_FOUND,
        DUPLICATE_LOGIN,
        PASSWORD_INCORRECT,
        INVALID_PROTOCOL_VERSION,
        L1_REJECT,
        NO_BASE,
        USER_NAME_IS_EMPTY,
    }

    public enum UserDisconnectReason
    {
        UNDEF,
        USER_CALL_DISCONNECT,
        MASTER_KICKED,
    }

    /// <summary>
    /// Only SUCCESS (0) grants the join.
    /// </summary>
    public enum UserJoinGameResult
    {
        SUCCESS,
        FAILED,
        UNDEF,
    }

    /// <summary>
    /// Only SUCCESS (0) permits the transfer; any other value rejects it.
    /// </summary>
    public enum TransferResult
    {
        SUCCESS,
        REJECTED,
        UNDEF,
    }

    /// <summary>
    /// MAX is the end marker, not a service.
    /// </summary>
    public enum ServiceType
    {
        NON,
        ANONYMOUS,
        MESSAGE,
        ADMIN,
        MAX,
    }

    public enum ServiceUserState
    {
        SEARCHING,
        RUNNING,
        UNCHANGED,
    }

    public enum ServiceEventType
    {
        Max,
    }

    public enum ChatType
    {
        MESSAGE,
        WHISPER,
        ANNOUNCE,
        MASTER_ANNOUNCE,
        NARROW_LAND,
    }

    public enum ChatForbid
    {
        RESERVED,
        USER_OFFLINE,
        NOT_IN_SAME_GAME_THEME,
        WHISPER_IN_SAME_ROOM,
        TOO_FAST,
        PROFANITY_WAS_FOUND,
        WHISPER_SOMEONE_IN_ROOM,
    }

    public enum ChatStyle
    {
        NORMAL,
    }

    public enum ChannelType
    {
        UNDEF_CHANNEL,
    }

    public enum RejectReason
    {
    }

    public enum WebDomainType
    {
        UNDEFINED,
        TORVAREN,
        TORVAREN_WEB,
    }

    public enum CurrencyType
    {
        UNKNOWN,
    }

    public enum Zodiac
    {
        ARIES,
    }

    public enum Gender
    {
        FEMALE,
    }

    public enum UserClientType
    {
        UNITY,
        FLASH,
    }

    public enum QueryCareerStatsResult
    {
        UNDEFINED,
    }

    public enum ReplyCareerStatsType
    {
        UNDEF,
    }

    public enum CountryId
    {
        TAIWAN,
        HONGKONG,
        CHINA,
    }

    public enum GameServerType
    {
        UNDEF,
    }

    public enum DropReason
    {
    }

    public enum AnnounceScope
    {
        UNKNOWN,
    }

    public enum AnnounceStyle
    {
        NORMAL,
    }

    public static class UserTypes
    {
        /// <summary>
        /// The two-digit domain code of a login code; an unknown code gives UNDEFINED.
        /// </summary>
        public static WebDomainType GetWebDomainType(string code)
        {
            int value;
            if (int.TryParse(code, out value) && System.Enum.IsDefined(typeof(WebDomainType), value))
            {
                return (WebDomainType)value;
            }
            return WebDomainType.UNDEFINED;
        }
    }
}
