/*
 * Caches loaded Resources assets in a static dictionary keyed by path, so repeated loads of the
 * same path return the stored object until Clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceManager
{
	private static Dictionary<string, Object> resourceMap = new Dictionary<string, Object>();

	public static T Load<T>(string path) where T : Object
	{
		Object resource = null;

		// 리소스 사전에 등록된 데이터가 아니라면 메모리에 올린다
		// An entry of another type under the same path is loaded again as T and replaced.
		if (resourceMap.TryGetValue(path, out resource) == false || !(resource is T))
		{
			resource = Resources.Load(path, typeof(T));
			// A failed load is not stored, so the next call tries Resources again.
			if( resource != null ) {
				resourceMap[path] = resource;
			}
		}

		return resource as T;
	}

	public static T Load<T>(string filePath, string fileName) where T : Object
	{
		// Joins directory and name with a slash, so "Sound/Music" and "x" give the key
		// "Sound/Music/x".
		string path = string.Format( "{0}/{1}", filePath, fileName );
		Object resource = null;

		// 리소스 사전에 등록된 데이터가 아니라면 메모리에 올린다
		if (resourceMap.TryGetValue(path, out resource) == false || (resource != null && !(resource is T)))
		{
			resource = Resources.Load<T>(path);
			// Stored even when null; a null entry then fails the non-null part of the check above,
			// so later calls return null without reloading.
			resourceMap[path] = resource;
		}
		return resource as T;
	}
	public static void Load_NoAdd<T>(string path, out T outObj) where T : Object {
		Object resource = Resources.Load(path, typeof(T));
		if(resource != null)
		{
			DebugLog.Log("Resource Load.. type : " + typeof(T).ToString() + ", path : " + path );
		}
		else
		{
			DebugLog.LogWarning("Resource Load Fail.. type : " + typeof(T).ToString() + ", path : " + path );
		}
		outObj = resource as T;
	}

	public static void AddResource(string key, Object res)
	{
		// A duplicate key keeps the first entry.
		if (resourceMap.ContainsKey(key) == false)
		{
			resourceMap.Add(key, res);
		}
	}
	
	public static T GetResource<T>(string key) where T : Object
	{
		Object res = null;
		if (resourceMap.TryGetValue(key, out res))
		{
			return res as T;
		}
		return null;
	}

	public static void Clear()
	{
		// Dropping the cache references first lets UnloadUnusedAssets free assets that only this
		// map held.
		resourceMap.Clear();
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		Resources.UnloadUnusedAssets();
	}
}
