// Stand-in for the Google Play OBB downloader (GooglePlayDownloader): the Android expansion file is always present.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static string GetExpansionFilePath()
    {
        return Application.persistentDataPath;
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        return Path.Combine(expansionFilePath ?? string.Empty, "main.obb");
    }

    public static bool FetchOBB()
    {
        return true;
    }
}
