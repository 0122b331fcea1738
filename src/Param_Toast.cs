/*
 * Builds the Toast request. The caption goes under param1 and the integer iLong under param2,
 * beside the action name in the JSON.
 */
using UnityEngine;

using Boomlagoon.JSON;

public class Param_Toast : PluginParamBase
{
    private string _strCaption;
    private int _iLong;
	
	/// <summary>
	/// When omitted, iLong defaults to 0. It is sent as a JSON number.
	/// </summary>
	public Param_Toast(string strCaption, int iLong = 0) : base(PluginAction.Toast)
	{
		_strCaption = strCaption;
        _iLong = iLong;
	}
	
	public override string getParamString ()
	{
		JSONObject jObj = new JSONObject();
		jObj.Add(PluginStringKey.action, action.ToString());
		jObj.Add(PluginStringKey.param1, _strCaption);
		jObj.Add(PluginStringKey.param2, _iLong);
		return jObj.ToString();
	}
}
