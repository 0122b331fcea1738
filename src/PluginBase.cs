using UnityEngine;

/// <summary>
/// Each platform implements request; the editor version does nothing.
/// </summary>
public abstract class PluginBase : ScriptableObject
{
	public abstract void request(PluginParamBase param);
}

// Sent to the native connector by name, so the names must match the native side.
public enum PluginAction
{
	NativeInit,
	Login,
	VoiceInputStart,
	VoiceInputStop,
	SharePicture,
	ShareMovie,
	ScreenShot,
	RecordingStart,
	RecordingStop,
	Toast,
	FreeSpaceCheck,
	PermissionRequest,
	PermissionSettingOpen,
}
