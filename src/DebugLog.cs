/*
 * Static wrappers that pass each message straight to Unity's Debug log at the matching level.
 */
using UnityEngine;

public static class DebugLog
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}
}
