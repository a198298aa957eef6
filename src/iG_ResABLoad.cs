using System.IO;
using UnityEngine;

/// <summary>
/// A game's resource bundle: LobbyDownloader unzips the game's resources and calls Init, which
/// loads the bundle that the zip held. ResourcesLoad takes an asset from that bundle and falls
/// back to Resources for whatever the bundle doesn't hold.
/// </summary>
public class iG_ResABLoad
{
    public static AssetBundle Assetbundles = null;

    private static iG_ResABLoad s_instance;

    public static iG_ResABLoad Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new iG_ResABLoad();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Loads the bundle named after the zip from the folder LobbyDownloader unzipped it to; while
    /// that file isn't there, Assetbundles stays null and the caller asks again.
    /// </summary>
    public void Init(string sResPath, string sZipFile)
    {
        if (Assetbundles != null)
        {
            return;
        }

        string sFolder;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sFolder = Application.persistentDataPath + "/" + sZipFile + "/Resources";
        }
        else
        {
            sFolder = Application.dataPath + "/" + sResPath + "/AssetBundle";
        }

        string sFile = sFolder + "/" + sZipFile.ToLower();
        if (File.Exists(sFile))
        {
            Assetbundles = AssetBundle.LoadFromFile(sFile);
        }
    }

    /// <summary>
    /// An asset of the game's bundle (named "Assets/game/Resources/path" as the bundle stores
    /// it), else Resources.Load(path).
    /// </summary>
    public T ResourcesLoad<T>(string sGameName, string sPath) where T : class
    {
        string sAssetName = "Assets/" + sGameName + "/Resources/" + sPath;
        if (Assetbundles != null && Assetbundles.Contains(sAssetName))
        {
            return Assetbundles.LoadAsset(sAssetName, typeof(T)) as T;
        }
        return Resources.Load(sPath, typeof(T)) as T;
    }
}
