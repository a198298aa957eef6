namespace lannelio
{
    /// <summary>
    /// The folder names that the help and log links of config.xml are pointed at.
    /// </summary>
    public class GameSetting
    {
        private static readonly GameSetting s_instance = new GameSetting();
        private string m_sIGHelpName = "IGHelp";
        private string m_sIGLogName = "IGLog";

        public static GameSetting instance
        {
            get { return s_instance; }
        }

        public string GetIGHelpName()
        {
            return m_sIGHelpName;
        }

        public string GetIGLogName()
        {
            return m_sIGLogName;
        }
    }
}
