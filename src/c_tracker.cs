/*
 * Keeps a reference to the vehicle's main object and forwards respawn and key-release requests to
 * it by message. storeMobileHUDHandler has to run before respawnVehicle or forceUnsetKeys. The
 * message option lets the target lack a handler.
 */
using UnityEngine;

public class c_tracker : MonoBehaviour {
	//SINGLETON
	public static c_tracker Instance;
	GameObject CarMainHandler;
	void Awake(){	if(!Instance){	Instance = this;			}	}	
	public void storeMobileHUDHandler(GameObject CarMainObject) {
		CarMainHandler = CarMainObject;
	}
	public void respawnVehicle() {
		CarMainHandler.SendMessage("ForceResetVehicle", SendMessageOptions.DontRequireReceiver);
	}
	public void forceUnsetKeys() {
		CarMainHandler.SendMessage("unsetAllKeys", SendMessageOptions.DontRequireReceiver);
	}
}
