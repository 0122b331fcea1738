// Replacement of the AssetBundle Manager sample as the game customized it: downloads bundles with WWW and loads assets from them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LoadedAssetBundle
{
    public AssetBundle m_AssetBundle;

    public LoadedAssetBundle(AssetBundle assetBundle)
    {
        m_AssetBundle = assetBundle;
    }
}

public class AssetBundleManager : MonoBehaviour
{
    public static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
    public static Dictionary<string, WWW> m_DownloadingWWWs = new Dictionary<string, WWW>();
    public static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();

    static AssetBundleManager ms_instance;
    static string ms_baseURL;

    static AssetBundleManager()
    {
        PlayerLoop.OnReset += () =>
        {
            foreach (LoadedAssetBundle b in m_LoadedAssetBundles.Values)
                if (b.m_AssetBundle != null) b.m_AssetBundle.Unload(false);
            m_LoadedAssetBundles.Clear();
            m_DownloadingWWWs.Clear();
            m_DownloadingErrors.Clear();
            ms_instance = null;
            ms_baseURL = null;
        };
    }

    // The base URL set by SetSourceAssetBundleURL, else the game's bundle URL (BundleManager.ms_strURL) as it is now.
    public static string BaseDownloadingURL
    {
        get { return WithSlash(ms_baseURL ?? BundleManager.ms_strURL); }
        set { ms_baseURL = value; }
    }

    public static void SetSourceAssetBundleURL(string absolutePath)
    {
        ms_baseURL = absolutePath;
    }

    static string WithSlash(string url)
    {
        return string.IsNullOrEmpty(url) || url.EndsWith("/") ? url : url + "/";
    }

    internal static void EnsureInstance()
    {
        if (ms_instance)
            return;
        GameObject go = new GameObject("AssetBundleManager");
        ms_instance = go.AddComponent<AssetBundleManager>();
        DontDestroyOnLoad(go);
    }

    public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
    {
        if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
            return null;
        LoadedAssetBundle bundle;
        m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
        return bundle;
    }

    public static void LoadAssetBundle(string assetBundleName)
    {
        EnsureInstance();
        // Unlike the sample's LoadAssetBundle, this loads no manifest or dependency bundles and
        // keeps no reference count.
        if (m_LoadedAssetBundles.ContainsKey(assetBundleName) || m_DownloadingWWWs.ContainsKey(assetBundleName))
            return;
        m_DownloadingErrors.Remove(assetBundleName);
        m_DownloadingWWWs.Add(assetBundleName, new WWW(BaseDownloadingURL + assetBundleName));
    }

    public static T LoadAsset<T>(string assetBundleName, string assetName) where T : UnityEngine.Object
    {
        string error;
        LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName, out error);
        if (bundle == null || bundle.m_AssetBundle == null)
            return null;
        return bundle.m_AssetBundle.LoadAsset<T>(assetName);
    }

    public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
    {
        LoadAssetBundle(assetBundleName);
        return new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type);
    }

    public static bool LoadLevel(string assetBundleName, string levelName, bool isAdditive)
    {
        string error;
        if (GetLoadedAssetBundle(assetBundleName, out error) == null)
            return false;
        // isAdditive is ignored here: the level always loads in single mode and replaces the open
        // scenes.
        UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);
        return true;
    }

    void Update()
    {
        foreach (KeyValuePair<string, WWW> kv in m_DownloadingWWWs.ToList())
        {
            WWW download = kv.Value;
            if (!download.isDone)
                continue;
            m_DownloadingWWWs.Remove(kv.Key);
            if (!string.IsNullOrEmpty(download.error))
            {
                m_DownloadingErrors[kv.Key] = string.Format("Failed downloading bundle {0} from {1}: {2}", kv.Key, download.url, download.error);
                continue;
            }
            AssetBundle bundle = download.assetBundle;
            if (bundle == null)
                m_DownloadingErrors[kv.Key] = string.Format("{0} is not a valid asset bundle.", kv.Key);
            else
                m_LoadedAssetBundles[kv.Key] = new LoadedAssetBundle(bundle);
        }
    }
}
