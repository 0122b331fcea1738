using UnityEngine;

/// <summary>
/// Each platform implements request; the editor version does nothing.
/// </summary>
public abstract class PluginBase : ScriptableObject
{
	public abstract void request(PluginParamBase param);
}
