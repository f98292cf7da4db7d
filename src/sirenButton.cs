using UnityEngine;

public class sirenButton : MonoBehaviour {

	void OnPress(bool state){
		if(state && policeSirens.Instance != null){	//only once we've pressed are we eligible to toggle the sirens
			policeSirens.Instance.ToggleSirens();		
		}
	}
}
