/*
 * Central list of JSON key names. Request classes write action, userKey, uri, source, param1,
 * param2 and needSpace, and the native side must use identical strings.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class PluginStringKey
{
	/// <summary>
	/// These are static readonly fields rather than const, so other assemblies read the values at
	/// runtime instead of compiling copies in.
	/// </summary>
	public static readonly string action = "action";
	public static readonly string userKey = "userKey";
	public static readonly string uri = "uri";

	public static readonly string result = "result";
	public static readonly string resultJson = "resultJson";
	public static readonly string error = "error";

	/// <summary>
	/// The generic param keys mean different things per action: Toast puts its caption under param1
	/// and iLong under param2, while PermissionRequest uses param1 alone.
	/// </summary>
	public static readonly string param1 = "param1";
	public static readonly string param2 = "param2";
	public static readonly string param3 = "param3";
	public static readonly string source = "source";

	public static readonly string year = "year";
	public static readonly string month = "month";
	public static readonly string day = "day";
	public static readonly string hour = "hour";
	public static readonly string min = "min";
	public static readonly string second = "second";

	public static readonly string token = "token";
	public static readonly string kakaoid = "kakaoid";
	public static readonly string needSpace = "needSpace";
}
