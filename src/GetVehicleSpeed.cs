/*
 * Each frame while driving, writes the vehicle speed, rounded, as KM/H text.
 */
using UnityEngine;

public class GetVehicleSpeed : MonoBehaviour
{
	public UILabel SelfLabel;
	
	void Update ()
	{
		if (!VehicleSetupManager.Instance.IsDrivingVehicle)
			return;
		
		SelfLabel.text	= Mathf.RoundToInt(VehicleSetupManager.Instance.GetVehicleSpeed())	+ " KM/H";
	}
}
