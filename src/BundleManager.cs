/*
 * Loads scenes and assets from asset bundles through AssetBundleManager, either directly or in
 * coroutines, and fetches a bundle info document over HTTP. A single shared instance is reached
 * through instance, which finds an existing component or creates a GameObject for it; Awake and
 * OnDestroy keep the static reference current. Direct asset loads check the inherited init flag
 * and cache results in ResourceManager under the key bundle/asset, while LoadAssetType_NoADD and
 * the coroutine path bypass that cache. LoadInfo stores its callback in a field, which
 * LoadInfoDone calls on success and reuses when a failure popup asks again.
 */
using BestHTTP;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BundleManager : BaseLoader
{
	public static bool ms_bUseBundle = true;
	public static string ms_strInfoPath = "https://bundles.example/game/info/info_bundle3.xml";
	public static string ms_strURL = "https://bundles.example/game/bundle";

	/// <summary>
	/// Held across the request so that LoadInfoDone can call it and reuse it on a retry. A second
	/// LoadInfo call before the first completes replaces it.
	/// </summary>
	private RecvCallbackFun m_funcCallback;

	#region STATIC
	private static BundleManager ms_kInst;
	public static BundleManager instance
	{
		get
		{
			if(ms_kInst == null)
			{
				ms_kInst = GameObject.FindObjectOfType<BundleManager>();
				if(ms_kInst == null)
				{
					ms_kInst = new GameObject(typeof(BundleManager).ToString()).AddComponent<BundleManager>();
				}
			}
			return ms_kInst;
		}
	}
	#endregion

	void Awake()
	{
		ms_kInst = this;
	}
	void OnDestory()
	{
		ms_kInst = null;
	}
	void OnDestroy()
	{
		ms_kInst = null;
	}

	public void LoadSceneAsync(string assetBundleName, string levelName)
	{
		StartCoroutine(LoadLevel(assetBundleName, levelName, false));
	}

	public bool LoadScene(string assetBundleName, string levelName)
	{
		return AssetBundleManager.LoadLevel(assetBundleName, levelName, false);
	}

	public void LoadAssetAsync(string assetBundleName, string assetName, BundleLoadCallback func)
	{
		StartCoroutine(CoLoadAsset(assetBundleName, assetName, func));
	}

	public GameObject LoadAsset(string assetBundleName, string assetName)
	{
		return LoadAssetType<GameObject>(assetBundleName, assetName);
	}

	/// <summary>
	/// Returns null until the init flag is set. For example, bundle ui and asset button are cached
	/// under ui/button, so a second call returns the cached object without touching the bundle.
	/// </summary>
	public T LoadAssetType<T>(string assetBundleName, string assetName) where T : UnityEngine.Object
	{
		if(m_bInitComplete == false)
			return null;
		string strKey = string.Format("{0}/{1}", assetBundleName, assetName);
		T resourceObj = ResourceManager.GetResource<T>(strKey);
		if(resourceObj != null)
			return resourceObj;

		resourceObj = AssetBundleManager.LoadAsset<T>(assetBundleName, assetName);
		ResourceManager.AddResource(strKey, resourceObj);
		return resourceObj;
	}

	public void LoadAssetType_NoADD<T>(string assetBundleName, string assetName, out T outObj) where T : UnityEngine.Object
	{
		if(m_bInitComplete == true)
		{
			outObj = AssetBundleManager.LoadAsset<T>(assetBundleName, assetName);
		}
		else
			outObj = null;
	}

	#region COROUTINE
	/// <summary>
	/// The callback runs only when a request is created and it yields a GameObject; otherwise the
	/// coroutine ends without calling it.
	/// </summary>
	IEnumerator CoLoadAsset(string assetBundleName, string assetName, BundleLoadCallback func)
	{
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));

		if (request == null)
			yield break;

		yield return StartCoroutine(request);

		GameObject prefab = request.GetAsset<GameObject>();
		if(prefab != null)
		{
			func(ref prefab);
		}
	}
	#endregion

	#region WEB
	public void LoadInfo(RecvCallbackFun callback)
	{
		m_funcCallback = callback;
		HTTPRequest request = new HTTPRequest(new Uri(ms_strInfoPath), LoadInfoDone);
		request.Send();
	}

	void LoadInfoDone(HTTPRequest req, HTTPResponse resp)
	{
		// resp is read only in the Finished case. The retry test after the switch checks the state
		// first, so its short-circuit avoids reading resp in every other state.
		switch(req.State)
		{
			// The request finished without any problem.
		case HTTPRequestStates.Finished:
			// The callback fires only on a successful response; a failure asks through the
			// internet popup below.
			if(resp.IsSuccess)
			{// Everything went fine!
				if(m_funcCallback != null)
					m_funcCallback(resp.DataAsText);
			}
			else
			{// Something went wrong!				
				string strMessage = string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
					resp.StatusCode,
					resp.Message,
					resp.DataAsText);
				DebugLog.LogWarning(strMessage);
			}
			break;

			// The request finished with an unexpected error. The request's Exception property may contain more info about the error.
		case HTTPRequestStates.Error:
			DebugLog.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
			break;

			// The request aborted, initiated by the user.
		case HTTPRequestStates.Aborted:
			DebugLog.LogWarning("Request Aborted!");
			break;

			// Connecting to the server is timed out.
		case HTTPRequestStates.ConnectionTimedOut:
			DebugLog.LogError("Connection Timed Out!");
			break;

			// The request didn't finished in the given time.
		case HTTPRequestStates.TimedOut:
			DebugLog.Log("Processing the request Timed Out!");
			break;
		}

		// On any failure the internet popup asks, and its OK requests the info again.
		if (req.State != HTTPRequestStates.Finished || !resp.IsSuccess)
			WindowManager.OpenDialogPopup_Internet(() => LoadInfo(m_funcCallback));
	}
	#endregion
}
