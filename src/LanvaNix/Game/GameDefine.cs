namespace LanvaNix.Game
{
    /// <summary>
    /// This client's own name and id, given to the user client for the transfer to the base.
    /// </summary>
    public static class GameDefine
    {
        public const string GAME_NAME = "IG_MobileLobby";
        public const short GAME_ID = 0;
    }
}
