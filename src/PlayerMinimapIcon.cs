/*
 * Sets either the minimap icon or the minimap camera to follow the vehicle's heading, depending on
 * DoRotate. The icon's angle is normalised into the range -180 to 180.
 */
using UnityEngine;

public class PlayerMinimapIcon : MonoBehaviour 
{
	public bool DoRotate = false;
	public float AdjusmentFactor = 45;

	void Start () 
	{
		// Only one of the two rotates: the camera turns when the icon does not.
		MinimapCamera.Instance.DoRotate = !DoRotate;
		if(DoRotate)
			return;

		Vector3 Angs = new Vector3(0,180,FixAngle(AdjusmentFactor));
		transform.localRotation = Quaternion.Euler(Angs);
	}

	void Update () 
	{
		if(!DoRotate)
			return;

		if(VehicleSetupManager.Instance.IsDrivingVehicle==false)
			return;

		Vector3 Angs = new Vector3(0,180,FixAngle(VehicleSetupManager.Instance.GetVehicleRotationEuler().y + AdjusmentFactor));
		transform.localRotation = Quaternion.Euler(Angs);
	}

	/// <summary>
	/// Wraps any angle into -180 up to, but not including, 180. Examples: 270 becomes -90, 180
	/// becomes -180, and -90 wraps to 270 and back to -90.
	/// </summary>
	float FixAngle(float Angle)
	{
		Angle -= 360 * Mathf.FloorToInt(Angle / 360);
		if(Angle >= 180)
			Angle = (180 - (Angle - 180)) * -1;

		return Angle;
	}
}
