/*
 * Looks up scene objects by name and creates an empty one when none is found, so callers get one
 * shared object per name. The main entry object and objects from GetManagerObj survive scene
 * loads. Objects from GetManagerObjDefault belong to the current scene.
 */
using UnityEngine;

public class SetMainEntryName : MonoBehaviour {
	public static string MainEntryName = "MainEntry";
	public static string PlayManagerObjName = "PlayManager";
    public static string MsgBoxManagerObjName = "MsgBoxManager";
    /// <summary>
    /// The leading slash makes GameObject.Find match only a root-level object with this name.
    /// </summary>
    public static string PlayWinContainerObjName = "/PlayWindowContainer";

	static public GameObject GetMainEntryObj()
	{
		// GameObject.Find sees only active objects, so an inactive one with this name results in a
		// second object being created.
		GameObject retObj = GameObject.Find(MainEntryName);
		
		if( retObj == null )
		{
			retObj = new GameObject(MainEntryName);
			GameObject.DontDestroyOnLoad(retObj);
		}
		return retObj;
	}
	
	static public GameObject GetManagerObjDefault(string name)
	{
		GameObject retObj = GameObject.Find(name);
		if (retObj == null)
		{
			// Not marked DontDestroyOnLoad, so this object is destroyed when the next scene loads.
			retObj = new GameObject(name);
		}
		return retObj;
	}
    static public GameObject GetManagerObj(string name)
    {
        GameObject retObj = GameObject.Find(name);
        if (retObj == null)
        {
            retObj = new GameObject(name);
            GameObject.DontDestroyOnLoad(retObj);
        }
        return retObj;
    }
    //=======static function============
    public static string GetLoginIP()
    {
        return "192.168.44.11";
    }
}
