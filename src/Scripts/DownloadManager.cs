/*
 * Queues texture downloads by URL and works through them from Update using three slots, each
 * holding one item at a time. A slot takes the head of listDownloads and serves it from the
 * on-disk cache, from a bundled Resources asset, or through a request to AssetBundleManager.
 * Finished downloads are size-checked, written to the cache and handed to the item's callbacks.
 * Failed items return to the end of the queue until MAX_RETRIES is exceeded, then onFailed runs.
 * The static helpers map URLs to cache paths and delete cached files.
 */
using UnityEngine;

using System.Collections.Generic;
using System.IO;

using Norvitia;

/// <summary>
/// One queued request: the URL, the caller's object and callbacks, plus retry and progress state
/// kept across attempts.
/// </summary>
public class DownloadManagerItem
{
    public WWW wwwDownload;
    public object dataItem;
    public string url;
    public string extension;
    public System.Action onComplete;
    public System.Action onFailed;
    public System.Action<float> onDownloadUpdate;
    public System.Action<DownloadManagerItem, Texture2D> onGetTexture; 
    /// <summary>
    /// Failed attempts so far. FailedItem gives up once this goes above MAX_RETRIES.
    /// </summary>
    public int retryCount;
    /// <summary>
    /// Last progress reported, so onDownloadUpdate only fires when the progress changes.
    /// </summary>
    public float previousProgress;
    //
    public DownloadManagerItem(object theDataItem, string theURL, string theExtension, System.Action theOnComplete, System.Action theOnFailed, System.Action<float> theOnDownloadUpdate, System.Action<DownloadManagerItem, Texture2D> theOnGetTexture) 
    {
        dataItem = theDataItem;
        url = theURL;
        extension = theExtension;
        onComplete = theOnComplete;
        onFailed = theOnFailed;
        onDownloadUpdate = theOnDownloadUpdate;
        onGetTexture= theOnGetTexture;
    }
}

public class DownloadManager : MonoBehaviour
{
    //
    public const int MAX_RETRIES = 3;
    /// <summary>
    /// Used both as the number of counted completions between memory cleanups and as the minimum
    /// texture width and height in CheckTexture.
    /// </summary>
    public const int CLEAN_MEMORY = 100;

