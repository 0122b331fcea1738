/*
 * Base request type holding the action. The default getParamString emits JSON whose action key
 * holds the enum member name, for example ScreenShot. Subclasses add their own keys.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class PluginParamBase
{
	protected PluginAction action;
	
	public PluginParamBase(PluginAction _action)
	{
		action = _action;
	}
	
	public PluginAction getAction()
	{
		return action;
	}

	public virtual string getParamString()
	{
		JSONObject jObj = new JSONObject();
		jObj.Add(PluginStringKey.action, action.ToString());
		return jObj.ToString();
	}
}
