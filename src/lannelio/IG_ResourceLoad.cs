// The files that name IG_ResourceLoad without its namespace see it through this alias.
global using IG_ResourceLoad = lannelio.IG_ResourceLoad;

namespace lannelio
{
    /// <summary>
    /// Keys of the shared sounds in SoundManager's dictionary, and their resource paths.
    /// </summary>
    public static class IG_ResourceLoad
    {
        public const string SOUND_SYSTEM_DEF_BTN_CLICKED = "SystemDefBtnClicked";
        public const string CATEGORY_DEF_BTN_CLICKED = "CategoryDefBtnClicked";
        public const string CATEGORY_CLASSIC = "CategoryClassic";
        public const string CATEGORY_HIGH = "CategoryHigh";
        public const string CATEGORY_SUPER = "CategorySuper";

        /// <summary>
        /// A key that is already loaded is kept as it is.
        /// </summary>
        public static void LoadSound()
        {
            SoundManager soundManager = SoundManager.Instance();
            if (soundManager == null)
            {
                return;
            }
            soundManager.AddSoundToDic(SOUND_SYSTEM_DEF_BTN_CLICKED, "Sounds/BtnClicked");
            soundManager.AddSoundToDic(CATEGORY_DEF_BTN_CLICKED, "Sounds/CategoryClicked");
            soundManager.AddSoundToDic(CATEGORY_CLASSIC, "Sounds/Classic");
            soundManager.AddSoundToDic(CATEGORY_HIGH, "Sounds/High");
            soundManager.AddSoundToDic(CATEGORY_SUPER, "Sounds/Super");
        }
    }
}
