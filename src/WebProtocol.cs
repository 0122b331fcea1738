/// <summary>
/// Holds one web request's protocol, body, reply callbacks and send flags.
/// </summary>
public class WebProtocol
{
	public string strProtocol;
	public string strBody;
	public RecvCallbackFun func;
	public RecvFailCallbackFun funcFail;
	public bool forceNoEncoding;
	public bool needLoadingIcon;
}
