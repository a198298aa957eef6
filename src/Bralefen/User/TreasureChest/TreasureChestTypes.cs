namespace Bralefen.User.TreasureChest
{
    /// <summary>
    /// UNDEF comes after SUCCESS (0), so an unfilled ack is not a success.
    /// </summary>
    public enum TreasureChestOperationAckType
    {
        SUCCESS,
        UNDEF,
    }

    public enum TreasureChestActionType
    {
    }

    public enum TreasureChestKind
    {
        NONE,
    }

    public enum ChestKeyKind
    {
        NONE,
    }
}
