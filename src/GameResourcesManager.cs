using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TELRINIA.Utility;

/// <summary>
/// Downloads the mini games' asset bundles from the Main web API (bundles/name) and keeps them in
/// memory. Created on first use and kept across scenes, like ConnectionManager.
/// </summary>
public class GameResourcesManager : MonoBehaviour
{
    private static GameResourcesManager mInstance;

    private readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
    private readonly HashSet<string> missing = new HashSet<string>();

    public static GameResourcesManager instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameObject("GameResourcesManager").AddComponent(typeof(GameResourcesManager)) as GameResourcesManager;
            }
            return mInstance;
        }
    }

    private void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// A named bundle can be fetched unless the server already answered that it has none.
    /// </summary>
    public bool checkBundleExist(string bundleName)
    {
        return !string.IsNullOrEmpty(bundleName) && !missing.Contains(bundleName);
    }

    /// <summary>
    /// True when the bundle is already loaded in this session (no download needed).
    /// </summary>
    public bool isVersionCache(string bundleName)
    {
        return !string.IsNullOrEmpty(bundleName) && bundles.ContainsKey(bundleName);
    }

    public IEnumerator loadBundle(string nameOrUrl, Action<AssetBundle> onLoaded)
    {
        return loadBundle(nameOrUrl, null, onLoaded);
    }

    /// <summary>
    /// Calls back with the bundle (null when it could not be loaded); progress shows the download.
    /// </summary>
    public IEnumerator loadBundle(string nameOrUrl, Image progress, Action<AssetBundle> onLoaded)
    {
        AssetBundle bundle = null;
        if (string.IsNullOrEmpty(nameOrUrl))
        {
            Debug.Log("loadBundle: no bundle name");
        }
        else if (!bundles.TryGetValue(nameOrUrl, out bundle))
        {
            string lower = nameOrUrl.ToLower();
            string url = lower.StartsWith("http://") || lower.StartsWith("https://")
                ? nameOrUrl : Syrevia.Commons.JoinUrl(Config.WEB_API_MAIN, "bundles/" + nameOrUrl);
            UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle(url);
            www.SendWebRequest();
            while (!www.isDone)
            {
                if (progress != null)
                {
                    progress.fillAmount = www.downloadProgress;
                }
                yield return null;
            }
            if (string.IsNullOrEmpty(www.error))
            {
                bundle = DownloadHandlerAssetBundle.GetContent(www);
            }
            else
            {
                Debug.Log("loadBundle " + url + ": " + www.error);
                if (www.responseCode == 404)
                {
                    missing.Add(nameOrUrl);
                }
            }
            if (bundle != null)
            {
                bundles[nameOrUrl] = bundle;
            }
        }
        if (progress != null)
        {
            progress.fillAmount = 1f;
        }
        if (onLoaded != null)
        {
            onLoaded(bundle);
        }
    }
}
