/*
 * Shows the app version and build date on its label in debug builds, and destroys its own object
 * at start otherwise.
 */
using UnityEngine;

public class DebugHandler : MonoBehaviour {
	// Use this for initialization
	void Start () {
		if (!PropertyManager.Instance.IsDebug) {
			Destroy (gameObject);
			return;
		}
	
		GetComponent<UILabel>().text = "Debug mode [v " + PropertyManager.Instance.AppVersion+ "]" +
			"\n" + PropertyManager.Instance.AppDate;
	}
}
