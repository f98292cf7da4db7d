/*
 * Flashes a set of lens flares as sirens by giving each one a countdown. When a countdown runs
 * out, that flare switches between off and the configured brightness. SirenTiming holds one
 * flare's countdown and whether it is still running, and SirenTimer matches Sirens by index. When
 * the last flare's countdown ends, every countdown restarts with delays chosen by vehicleID, which
 * produces the flashing pattern. ToggleSirens switches the flares and audio on or off together.
 */
using UnityEngine;
using System.Collections.Generic;

public class SirenTiming {
	private bool _enabled = false;
	private float _timer = 0f;
	public bool enabled {
		get {
			return _enabled;
		} set {
			_enabled = value;
		}
	}
	public float timer {
		get {
			return _timer;
		} set {
			_timer = value;
		}
	}
}

public class policeSirens : MonoBehaviour {
	
	public int vehicleID = 0;
	
	public List<LensFlare> Sirens = new List<LensFlare>(); //array counter element (Siren) [0, 1, ... n-1]
	public AudioSource sirenAudio;
	
	/// <summary>
	/// Update and ToggleSirens check this field, not the component's own enabled state.
	/// </summary>
	public bool enabled = true;
	public float brightness = 0.5f;
	
	/// <summary>
	/// Built in Awake with one entry per flare in Sirens, matched by index.
	/// </summary>
	private List<SirenTiming> SirenTimer = new List<SirenTiming>();
	
	//SINGLETON
    public static policeSirens Instance;
    // Access instance variable in other classes using policeSirens.Instance.variableIWantToAccess;    
	
    void Awake(){
        Instance = this;		
		SirenCounterReset(true);
    }	
	
	/// <summary>
	/// With init set, the timing entries are created first; later calls only restart them. For a
	/// vehicleID outside 1 to 6, the timers keep their value of zero or less, so every flare
	/// switches on each frame.
	/// </summary>
	void SirenCounterReset(bool init) {
		if(Sirens.Count > 0) {
			for(int i = 0 ; i < Sirens.Count ; i++) {		
				if(init) SirenTimer.Add(new SirenTiming());			
				SirenTimer[i].enabled = true;			
				switch (vehicleID)
				{
						case 1:
							SirenTimer[i].timer = 0.2f;						
							break;
						case 2:
							SirenTimer[i].timer = 0.15f;
							break;
						case 3:
							// Flares 0 and 1 start at zero and switch on the next frame, while the
							// rest wait 0.35 s; cases 5 and 6 add a longer wait from flare 5 on.
							SirenTimer[i].timer = i >= 2 ? 0.35f : 0f;
							break;
						case 4:
							SirenTimer[i].timer = i >= 2 ? 0.35f : 0f;
							break;
						case 5:
							SirenTimer[i].timer = i >= 2 ? (i >= 5 ? 0.25f : 0.15f) : 0f;
							break;
						case 6:
							SirenTimer[i].timer = i >= 2 ? (i >= 5 ? 0.5f : 0.25f) : 0f;
							break;
				}
			}
		}
	}
	
	/// PUBLIC FUNCTIONS
	public void ToggleSirens() {
		enabled = !enabled;
		setLightState(enabled);	
		sirenAudio.enabled = enabled;
	}
	
	private void setLightState(bool state) {
		foreach (LensFlare l in Sirens) {
			l.enabled = state;
		}
	}
	///
		
	void Update () {	
		if(!enabled) return;
		
		if(Sirens.Count <= 0) return;		

		for (int i = 0; i < Sirens.Count ; i++)
		{
			if(SirenTimer[i].enabled)
				SirenTimer[i].timer -= Time.deltaTime;
			
			if(SirenTimer[i].timer <= 0f && SirenTimer[i].enabled == true) {
				SirenTimer[i].enabled = false;
                              
				// Restarting after the last flare also resets flares still counting, so the last
				// flare's delay sets the cycle. E.g. with vehicle 1, all flares wait 0.2 s and
				// flash together every 0.2 s.
				if(i == Sirens.Count-1) 
					SirenCounterReset(false);

				// A flare that is lit goes dark, and a dark one takes the shared brightness.
				if(Sirens[i].brightness > 0f)	
					Sirens[i].brightness = 0f;
				else			
                	Sirens[i].brightness = brightness;				
			}
		}	
	}	
}
