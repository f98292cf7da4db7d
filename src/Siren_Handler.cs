/*
 * Flashes each siren lens flare on its own repeating timer while the siren is on. Awake gives
 * every light a counter in SirenCounters. The three timing lists are read at the same index as the
 * light, so each needs at least as many entries as SirenLights.
 */
using UnityEngine;
using System.Collections.Generic;

public class Siren_Handler : MonoBehaviour 
{
	private bool SirenActive;
	public List<LensFlare> SirenLights = new List<LensFlare>();
	public List<float> SirenTimingsStart = new List<float>();
	public List<float> SirenTimingsEnd = new List<float>(); 
	public List<float> SirenTimingsWait = new List<float>(); 

	private List<float> SirenCounters = new List<float>();

	void Awake ()
	{
		for(int i = 0; i < SirenLights.Count; i++)
			SirenCounters.Add(0);
	}

	public void SetSirenState(bool Active)
	{
		SirenActive = Active;
		// Switching off hides every flare at once; counters keep their values, so the pattern
		// resumes mid-cycle when switched back on.
		if(!SirenActive)
		{
			for(int i = 0; i < SirenLights.Count; i++) 
				SirenLights[i].enabled = false;
		}
	}

	void Update ()
	{
		if(!SirenActive)
			return;

		for(int i = 0; i < SirenLights.Count; i++) 
		{
			// The counter wraps to 0 once it passes Start+End+Wait. With 0.2, 0.3 and 0.5, the
			// flare is lit from 0.2 s to 0.5 s, then dark until 1.0 s.
			SirenCounters[i] = (SirenCounters[i] >= SirenTimingsStart[i] + SirenTimingsEnd[i] + SirenTimingsWait[i]) ? 0 : SirenCounters[i] + Time.deltaTime;
			if(SirenCounters[i] >= SirenTimingsStart[i] && SirenCounters[i] <= SirenTimingsStart[i] + SirenTimingsEnd[i])
			{
				if(!SirenLights[i].enabled) 
					SirenLights[i].enabled = true;
			}
			else
			{
				if(SirenLights[i].enabled) 
					SirenLights[i].enabled = false;
			}
		}
	}
}
