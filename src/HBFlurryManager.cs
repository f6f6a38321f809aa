/*
 * Turns analytics events into Debug.Log lines; the timed flag is ignored, and parameters are
 * appended as space-separated key=value pairs in the dictionary's order.
 */
using UnityEngine;
using System.Collections.Generic;

// Stand-in for the Flurry analytics service: one log line an event.
public class HBFlurryManager : Singleton<HBFlurryManager> {
	public void LogEvent(string _eventName, bool _isTimed)
	{
		Debug.Log("Flurry event " + _eventName);
	}

	public void LogEvent(string _eventName, Dictionary<string, string> _parameters, bool _isTimed)
	{
		string parameters = string.Empty;
		foreach(KeyValuePair<string, string> parameter in _parameters)
		{
			parameters += " " + parameter.Key + "=" + parameter.Value;
		}
		Debug.Log("Flurry event " + _eventName + parameters);
	}
}
