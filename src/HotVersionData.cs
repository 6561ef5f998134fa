/*
 * Supplies the hot-update settings: the data path, the local version, and an update URL built from
 * Config.Version_Url with its host replaced by UpdateHost.
 */
using UnityEngine;

public static class HotVersionData
{
    public static string UpdateHost = "hotupdate.example";
    public static bool UseUpdate = true;

    public static string GameDataPath
    {
        get { return Application.persistentDataPath; }
    }

    public static string UpdateUrl
    {
        get
        {
            // Version_Url must contain "://" and a '/' after the host. The scheme and the path
            // from that '/' onward are kept, and only the host between them is replaced.
            int start = Config.Version_Url.IndexOf("://") + 3;
            int end = Config.Version_Url.IndexOf('/', start);
            return Config.Version_Url.Substring(0, start) + UpdateHost + Config.Version_Url.Substring(end);
        }
    }

    public static string UpdateVer
    {
        get { return Config.Ver_Local; }
    }
}
