/*
 * A backend whose request method ignores every parameter object and returns at once.
 */
using UnityEngine;

public class PluginEditor : PluginBase
{
	public override void request(PluginParamBase param)
	{
	}
}
