/*
 * Passes requests to native functions linked into the app binary ("__Internal"). The constructor
 * calls StatAppConnector once, and each later request hands its JSON string to PlayAppConnector.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class PluginIOS : PluginBase
{
	[DllImport("__Internal")]
	public static extern void PlayAppConnector(string strFunc);

	[DllImport("__Internal")]
	public static extern void StatAppConnector();
	
	public PluginIOS()
	{
		StatAppConnector();
	}
	
	public override void request(PluginParamBase param)
	{
		PlayAppConnector(param.getParamString());
	}
}
