/*
 * Forwards zip and unzip requests to static methods of an Android Java class and disposes of the
 * class handle after each call; this works only in an Android player.
 */
using UnityEngine;

public class ZipUtil
{
	public static void Unzip(string zipFilePath, string location)
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tsw.zipper"))
		{
			androidJavaClass.CallStatic("unzip", zipFilePath, location);
		}
	}

	public static void Zip(string zipFileName, params string[] files)
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tsw.zipper"))
		{
			androidJavaClass.CallStatic("zip", zipFileName, files);
		}
	}
}
