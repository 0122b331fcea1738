/*
 * Pairs a URI with whatever action the caller chooses, so one class serves several URI-based
 * requests.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class Param_URI : PluginParamBase
{
	string _strURI;
	
	/// <summary>
	/// The caller supplies the action here, unlike the sibling Param classes, which fix it in their
	/// base call.
	/// </summary>
	public Param_URI(string strURI, PluginAction action) : base(action)
	{
		_strURI = strURI;
	}

	public override string getParamString ()
	{
		JSONObject jObj = new JSONObject();
		jObj.Add(PluginStringKey.action, action.ToString());
		jObj.Add(PluginStringKey.uri, _strURI);
		return jObj.ToString();
	}
}
