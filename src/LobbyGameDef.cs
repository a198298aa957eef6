using System.Collections.Generic;

/// <summary>
/// The games that the base server lists after login. The list is one string: games separated by
/// ';', each "GameName,SceneName,FileName,GameID,Open,Hidden" with the two flags 1 or 0; FileName
/// names the game's icon and its download folder. A game that is not open is shown locked; a game
/// that is hidden, or not in the list, is not shown.
/// </summary>
public class LobbyGameDef
{
    /// <summary>
    /// The lobby waits for GAME_NUM + 1 icons from the category XML before it lays them out.
    /// </summary>
    public const int GAME_NUM = 5;

    private class GameDef
    {
        public string m_sGameName;
        public string m_sSceneName;
        public string m_sFileName;
        public int m_iGameID;
        public bool m_bOpen;
        public bool m_bHidden;
    }

    private static readonly LobbyGameDef s_instance = new LobbyGameDef();
    private readonly List<GameDef> m_Games = new List<GameDef>();
    private bool m_bInitGameList = false;

    public static LobbyGameDef Instance
    {
        get { return s_instance; }
    }

    /// <summary>
    /// Entries with too few fields or a non-numeric id are skipped.
    /// </summary>
    public void SetGameList(string sGameList)
    {
        m_Games.Clear();
        foreach (string sEntry in sGameList.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] fields = sEntry.Split(',');
            GameDef def = new GameDef();
            if (fields.Length < 6 || !int.TryParse(fields[3], out def.m_iGameID))
            {
                continue;
            }
            def.m_sGameName = fields[0].Trim();
            def.m_sSceneName = fields[1].Trim();
            def.m_sFileName = fields[2].Trim();
            def.m_bOpen = fields[4].Trim() == "1";
            def.m_bHidden = fields[5].Trim() == "1";
            m_Games.Add(def);
        }
        m_bInitGameList = true;
    }

    public void ResetGameList()
    {
        m_Games.Clear();
        m_bInitGameList = false;
    }

    public bool IsInitGameList()
    {
        return m_bInitGameList;
    }

    public string GetSceneNameByGameName(string sGameName)
    {
        GameDef def = m_Games.Find(g => g.m_sGameName == sGameName);
        return def != null ? def.m_sSceneName : string.Empty;
    }

    public string GetGameNameBySceneName(string sSceneName)
    {
        GameDef def = m_Games.Find(g => g.m_sSceneName == sSceneName);
        return def != null ? def.m_sGameName : string.Empty;
    }

    public string GetFileNamesByGameName(string sGameName)
    {
        GameDef def = m_Games.Find(g => g.m_sGameName == sGameName);
        return def != null ? def.m_sFileName : string.Empty;
    }

    public string GetFileSceneNamesBySceneName(string sSceneName)
    {
        GameDef def = m_Games.Find(g => g.m_sSceneName == sSceneName);
        return def != null ? def.m_sFileName : string.Empty;
    }

    public int GetGameIDByGameName(string sGameName)
    {
        GameDef def = m_Games.Find(g => g.m_sGameName == sGameName);
        return def != null ? def.m_iGameID : 0;
    }

    public bool IsGameOpenedByGameName(string sGameName)
    {
        GameDef def = m_Games.Find(g => g.m_sGameName == sGameName);
        return def != null && def.m_bOpen;
    }

    public bool IsGameOpenedBySceneName(string sSceneName)
    {
        GameDef def = m_Games.Find(g => g.m_sSceneName == sSceneName);
        return def != null && def.m_bOpen;
    }

    public bool IsGameDisappearByGameName(string sGameName)
    {
        GameDef def = m_Games.Find(g => g.m_sGameName == sGameName);
        return def == null || def.m_bHidden;
    }
}
