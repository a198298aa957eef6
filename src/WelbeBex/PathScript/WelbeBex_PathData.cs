using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using WelbeBex.PathScript;

namespace WelbeBex
{
    /// <summary>
    /// Reads a level script: one fish path a line, numbers apart by blanks, '#' to the end of a
    /// line is a comment. Times are seconds of game time.
    ///   line KIND SID START  X Y T  X Y T ...             points and their times from START
    ///   ai   KIND SID START  X Y  DX DY  PATH SPEED [COUNT INTERVAL]
    /// </summary>
    public class WelbeBex_PathData
    {
        /// <summary>
        /// How a supplied fish moves; NORMAL is an AI path.
        /// </summary>
        public enum WELBEBEX_PATHKIND
        {
            NORMAL = 0,
        }

        /// <summary>
        /// The AI path shape, the index into FishAIPath's path table; 0 is straight.
        /// </summary>
        public enum WELBEBEX_PATHTYPE
        {
            STYLE_BASIC_0 = 0,
        }

        /// <summary>
        /// Throws FormatException on a line it cannot read, naming the line.
        /// </summary>
        public static List<PathData> Parse(string text)
        {
            List<PathData> list = new List<PathData>();
            string[] lines = text.Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n];
                int hash = line.IndexOf('#');
                if (hash >= 0)
                    line = line.Substring(0, hash);
                string[] w = line.Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0)
                    continue;
                try
                {
                    list.Add(ParseLine(w));
                }
                catch (Exception e)
                {
                    throw new FormatException("script line " + (n + 1) + ": " + e.Message, e);
                }
            }
            return list;
        }

        private static PathData ParseLine(string[] w)
        {
            if (w[0] == "line")
            {
                int count = (w.Length - 4) / 3;
                if (count < 2 || (w.Length - 4) % 3 != 0)
                    throw new FormatException("a line path needs two or more X Y T points");
                LinePath path = new LinePath();
                path.PtArray = new Vector3[count];
                path.TimeCountArray = new float[count];
                for (int i = 0; i < count; i++)
                {
                    path.PtArray[i] = new Vector3(F(w[4 + i * 3]), F(w[5 + i * 3]), 0f);
                    path.TimeCountArray[i] = F(w[6 + i * 3]);
                    if (i > 0 && path.TimeCountArray[i] <= path.TimeCountArray[i - 1])
                        throw new FormatException("point times must rise");
                }
                return Head(path, w);
            }
            if (w[0] == "ai")
            {
                if (w.Length != 10 && w.Length != 12)
                    throw new FormatException("an ai path needs X Y DX DY PATH SPEED [COUNT INTERVAL]");
                AIPath path = new AIPath();
                path.StartPoint = new Vector2(F(w[4]), F(w[5]));
                path.Direction = new Vector2(F(w[6]), F(w[7]));
                path.PathType = I(w[8]);
                path.SpeedType = I(w[9]);
                if (w.Length == 12)
                {
                    path.FishCount = I(w[10]);
                    path.FishIntervalTime = F(w[11]);
                }
                return Head(path, w);
            }
            throw new FormatException("unknown path kind " + w[0]);
        }

        private static PathData Head(PathData path, string[] w)
        {
            path.FishKind = I(w[1]);
            path.SID = I(w[2]);
            path.DelayTime = F(w[3]);
            return path;
        }

        private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
        private static int I(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }
    }
}
