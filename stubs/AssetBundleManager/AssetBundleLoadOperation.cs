// Replacement of the AssetBundle Manager sample: operations a coroutine yields on until their bundle is loaded or failed.
using System;
using System.Collections;
using UnityEngine;

public abstract class AssetBundleLoadOperation : IEnumerator
{
    public object Current { get { return null; } }

    public bool MoveNext() { return !IsDone(); }

    public void Reset() { }

    public abstract bool IsDone();
}

public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
    public abstract T GetAsset<T>() where T : UnityEngine.Object;
}

public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
{
    readonly string m_bundleName;
    readonly string m_assetName;
    readonly Type m_type;
    UnityEngine.Object m_asset;
    string m_error;

    public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, Type type)
    {
        m_bundleName = bundleName;
        m_assetName = assetName;
        m_type = type;
    }

    public string Error { get { return m_error; } }

    public override bool IsDone()
    {
        if (m_asset != null || m_error != null)
            return true;
        LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_bundleName, out m_error);
        if (bundle == null)
            return m_error != null;
        // The asset is loaded at once when its bundle is ready, whereas the sample starts
        // LoadAssetAsync and waits on that request.
        m_asset = bundle.m_AssetBundle.LoadAsset(m_assetName, m_type);
        if (m_asset == null)
            m_error = string.Format("There is no asset {0} in {1}", m_assetName, m_bundleName);
        return true;
    }

    public override T GetAsset<T>()
    {
        return m_asset as T;
    }
}
