/*
 * Forwards each request to the singleton held in the Java class's static instance field by calling
 * its execute method with the request's JSON string.
 */
using UnityEngine;

public class PluginAndroid : PluginBase
{
	AndroidJavaObject		m_connector;

	public PluginAndroid()
	{
		AndroidJavaClass	jc	= new AndroidJavaClass("com.nordatec.androidconnector.AppConnector");
		m_connector				= jc.GetStatic<AndroidJavaObject>("instance");

		Singleton<RecvGlobalData>.Instance.InitSocial(eSocialDefine.Social_Google);
    }
	
	public override void request(PluginParamBase param)
	{
		// If the static instance field was null, requests are silently dropped.
		if(m_connector != null)
		{
			m_connector.Call("execute", param.getParamString());
		}
	}
}
