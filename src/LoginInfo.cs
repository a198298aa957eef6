/// <summary>
/// Values kept while the player leaves and comes back to the lobby: where the machine menu was
/// scrolled to, and the step that the progress points show.
/// </summary>
public static class LoginInfo
{
    public static float s_fRecordMachineMenuObjX = 0f;
    public static float s_fRecordMachineMenuPanelX = 0f;
    public static int s_mNowStep = 0;
}
