// Stand-in for the UniWebView plug-in (a device web view, not rebuilt): file:// pages load when the
// file exists, HTML strings load, other URLs are reported loaded without fetching; Show/Hide log.
using System;
using System.IO;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

    public event LoadCompleteDelegate OnLoadComplete;

    public string url;
    public bool toolBarShow;
    // For tests: a device without network, where pages other than file:// fail to load.
    public bool offline;

    public void Load()
    {
        Load(url);
    }

    public void Load(string url)
    {
        this.url = url;
        if (url != null && url.StartsWith("file://"))
        {
            string path = "/" + url.Substring("file://".Length).TrimStart('/');
            Loaded(File.Exists(path), File.Exists(path) ? null : "File not found: " + path);
        }
        else
        {
            Loaded(url != null && !offline, url == null ? "No url" : offline ? "Offline: " + url : null);
        }
    }

    public void LoadHTMLString(string htmlString, string baseUrl)
    {
        Loaded(htmlString != null, htmlString != null ? null : "No HTML");
    }

    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        Debug.Log("UniWebView show: " + url);
        if (finishAction != null)
        {
            finishAction();
        }
    }

    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        Debug.Log("UniWebView hide: " + url);
        if (finishAction != null)
        {
            finishAction();
        }
    }

    public void CleanCache()
    {
    }

    void Loaded(bool success, string error)
    {
        Debug.Log("UniWebView load " + (success ? "complete: " : "failed: ") + (success ? url : error));
        if (OnLoadComplete != null)
        {
            OnLoadComplete(this, success, error);
        }
    }
}

public static class UniWebViewHelper
{
    // The streaming assets folder of the build; a host or test may point it elsewhere.
    public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

    public static string streamingAssetURLForPath(string path)
    {
        return "file://" + Path.GetFullPath(Path.Combine(streamingAssetsPath, path));
    }
}
