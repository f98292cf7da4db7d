/*
 * Each frame while driving, holds the minimap camera 1000 units above the drive camera, optionally
 * turns it to that camera's yaw, and scales its view by the minimap zoom.
 */
using UnityEngine;

public class MinimapCamera : MonoBehaviour
{
	public static MinimapCamera Instance;
	
	public Camera SelfCamera;
	
	public bool DoRotate	{get{return _DoRotate;}set{_DoRotate = value;}}
	bool _DoRotate	= true;
	
	void	Awake()
	{
		Instance	= this;
	}
	
	void Update ()
	{
		if (MinimapManager.Instance == null)
			return;
			
		if (!VehicleSetupManager.Instance.IsDrivingVehicle)
			return;
		
		Vector3 CamPos = VehicleSetupManager.Instance.CurrentCarHandler.DriveCamera.transform.position;
		this.transform.position = new Vector3(CamPos.x, 1000, CamPos.z);
		
		if (DoRotate)
		this.transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x,
		                                                       VehicleSetupManager.Instance.CurrentCarHandler.DriveCamera.transform.rotation.eulerAngles.y,
		                                                       transform.rotation.eulerAngles.z));
		
		// At ZoomLevel 1.5 the size is 150, so a larger zoom shows more map.
		SelfCamera.orthographicSize	= 100 * MinimapManager.Instance.ZoomLevel;
	}
}
