/*
 * Builds the RecordingStart request, which sends the action name, a URI and an integer source to
 * the native connector as JSON.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class Param_Record : PluginParamBase
{
	string _strURI;
	int _iSource;
	
	/// <summary>
	/// When omitted, iSource defaults to 1. It is added as an int, so the JSON carries it as a
	/// number, not a string.
	/// </summary>
	public Param_Record(string strURI, int iSource = 1) : base(PluginAction.RecordingStart)
	{
		_strURI		= strURI;
		_iSource	= iSource;
	}
	
	public override string getParamString ()
	{
		JSONObject jObj = new JSONObject();
		jObj.Add(PluginStringKey.action, action.ToString());
		jObj.Add(PluginStringKey.uri, _strURI);
		jObj.Add(PluginStringKey.source, _iSource);
		return jObj.ToString();
	}
}
