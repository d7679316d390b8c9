// Stand-in for the Google Play OBB Downloader plugin: expansion-file paths under the persistent data folder.
using System.IO;
using UnityEngine;

public class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	// The main expansion file, or null when it is not there.
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (expansionFilePath == null) return null;
		string main = Path.Combine(expansionFilePath, "main.obb");
		return File.Exists(main) ? main : null;
	}
}
