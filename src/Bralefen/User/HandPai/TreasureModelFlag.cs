namespace Bralefen.User.HandPai
{
    /// <summary>
    /// Bit flags of a treasure model, tested by MatchFlagsHelper.
    /// </summary>
    [System.Flags]
    public enum TreasureModelFlag : uint
    {
    }
}
