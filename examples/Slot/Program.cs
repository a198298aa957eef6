// The example for the controls made for slot games: builds the slot bar, the top
// bar, the cheat panel, the jackpot board and the chest game (SlotScene), plays the slot game's part
// (SlotGame) and its server's (SlotServer), and reads the player's input lines.
// `dotnet run --project examples/Slot`, then for instance:
//   click Play/Positive            a bet step (Play/Negative the other way)
//   press SpinBtn / click SpinBtn  a spin; a press held for `frames 35` opens the auto-spin counts
//   click CheatBtn / click JpItem  the next spin starts the chest game: click Chest4 ... click TakeBtn
//   click Setting / click OnBtn / click History / click Close, labels, wait 6
//   click CreditBg                 the credit in the other currency (config.xml's Ratio) and back
// `dotnet run --project examples/Slot -- USER PASSWORD` logs in first (then `wait 3`), for the password:
//   click ChpwBtn / type ChangePW(Clone)/MainView/Current OLD ... / click SubmitBtn / wait 2
using System;
using UnityEngine;

namespace Slot
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Start();
            if (args.Length == 2) Login(args[0], args[1]);
            Player.Program.RunInput(Console.In, Console.Out);
            return 0;
        }

        /// <summary>
        /// Boots as the player does (paths, platform, the boot object that reads config.xml); every
        /// scene that the code loads after Boot is the slot screen. Returns once it has started.
        /// </summary>
        public static void Start()
        {
            Player.Program.Start("Boot");
            EngineHost.SceneBuilder = name => { SlotScene.Build(); Player.Kit.Done(); };
            while (EngineHost.ActiveScene == "Boot") Player.Program.Wait(0.05);
            Player.Program.Frames(1);
        }

        /// <summary>The lobby's log-in, which a game runs after; the lobby's scene is the slot screen again.</summary>
        public static void Login(string user, string password)
        {
            LoginStage.m_sUserName = user;
            LoginStage.m_sPasswd = password;
            LoginStage.DoStartLogin();
        }
    }
}
