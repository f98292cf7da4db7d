/*
 * Toggles the back-window flag on Escape, the Android back key. Opening slows time to 0.01 rather
 * than stopping it, and closing restores the normal scale of 1.
 */
using UnityEngine;

public class Backscreen_Manager : MonoBehaviour {
public static Backscreen_Manager Instance;
private bool _windowState = false;
public bool windowState {
		get {
			return _windowState;
		}
		set {
			_windowState = value;
		}
	}

	void Awake () {
		if (!Instance) {Instance = this;}
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (!windowState) {
				openWindow();
			} else {
				closeWindow();
			}
		}
	}
	 
	public void openWindow() {
		windowState = true;
		Time.timeScale = 0.01f;
	}

	public void closeWindow() {
		windowState = false;
		Time.timeScale = 1f;
	}

}
