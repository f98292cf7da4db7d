/*
 * Trigger on each pooled zone that reports the player's vehicle entering or leaving to
 * MissionManager. Its ZoneID is the pool index.
 */
using UnityEngine;

public class MissionZoneHandler : MonoBehaviour 
{
	[System.NonSerialized]
	private int _ZoneID = 0;

	public int ZoneID
	{
		get {return _ZoneID;} 
		set {_ZoneID = value;}
	}
	
	void OnTriggerEnter(Collider Obj)
	{
		// Colliders on other layers are ignored. Only a layer whose bit is set in the player layer
		// mask counts.
		if((((1 << Obj.gameObject.layer) & VehicleSetupManager.Instance.PlayerLayers)) > 0)
		{
			MissionManager.Instance.PlayerEnteredZone(ZoneID);
		}
	}
	
	void OnTriggerExit(Collider Obj)
	{
		if((((1 << Obj.gameObject.layer) & VehicleSetupManager.Instance.PlayerLayers)) > 0)
		{
			MissionManager.Instance.PlayerExitedZone();
		}
	}
}