    public List<DownloadManagerItem> listDownloads = new List<DownloadManagerItem>();
    /// <summary>
    /// Active items. Null means the slot is free and will take the next queued item.
    /// </summary>
    private DownloadManagerItem thread1;
    private DownloadManagerItem thread2;
    private DownloadManagerItem thread3;
    //
    private int cleanMemoryCounter;
    //
    //
    //
    public void DownloadItem(object dataItem, string URL, string extension, System.Action onComplete, System.Action onFailed, System.Action<float> onDownloadUpdate, System.Action<DownloadManagerItem, Texture2D> onGetTexture)
    {
        // Empty URLs are ignored. A URL that is already active or queued is not added again, so
        // the callbacks passed in that call are never used.
        if (string.IsNullOrEmpty(URL))
        {
            return;
        }
        
        if (FindDownloadManagerItem(URL) == null)
        {
            listDownloads.Add(new DownloadManagerItem(dataItem, URL, extension, onComplete, onFailed, onDownloadUpdate, onGetTexture));
        }
    }
    //
    //
    //
    void Awake()
    {
        // Kept across scene loads so the queue and the active slots survive.
        DontDestroyOnLoad(gameObject);
    }
    //
    public virtual void Update()
    {
        // Nothing to do while the queue is empty and all three slots are free.
        if (listDownloads.Count == 0)
        {
            if (thread1 == null)
            {
                if (thread2 == null)
                {
                    if (thread3 == null)
                    {
                        return;
                    }
                }
            }
        }
        
        // Slots are served in order, so on any frame slot 1 takes the head of the queue before
        // slots 2 and 3.
        UpdateItem(ref thread1);
        UpdateItem(ref thread2);
        UpdateItem(ref thread3);
    }
    //
    //
    //
    private void UpdateItem(ref DownloadManagerItem currentItem)
    {
        try
        {
            // A free slot pulls the head of the queue and removes it, so only one slot ever
            // handles a given queue entry.
            if (currentItem == null || currentItem.wwwDownload == null)
            {
                if (listDownloads.Count != 0)
                {
                    currentItem = listDownloads[0];
                    listDownloads.Remove(currentItem);
                    
                    if (currentItem != null) 
                    {
                        string cachedPath = GetCachedPath(currentItem.url);
                        // When a cached file exists, the item is loaded again through
                        // AssetBundleManager rather than from Resources.
                        if (IsCached(cachedPath)) 
                        {
                            currentItem.wwwDownload = AssetBundleManager.GetAssetBundle(currentItem.url, false, false, true);
                        } 
                        else 
                        {
                            Texture2D tex = null;
                            // Bundled fallback. The path is the lowercased URL without the prefix
                            // and image extension, plus the item's own extension. The asset's
                            // bytes are decoded by LoadImage, which resizes the 1x1 placeholder
                            // texture.
                            TextAsset textAsset = Resources.Load(GetResourcePath(currentItem.url) + currentItem.extension, typeof(TextAsset)) as TextAsset;
                            if (textAsset != null) 
                            {
                                tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
                                tex.LoadImage(textAsset.bytes);
                                textAsset = null;
                            }
                            
                            if (tex != null) 
                            {
                                if (currentItem.onGetTexture != null) 
                                {
                                    currentItem.onGetTexture(currentItem, tex);
                                }
                                
                                if (currentItem.onComplete != null) 
                                {
                                    currentItem.onComplete();
                                }
                                
                                // A bundled hit completes within the same frame and frees the
                                // slot, with no caching and no size check.
                                currentItem = null;
                            } 
                            else 
                            {
                                currentItem.wwwDownload = AssetBundleManager.GetAssetBundle(currentItem.url, true, false, false);
                            }
                        }
                    }
                    else
                    {
                        currentItem = null;
                    }
                }
            }
            else
            {
                // If the bundle manager no longer reports this URL as loaded, the item is dropped
                // without onComplete or onFailed.
                if (!AssetBundleManager.IsAlreadyLoaded(currentItem.url)) 
                {
                    currentItem.wwwDownload = null;
                    currentItem = null;
                } 
                else if (!string.IsNullOrEmpty(currentItem.wwwDownload.error)) 
                {
                    // Request errors go to FailedItem, which either requeues the item or gives up
                    // on it.
                    FailedItem(ref currentItem);
                } 
                else if (currentItem.wwwDownload.isDone) 
                {
                    if (currentItem.onDownloadUpdate != null) 
                    {
                        // Progress is reported as 1 before the texture is checked, even when the
                        // check then fails.
                        currentItem.onDownloadUpdate(1f);
                    }
                    
                    Texture2D newT = currentItem.wwwDownload.textureNonReadable;
                    
                    if (!CheckTexture(newT, ref currentItem)) 
                    {
                        FailedItem(ref currentItem);
                    } 
                    else 
                    {
                        string cachedPath = GetCachedPath(currentItem.url);
                        // Bytes are written to the cache only when no file exists yet. Write
                        // errors are ignored, so the item still completes.
                        if (!IsCached(cachedPath)) 
                        {
                            try 
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(cachedPath));
                                System.IO.File.WriteAllBytes(cachedPath, currentItem.wwwDownload.bytes);
                            } 
                            catch (System.Exception e) 
                            {
                            }
                        }
                        
                        if (currentItem.onGetTexture != null) 
                        {
                            currentItem.onGetTexture(currentItem, newT);
                        }
                        
                        newT = null;
                        // The bundle is unloaded and the request cleared before onComplete runs.
                        AssetBundleManager.UnloadAssetBundle(currentItem.url);
                        currentItem.wwwDownload = null;
                        
                        if (currentItem.onComplete != null) 
                        {
                            currentItem.onComplete();
                        }
                        
                        currentItem = null;
                        
                        // The counter only advances while 20 or more items are waiting, so a
                        // normal device unloads assets and collects garbage after every 100 such
                        // completions. Low-memory devices do this after every completion.
                        if (listDownloads.Count >= 20) 
                        {
                            cleanMemoryCounter++;
                        }
                        
                        if (Globals.IsLowMemoryDevice() || cleanMemoryCounter >= CLEAN_MEMORY)
                        {
                            Resources.UnloadUnusedAssets();
                            System.GC.Collect();
                            
                            cleanMemoryCounter = 0;
                        }
                    }
                } 
                else if (currentItem.onDownloadUpdate != null && currentItem.wwwDownload.progress != currentItem.previousProgress) 
                {
                    // Progress is forwarded only while the request is running and the value has
                    // changed since the last call.
                    currentItem.previousProgress = currentItem.wwwDownload.progress;
                    currentItem.onDownloadUpdate(currentItem.previousProgress);
                }
            }
        }
        catch (System.Exception e)
        {
            // Any exception frees the slot and drops the item, with no callbacks and no requeue.
            if (currentItem != null) 
            {
                currentItem.wwwDownload = null;
                currentItem = null;
            }
        }
    }
    //
    //
    //
    private void FailedItem(ref DownloadManagerItem currentItem)
    {
        // Unloads the failed bundle and counts the attempt. With MAX_RETRIES at 3, the first three
        // failures requeue the item at the back of the queue and the fourth calls onFailed, so
        // four attempts are made in all.
        AssetBundleManager.UnloadAssetBundle(currentItem.url);
        currentItem.wwwDownload = null;
        
        currentItem.retryCount++;
        if (currentItem.retryCount > MAX_RETRIES)
        {
            if (currentItem.onFailed != null)
            {
                currentItem.onFailed();
            }
            
            currentItem = null;
        }
        else
        {
            listDownloads.Add(currentItem);
            
            if (currentItem.wwwDownload != null) 
            {
                currentItem.wwwDownload.Dispose();
            }
            
            currentItem.wwwDownload = null;
            currentItem = null;
        }
        
        // Low-memory devices also unload unused assets and collect garbage after each failure.
        if (Globals.IsLowMemoryDevice()) 
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
    //
    //
    //
    private bool CheckTexture(Texture2D t, ref DownloadManagerItem currentItem)
    {
        // Rejects a missing texture, a missing item, or a texture under CLEAN_MEMORY pixels on
        // either side. For example, 64 by 256 fails and 100 by 100 passes.
        if (t == null) 
        {
            return false;
        }
        
        if (currentItem == null) 
        {
            return false;
        }
        
        if (t.width < CLEAN_MEMORY || t.height < CLEAN_MEMORY) 
        {
            return false;
        }
        
        return true;
    }
    //
    //
    //
    public static string GetCachedPath(string URL) 
    {
        // The cache path is the persistent data folder, then "/", then the URL without the asset
        // bundle prefix, with .jpg, .jpeg and .png replaced by .bin. For example, the prefix plus
        // "img/a.png" becomes "img/a.bin" under that folder.
        return Application.persistentDataPath + "/" + URL.Replace(Globals.GetAssetBundleUrlConst(), string.Empty).Replace(".jpg", ".bin").Replace(".jpeg", ".bin").Replace(".png", ".bin");
    }
    //
    //
    //
    public static bool IsCached(string path)
    {
        // Null or empty paths, and any file system exception, count as not cached.
        if (string.IsNullOrEmpty(path))
        {
            return false;
        }
        
        try 
        {
            return System.IO.File.Exists(path);
        }
        catch (System.Exception e)
        {
        }
        
        return false;
    }
    //
    //
    //
    public static void DeleteCachedFile(string path) 
    {
        // A missing file is skipped, and errors are swallowed.
        try 
        {
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }
        catch (System.Exception e)
        {
        }
    }
    //
    //
    //    
    public static void DeleteCachedFolder(string path) 
    {
        try 
        {
            // Deletes the folder and everything inside it. Errors are swallowed.
            if (System.IO.Directory.Exists(path))
            {
                System.IO.Directory.Delete(path, true);
            }
        }
        catch (System.Exception e)
        {
        }
    }
    //
    //
    //
    private string GetResourcePath(string URL) 
    {
        // Unlike GetCachedPath, the whole URL is lowercased before the prefix is removed, and the
        // image extension is dropped rather than renamed.
        return URL.ToLower().Replace(Globals.GetAssetBundleUrlConst(), string.Empty).Replace(".jpg", string.Empty).Replace(".jpeg", string.Empty).Replace(".png", string.Empty);
    }
    //
    //
    //
    private DownloadManagerItem FindDownloadManagerItem(string URL)
    {
        // Active slots are checked before the queue, and the first exact URL match is returned.
        if (thread1 != null && thread1.url == URL)
        {
            return thread1;
        }
        
        if (thread2 != null && thread2.url == URL)
        {
            return thread2;
        }
        
        if (thread3 != null && thread3.url == URL)
        {
            return thread3;
        }
        
        for (int i=0; i<listDownloads.Count; i++)
        {
            DownloadManagerItem item = listDownloads[i];
            if (item != null)
            {
                if (item.url == URL)
                {
                    return item;
                }
            }
        }
        
        return null;
    }
}
