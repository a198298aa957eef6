using System.Collections.Generic;
using UnityEngine;
using Utility;
using WelbeBex.PathScript;

namespace WelbeBex
{
    /// <summary>
    /// Loads the level scripts, text assets "WelbeBex/Scripts/NAME" under Resources (format in
    /// WelbeBex_PathData), once each.
    /// </summary>
    public class WelbeBex_AssetsLoader : SingletonMono<WelbeBex_AssetsLoader>
    {
        private Dictionary<string, List<PathData>> m_Scripts = new Dictionary<string, List<PathData>>();

        /// <summary>
        /// The script's paths, or null when there is no such script.
        /// </summary>
        public List<PathData> LoadScript(string name)
        {
            List<PathData> script;
            if (m_Scripts.TryGetValue(name, out script))
                return script;

            TextAsset asset = Resources.Load<TextAsset>("WelbeBex/Scripts/" + name);
            if (asset == null || string.IsNullOrEmpty(asset.text))
                return null;
            script = WelbeBex_PathData.Parse(asset.text);
            m_Scripts.Add(name, script);
            return script;
        }
    }
}
