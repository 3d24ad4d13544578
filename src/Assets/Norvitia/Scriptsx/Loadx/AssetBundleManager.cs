/*
 * Keeps one WWW download per lower-cased bundle key, starting each one through a LoadAssetBundle
 * component on a GameObject named after the key, and releases it again by key. GetPath builds a
 * per-platform local streaming-assets prefix, or an empty prefix when online, so online keys must
 * be full URLs.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetBundleManager
{
    /// <summary>
    /// Keys are stored lower-cased, and every lookup lowers its key first.
    /// </summary>
    public static Dictionary<string, WWW> AssetBundleWwws = new Dictionary<string, WWW>();

    // Get Asset Bundle by key.
    public static WWW GetAssetBundle(string key, bool isOnline, bool checkCache, bool isLocalFile)
    {
        string lowerKey = key.ToLower();

        // An existing entry is returned as it is, whether it has finished, is still downloading or
        // has failed.
        if (IsAlreadyLoaded(lowerKey)) { return AssetBundleWwws[lowerKey]; }

        // The cached-path lookup receives the key in its original case, while the dictionary uses
        // the lower-cased one.
        string path = isLocalFile ? GetLocalPathPrefix() + DownloadManager.GetCachedPath(key) : GetPath(isOnline) + key;

        GameObject objWWWLoad = new GameObject();
        objWWWLoad.name = "Loading - " + lowerKey;

        LoadAssetBundle wwwLoad = (LoadAssetBundle)objWWWLoad.AddComponent(typeof(LoadAssetBundle));
        WWW download = wwwLoad.GetWww(path, checkCache);

        AssetBundleWwws.Add(lowerKey, download);

        return download;
    }

    // Is already loaded, or not.
    public static bool IsAlreadyLoaded(string key)
    {
        return AssetBundleWwws.ContainsKey(key.ToLower());
    }

    // Unload Assets from memory
    public static void UnloadAssetBundle(string theKey)
    {
        string lowerKey = theKey.ToLower();

        if (AssetBundleWwws.ContainsKey(lowerKey))
        {
            // Finds the loader object by the name GetAssetBundle gave it.
            GameObject objExists = GameObject.Find("Loading - " + lowerKey);

            if (objExists != null)
            {
                Object.Destroy(objExists);
            }

            WWW www = AssetBundleWwws[lowerKey];

            if (www != null)
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    if(www.assetBundle != null)
                    {
                        // Unload(false) frees the bundle but leaves assets already loaded from it
                        // in memory; this is only reached when the download had no error.
                        www.assetBundle.Unload(false);
                    }
                }

                www.Dispose();
                www = null;
            }

            AssetBundleWwws.Remove(lowerKey);
        }
    }

    public static string GetLocalPathPrefix()
    {
        return "file://";
    }

    // Get Path
    public static string GetPath(bool isOnline)
    {
        string path = isOnline ? string.Empty : "file://" + Application.dataPath + "/StreamingAssets/";
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            path = isOnline ? string.Empty : "file://" + Application.dataPath + "/Data/StreamingAssets/";
        }

        // These checks run after the default, so a matching platform's prefix replaces it; Android
        // reads from inside the APK through jar:file.
        if (Application.platform == RuntimePlatform.Android)
        {
            path = isOnline ? string.Empty : "jar:file://" + Application.dataPath + "!/assets/";
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = isOnline ? string.Empty : "file://" + Application.dataPath + "/Raw/";
        }

        return path;
    }
}
