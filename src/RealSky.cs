/*
 * Each frame, turns this object to match the rotation of the drive camera's first child, or its
 * inverse when Reversed is set; it does nothing until SetDriveCam has found that transform.
 */
using UnityEngine;

public class RealSky : MonoBehaviour {
	
	public bool Reversed = false;
	
	private Transform DriveCamTransform;
	private Quaternion CurRotation;

	public void SetDriveCam()
	{
		DriveCamTransform = VehicleSetupManager.Instance.CurrentCarHandler.DriveCamera.transform.GetChild(0).transform;
		CurRotation = DriveCamTransform.rotation;
	}

	void Update () 
	{
		if(!VehicleSetupManager.Instance.IsDrivingVehicle || !DriveCamTransform)
			return;
        
        if(Reversed)
        {
            transform.rotation = Quaternion.Inverse(DriveCamTransform.rotation);
        }
        else
        {
		    transform.rotation = DriveCamTransform.rotation;
        }
	}
}
