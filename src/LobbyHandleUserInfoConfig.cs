using UnityEngine;

/// <summary>
/// The user id of the last login that reached the base server, kept on the device.
/// </summary>
public static class LobbyHandleUserInfoConfig
{
    private const string USER_ID_KEY = "UserID";

    public static void SaveUserID()
    {
        PlayerPrefs.SetString(USER_ID_KEY, LoginStage.m_sUserName);
        PlayerPrefs.Save();
    }

    public static string GetUserName()
    {
        return PlayerPrefs.GetString(USER_ID_KEY, string.Empty);
    }
}
