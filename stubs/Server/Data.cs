// Part of the stand-in for the game's servers: what it holds (accounts, games and themes,
// jackpot pools) and the downloadable packages made from a blank bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Server
{
    /// <summary>
    /// One user of users.txt (or a free-play account). Money and password live in memory only.
    /// </summary>
    public sealed class Account
    {
        public uint Id;
        public string Name;
        public string Password;
        public int Money;
        public string Group = string.Empty;
        public bool Free;
        /// <summary>Money moved into the live-casino wallet (cashier ECR), back with EDB.</summary>
        public int Wallet;
    }

    /// <summary>
    /// One line of games.txt: the lobby's entry and the themes that can be joined.
    /// </summary>
    public sealed class GameDef
    {
        public string Name;
        public string Scene;
        public string File;
        public uint Id;
        public bool Open;
        public bool Hidden;
        public string[] Categories;
        public readonly List<Theme> Themes = new List<Theme>();

        public string ListEntry
        {
            get { return Name + "," + Scene + "," + File + "," + Id + "," + (Open ? 1 : 0) + "," + (Hidden ? 1 : 0); }
        }

        public bool IsIn(string category)
        {
            return Array.IndexOf(Categories, category) >= 0;
        }
    }

    /// <summary>
    /// The four S4R pools and the game pools by theme id and type; bets feed them.
    /// </summary>
    public sealed class Jackpots
    {
        static readonly int[] s_s4rBase = { 5000, 20000, 100000, 500000 };
        static readonly int[] s_s4rRate = { 4, 3, 2, 1 }; // per cent of a bet

        readonly int[] m_s4r = (int[])s_s4rBase.Clone();
        readonly int[] m_s4rCents = new int[s_s4rBase.Length]; // what small bets fed, below a whole unit
        readonly Dictionary<long, int> m_game = new Dictionary<long, int>();
        internal readonly HashSet<long> m_changedGame = new HashSet<long>();
        internal bool m_changedS4R;

        public int[] S4R { get { return (int[])m_s4r.Clone(); } }

        public int Game(uint themeId, int jpType)
        {
            long key = ((long)themeId << 8) | (byte)jpType;
            int value;
            if (!m_game.TryGetValue(key, out value))
            {
                value = 100000 * (jpType + 1);
                m_game[key] = value;
            }
            return value;
        }

        /// <summary>
        /// A bet in a theme raises the S4R pools and the theme's type-0 pool.
        /// </summary>
        public void Contribute(uint themeId, int bet)
        {
            for (int i = 0; i < m_s4r.Length; i++)
            {
                m_s4rCents[i] += bet * s_s4rRate[i];
                m_s4r[i] += m_s4rCents[i] / 100;
                m_s4rCents[i] %= 100;
            }
            long key = (long)themeId << 8;
            m_game[key] = Game(themeId, 0) + bet / 100;
            m_changedS4R = true;
            m_changedGame.Add(key);
        }
    }

    /// <summary>
    /// A blank bundle (or APK) for one name and its split files as the client joins them: each
    /// file holds one piece of at most SPLIT bytes in reverse order, and the version file lists
    /// them with the CRCs that Crc32 gives.
    /// </summary>
    internal sealed class Package
    {
        const int SIZE = 10000;
        const int SPLIT = 4096;

        public readonly string Name;
        public readonly byte[] Bundle;
        public readonly List<byte[]> Parts = new List<byte[]>();

        public Package(string name)
        {
            Name = name;
            byte[] head = Encoding.ASCII.GetBytes("UnityFS\0" + "5.x.x\0" + "2017.4.0f1\0" + name + "\0");
            Bundle = new byte[Math.Max(SIZE, head.Length)];
            head.CopyTo(Bundle, 0);
            for (int start = 0; start < Bundle.Length; start += SPLIT)
            {
                byte[] part = new byte[Math.Min(SPLIT, Bundle.Length - start)];
                for (int i = 0; i < part.Length; i++)
                {
                    part[i] = Bundle[start + part.Length - 1 - i];
                }
                Parts.Add(part);
            }
        }

        public string PartName(int i)
        {
            return Name + "_" + i + ".bin";
        }

        /// <summary>
        /// The LZF-packed list: /IGGameConfig/&lt;name crc&gt;/SplitFile(file, crc).
        /// </summary>
        public byte[] VersionFile()
        {
            StringBuilder xml = new StringBuilder("<IGGameConfig><" + Name + " crc=\"" + Crc32.CountCrc(Bundle) + "\">");
            for (int i = 0; i < Parts.Count; i++)
            {
                xml.Append("<SplitFile file=\"" + PartName(i) + "\" crc=\"" + Crc32.CountCrc(Parts[i]) + "\" />");
            }
            xml.Append("</" + Name + "></IGGameConfig>");
            return CLZF2.Compress(IG_StringConvert.GetBytes(xml.ToString()));
        }
    }

    internal static class DataFiles
    {
        /// <summary>
        /// The lines of a data file that are neither empty nor comments, split at commas.
        /// </summary>
        public static List<string[]> Read(string name)
        {
            List<string[]> rows = new List<string[]>();
            foreach (string line in File.ReadAllLines(Find(name, Path.Combine("stubs", "Server", name))))
            {
                string text = line.Trim();
                if (text.Length > 0 && !text.StartsWith("#"))
                {
                    rows.Add(text.Split(','));
                }
            }
            return rows;
        }

        /// <summary>
        /// Next to the program first, else in the tree above the working folder or the program.
        /// </summary>
        public static string Find(string name, string treePath)
        {
            string beside = Path.Combine(AppContext.BaseDirectory, name);
            if (File.Exists(beside))
            {
                return beside;
            }
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string path = Path.Combine(dir.FullName, treePath);
                    if (File.Exists(path))
                    {
                        return path;
                    }
                }
            }
            return beside;
        }
    }
}
