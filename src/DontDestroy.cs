/// <summary>
/// What the lobby keeps across its scene loads: the category (CategoryEverRun.LobbyMode as int)
/// that the lobby reopens on; -1 before any choice.
/// </summary>
public class DontDestroy
{
    public static int LobbyMode = -1;
}
