// The Boot scene: the sound manager, the boot object that every scene keeps (engine, message dialog,
// reconnect notice, debug-console taps, loading labels) and the loader that opens Login.
using UnityEngine;
using lannelio;

namespace Player
{
    public static partial class Scenes
    {
        public static void Boot()
        {
            // Made first: the boot object hands the sound manager its listener when it wakes.
            Kit.Go("SoundManager", typeof(SoundManager));
            Kit.Go("SoundManager/soundAudioSource", typeof(AudioSource));
            Kit.Go("SoundManager/musicAudioSource", typeof(AudioSource));

            Kit.Go("GameEngine", typeof(GameEngine), typeof(AudioListener), typeof(DontDestroy_Fix), typeof(DownloadLabel));
            TopViewModel top = Kit.Add<TopViewModel>("GameEngine");
            Kit.Set(top, "m_MessageUI", Kit.Off("GameEngine/MessageUI"));
            Kit.Set(top, "m_MessageLabel", Kit.Add<UILabel>("GameEngine/MessageUI/Message"));
            Kit.Set(top, "m_ConfirmBtn", Kit.Go("GameEngine/MessageUI/ConfirmBtn", typeof(UIButton)));
            Kit.Set(top, "m_YesBtn", Kit.Go("GameEngine/MessageUI/YesBtn", typeof(UIButton)));
            Kit.Set(top, "m_NoBtn", Kit.Go("GameEngine/MessageUI/NoBtn", typeof(UIButton)));

            IG_ErrorMessageUI error = Kit.Add<IG_ErrorMessageUI>("GameEngine");
            Kit.Set(error, "m_ErrorUI", Kit.Off("GameEngine/ErrorMessageUI"));
            Kit.Set(error, "m_MessageLabel", Kit.Add<UILabel>("GameEngine/ErrorMessageUI/Message"));

            // Four hidden corners; tapping them in the right order opens the log console.
            BtnDebugConsoleHnd debug = Kit.Add<BtnDebugConsoleHnd>("GameEngine");
            for (int i = 1; i <= 4; i++)
                Kit.Add<UIButton>("GameEngine/DebugBtn" + i).onClick.Add(new EventDelegate(debug, "onShowLog_" + i));

            Kit.Go("Boot", typeof(LoadLogin));
        }
    }
}
