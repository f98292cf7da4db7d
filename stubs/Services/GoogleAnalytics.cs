// Stand-in for the Google Analytics plug-in: each event and screen is printed as one "[analytics]" line.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics Instance;

	void Awake()
	{
		Instance = this;
	}

	public void LogEvent(string Category, string Action)
	{
		EngineHost.Log.WriteLine("[analytics] event: " + Category + " / " + Action);
	}

	public void LogEvent(string Category, string Action, string Label, long Value)
	{
		EngineHost.Log.WriteLine("[analytics] event: " + Category + " / " + Action + " / " + Label + " / " + Value);
	}

	public void LogScreen(string Name)
	{
		EngineHost.Log.WriteLine("[analytics] screen: " + Name);
	}
}
