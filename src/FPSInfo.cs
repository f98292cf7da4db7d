/*
 * Writes a smoothed frame rate and a rough performance rating to its label about five times a
 * second.
 */
using UnityEngine;

public class FPSInfo : MonoBehaviour {

	// Self
	private UILabel SelfLabel;
	
	// Internal
	private float LastFPSUpdate = 0.2f;
	private int LastFramerate;
	
	// Called on first run
	void Awake () {
	// Register self reference
	SelfLabel = GetComponent<UILabel>();
	}

	// Called every frame
	void Update () {
        LastFPSUpdate += Time.deltaTime;
        if (LastFPSUpdate < 0.2f) { // Don't update unless it has been a while (5 per second)
            return;
        }
        LastFPSUpdate = 0;

        // Calculate the rough FPS and use interpotation to smooth out frame flickers
        int CurFramerate = 0;
        if (LastFramerate == 0) {
            // Only the latest frame's deltaTime is used, not an average over the 0.2-second
            // window.
            CurFramerate = Mathf.RoundToInt(1.0f / Time.deltaTime);
        } else {
            // For example, with a last value of 60 and a frame of 0.02 s (50 FPS), t is 0.3, so
            // the result is 60 + (50 − 60) × 0.3 = 57.
            CurFramerate = Mathf.RoundToInt(Mathf.Lerp(LastFramerate, (1.0f / Time.deltaTime), 15 * Time.deltaTime));
        }

        // See what the phone's overall smoothness is
        string PerformanceLevel = (CurFramerate >= 30 ? "good" : "poor");
        // Ratings: 30 FPS and above is good, 15 to 29 is okay, and below 15 is poor.
        if (CurFramerate < 30 && CurFramerate >= 15) {
            PerformanceLevel = "okay"; // Mostly smooth, but a little jittery
        }

        // Apply label values
        SelfLabel.text = "Performance: " + PerformanceLevel + " (" + Mathf.Clamp(CurFramerate, 0, 999) + " FPS)";
        LastFramerate = CurFramerate; // Set the last update framerate
    } // void Update () {
}
