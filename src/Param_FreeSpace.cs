/*
 * Builds the FreeSpaceCheck request. getParamString writes the action name and the needed space
 * into a JSON object.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class Param_FreeSpace : PluginParamBase
{
	int _iNeedSpace;
	
	public Param_FreeSpace(int iNeedSpace) : base(PluginAction.FreeSpaceCheck)
	{
		_iNeedSpace = iNeedSpace;
	}
	
	public override string getParamString ()
	{
		JSONObject jObj = new JSONObject();
		jObj.Add(PluginStringKey.action, action.ToString());
		// The "" + int concatenation turns the value into text, so needSpace is sent as a JSON
		// string and not a number; for example, 500 becomes "500".
		jObj.Add(PluginStringKey.needSpace, ""+_iNeedSpace);
		return jObj.ToString();
	}
}
