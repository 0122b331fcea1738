// Replacement of the AssetBundle Manager sample: the loader base class the game's BundleManager derives from.
using System.Collections;
using UnityEngine;

public class BaseLoader : MonoBehaviour
{
    public bool m_bInitComplete;

    // Safe to run again: it only makes sure the manager exists; the base URL is BundleManager.ms_strURL.
    public IEnumerator Initialize()
    {
        AssetBundleManager.EnsureInstance();
        m_bInitComplete = true;
        yield break;
    }

    protected IEnumerator LoadLevel(string assetBundleName, string levelName, bool isAdditive)
    {
        AssetBundleManager.LoadAssetBundle(assetBundleName);
        string error;
        while (AssetBundleManager.GetLoadedAssetBundle(assetBundleName, out error) == null && error == null)
            yield return null;
        if (error != null)
            Debug.LogError(error);
        else
            AssetBundleManager.LoadLevel(assetBundleName, levelName, isAdditive);
    }
}
