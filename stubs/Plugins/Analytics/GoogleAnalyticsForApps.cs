// Stand-in for the Google Analytics tracker for Unity apps (an analytics service, not rebuilt): it prints
// each hit instead of sending it.
using UnityEngine;

public class GoogleAnalyticsForApps
{
	public GoogleAnalyticsForApps(string trackingId, string appName, string appId, string appVersion, MonoBehaviour owner) { }

	public void TrackAppview(string screen)
	{
		Debug.Log("analytics appview " + screen);
	}

	public void TrackEvent(string category, string label, string action, int value)
	{
		Debug.Log("analytics event category=" + category + " action=" + action + " label=" + label + " value=" + value);
	}

	public void TrackSession(bool start, string name)
	{
		Debug.Log("analytics session " + (start ? "start" : "end"));
	}
}
