/*
 * Builds the Login request for the native connector. getParamString writes the action name and the
 * user key given to the constructor into a JSON object.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class Param_Login : PluginParamBase
{
	string  _strKey;
	string  _strNonce;
	
	public Param_Login(string strKey, string strNonce) : base(PluginAction.Login)
	{
		_strKey			=	strKey;
		_strNonce		=	strNonce;
	}
	
	public override string getParamString ()
	{
		JSONObject jObj = new JSONObject();
		jObj.Add(PluginStringKey.action, action.ToString());
		jObj.Add(PluginStringKey.userKey, _strKey);
		return jObj.ToString();
	}
}
