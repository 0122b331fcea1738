/*
 * Builds the PermissionRequest request. getParamString sends the action name plus the single
 * constructor argument under the generic param1 key, so the native side must read param1 for this
 * action.
 */
using Boomlagoon.JSON;

public class Param_ReqPermission : PluginParamBase
{
    private string _strParam1;
    private string _strParam2;
    private string _strParam3;

	public Param_ReqPermission(string strParam1) : base(PluginAction.PermissionRequest)
	{
        _strParam1 = strParam1;
	}
	
	public override string getParamString ()
	{
		JSONObject jObj = new JSONObject();
		jObj.Add(PluginStringKey.action, action.ToString());
        jObj.Add(PluginStringKey.param1, _strParam1);

		return jObj.ToString();
	}
}
