using UnityEngine;
using System.Collections.Generic;

public class AssetBundleManager
{
    public static Dictionary<string, WWW> AssetBundleWwws = new Dictionary<string, WWW>();

    // Get Asset Bundle by key.
    public static WWW GetAssetBundle(string key, bool isOnline, bool checkCache, bool isLocalFile)
    {
        string correctkey = key.ToLower();

        if (IsAlreadyLoaded(correctkey)) { return AssetBundleWwws[correctkey]; }

        string path = isLocalFile ? GetLocalPathPrefix() + DownloadManager.GetCachedPath(key) : GetPath(isOnline) + key;

        GameObject objWWWLoad = new GameObject();
        objWWWLoad.name = "Loading - " + correctkey;

        LoadAssetBundle wwwLoad = (LoadAssetBundle)objWWWLoad.AddComponent(typeof(LoadAssetBundle));
        WWW download = wwwLoad.GetWww(path, checkCache);

        AssetBundleWwws.Add(correctkey, download);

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
        string theKeyC = theKey.ToLower();

        if (AssetBundleWwws.ContainsKey(theKeyC))
        {
            GameObject objExists = GameObject.Find("Loading - " + theKeyC);

            if (objExists != null)
            {
                Object.Destroy(objExists);
            }

            WWW obj = AssetBundleWwws[theKeyC];

            if (obj != null)
            {
                if (string.IsNullOrEmpty(obj.error))
                {
                    if(obj.assetBundle != null)
                    {
                        obj.assetBundle.Unload(false);
                    }
                }

                obj.Dispose();
                obj = null;
            }

            AssetBundleWwws.Remove(theKeyC);
        }
    }

    public static string GetLocalPathPrefix()
    {
        string path = "file://";
        return path;
    }

    // Get Path
    public static string GetPath(bool isOnline)
    {
        string path = isOnline ? string.Empty : "file://" + Application.dataPath + "/StreamingAssets/";
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            path = isOnline ? string.Empty : "file://" + Application.dataPath + "/Data/StreamingAssets/";
        }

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
