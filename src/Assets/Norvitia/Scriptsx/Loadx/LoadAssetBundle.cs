/*
 * MonoBehaviour host for one asset bundle download, either served from the version cache or
 * fetched fresh, from the URL that Globals.GetHttpsUrl returns.
 */
using UnityEngine;
using System.Collections;

public class LoadAssetBundle : MonoBehaviour
{
    public WWW download;
    public string thePath = string.Empty;
    public bool checkCache = true;

    // Get Assests bundle
    public WWW GetWww(string path, bool cache)
    {
        thePath = path;
        checkCache = cache;

        // StartCoroutine runs WwwLoad up to its first yield straight away, so download is already
        // set when it is returned.
        StartCoroutine(WwwLoad());
        return download;
    }

    // Asset Load
    IEnumerator WwwLoad()
    {
        if (checkCache)
        {
            download = WWW.LoadFromCacheOrDownload(Globals.GetHttpsUrl(thePath), Globals.VERSION_ASSETBUNDLES);
        }
        else
        {
            download = new WWW(Globals.GetHttpsUrl(thePath));
        }

        yield return download;
    }
}
