/*
 * Handles a click on a back-screen button chosen in the inspector. It logs an analytics event,
 * then either closes the back window (which restores time), quits the app, or opens the store page
 * built from the bundle ID.
 */
using UnityEngine;

public class Backscreen_Handler : MonoBehaviour {
public enum buttons {no, yes, rate};
public buttons button;

	void OnClick () {
	    switch (button) {
			case buttons.no:
				GoogleAnalytics.Instance.LogEvent("Backscreen", "Return to game", string.Empty, 0);
				Backscreen_Manager.Instance.closeWindow();
			break;
			case buttons.yes:
				GoogleAnalytics.Instance.LogEvent("Backscreen", "Quit", string.Empty, 0);
				Application.Quit();
			break;
			case buttons.rate:
				GoogleAnalytics.Instance.LogEvent("Backscreen", "Rate", string.Empty, 0);
				Application.OpenURL("https://play.google.com/store/apps/details?id=" + PropertyManager.Instance.BundleID);
			break;
		} // End  switch (button) {
	} // End void OnClick () {
}
