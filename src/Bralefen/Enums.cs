/*
 * Declares enums that each name at most one member, at value 0, while ServerType names none.
 * ToErase is an empty sealed class with no members of its own.
 */
namespace Bralefen
{
    public enum WebPageKind
    {
        NORMAL,
    }

    public enum EncodeMode
    {
        UNDEF,
    }

    public enum UserQueryPageResult
    {
        UNDEF,
    }

    public enum UserQueryLcEncodeResult
    {
        UNDEF,
    }

    public enum ServerType
    {
    }

    public enum UserBenefitType
    {
        UNVERIFIED,
    }

    public enum ProclaimScope
    {
        GAME,
    }

    public enum ProclaimStyle
    {
        NORMAL,
    }

    /// <summary>
    /// Tag that makes an ObserverFoundation item an erase entry.
    /// </summary>
    public sealed class ToErase
    {
    }
}
