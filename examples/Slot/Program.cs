// The example for the controls made for slot games (JOBS.md J31-J35): builds the slot bar, the top
// bar, the cheat panel, the jackpot board and the chest game (SlotScene), plays the slot game's part
// (SlotGame) and its server's (SlotServer), and reads the player's input lines.
// `dotnet run --project examples/Slot`, then for instance:
//   click Play/Positive            a bet step (Play/Negative the other way)
//   press SpinBtn / click SpinBtn  a spin; a press held for `frames 35` opens the auto-spin counts
//   click CheatBtn / click JpItem  the next spin starts the chest game: click Chest4 ... click TakeBtn
//   click Setting / click OnBtn / click History / click Close, labels, wait 6
using System;
using System.IO;
using UnityEngine;

namespace Slot
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Start();
            Player.Program.RunInput(Console.In, Console.Out);
            return 0;
        }

        /// <summary>Points the engine at src/ and loads the one scene, "Slot".</summary>
        public static void Start()
        {
            string src = Path.Combine(Player.Program.FindRoot(), "src");
            string data = Path.Combine(Path.GetTempPath(), "game-slot");
            Directory.CreateDirectory(data);
            EngineHost.SetPaths(src, Path.Combine(src, "StreamingAssets"), Path.Combine(src, "Resources"), data);
            EngineHost.SceneBuilder = name => { SlotScene.Build(); Player.Kit.Done(); };
            // A game runs after the lobby's log-in, so the network singleton is there (the top bar's
            // mute reaches the sound manager only then).
            if (!ClientNetwork.IsInstanceExist()) ClientNetwork.CreateInstance();
            EngineHost.LoadFirstScene("Slot");
        }
    }
}
