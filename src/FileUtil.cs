using UnityEngine;

/// <summary>
/// Folder roots as URLs for WWW. Callers append the relative path with no separator, so each root
/// ends with "/".
/// </summary>
public static class FileUtil
{
    public static string streamingAssetPath
    {
        get
        {
            return ToUrl(Application.streamingAssetsPath);
        }
    }

    public static string persistentDataPath
    {
        get
        {
            return ToUrl(Application.persistentDataPath);
        }
    }

    /// <summary>
    /// A plain folder becomes a file:// URL; a root that is already a URL (jar:file:// on Android)
    /// is kept as it is.
    /// </summary>
    private static string ToUrl(string folder)
    {
        string url = folder.Replace('\\', '/');
        if (!url.Contains("://"))
        {
            url = "file://" + url;
        }
        if (!url.EndsWith("/"))
        {
            url += "/";
        }
        return url;
    }
}
