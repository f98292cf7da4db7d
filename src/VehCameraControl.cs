/*
 * Drives a vehicle camera in two modes that NextPosition switches between. The chase view trails
 * the target at Distance behind and Height above the ground and turns toward the direction of
 * travel. The cockpit view sits at InternalCam and follows the vehicle's smoothed rotation.
 * Dragging unlocks the camera and adds offsets within limits for each mode; once it is locked
 * again, Update pulls the view back to its automatic heading. Update does nothing while paused,
 * and enabling the component reseeds the follow state.
 */
using UnityEngine;

public class VehCameraControl : MonoBehaviour
{
	public Transform Target;
	public Transform InternalCam;
        
    public float Distance = 10.0f;
    public float Height = 5.0f;
    public float TargetHeightRatio = 0.5f;
    
    public float HeightDamping = 2.0f;
    public float RotationDamping = 2.0f;
	public float VelocityDamping = 3.0f;
    
    Vector3 LastPos = Vector3.zero;
	
    Vector3 CurrentVelocity = Vector3.zero;
	
	/// <summary>
	/// 0 is the chase view and 1 the cockpit view; every switch in this class handles only these
	/// two values.
	/// </summary>
	int CurCamModeID;
	
	float TargetRotationAngle;
	/// <summary>
	/// LastCalcHeightVal is the ground height under the camera each frame. LastHeightVal is the
	/// base height actually used: it copies the ground height while locked and keeps the dragged
	/// height otherwise.
	/// </summary>
	float LastHeightVal;
	float LastCalcHeightVal;
	float InternalXRotation;
	
	public bool _IsCameraLocked = true;
	bool IsCameraLocked
	{
		get {
			return _IsCameraLocked;
		}
		set {
			_IsCameraLocked = value;
		}
	}
	
	Quaternion VehRotation = Quaternion.identity;
	
	public void NextPosition()
	{
		CurCamModeID = (CurCamModeID >= 1) ? 0 : CurCamModeID + 1;
		
		if(CurCamModeID == 1) {
			// Cockpit
			TargetRotationAngle = Mathf.DeltaAngle(0f, InternalCam.localRotation.eulerAngles.y);
			// Seeding the smoothed rotation with the current one keeps the cockpit view from
			// swinging in from an old value.
			VehRotation = VehicleSetupManager.Instance.GetVehicleRotation();
			
			// Reverse Camera on right
			VehicleSetupManager.Instance.SetMirrorCamera(true);
		}
		else if(CurCamModeID == 0) {
			VehicleSetupManager.Instance.SetMirrorCamera(false);
		}
	}
	
	public void DragStart() 
	{
		IsCameraLocked = false;
	}
	
	public void DragMove(Vector2 Delta) 
	{
		// Example in the cockpit: a delta of (40, -10) halves to (20, -5), which adds 5 to pitch
		// and 20 to yaw before clamping to -10..25 and -80..80.
		Delta /= 2;
		
		switch(CurCamModeID) {
			
		case 0: // Far C.cam
			// The chase height may move from 1 below to 5 above the ground, and yaw has no bound.
			LastHeightVal = Mathf.Clamp(LastHeightVal + -Delta.y, LastCalcHeightVal - 1, LastCalcHeightVal + 5);
			TargetRotationAngle += Delta.x;
			break;
			
		case 1: // Cockpit
			InternalXRotation = Mathf.Clamp(InternalXRotation + -Delta.y, -10, 25); 
			TargetRotationAngle = Mathf.Clamp(TargetRotationAngle + Delta.x, -80, 80);
			break;
		}
	}
	
	public void DragEnd() 
	{
		IsCameraLocked = true;
	}
	
	void OnEnable()
	{
		ResetCamera();
	}
	
	void Update()
	{
		if(PropertyManager.Instance.IsPaused == true) return;
		
		switch(CurCamModeID) {
			
		case 0: // Far C.cam
			LastCalcHeightVal = GetGroundHeight();
			
			if(IsCameraLocked == true) LastHeightVal = LastCalcHeightVal;
			
			// Calculate the current velocity for the target follow
			var AbsCurrentVelocity = (Target.position - LastPos) / Time.deltaTime;
			// A stopped or slowly rolling car stays under the speed threshold of 1 below, so it
			// keeps its last heading instead of turning toward jitter. Atan2(x, z) measures yaw
			// from +Z, so a velocity of (1, 0, 1) gives 45 degrees.
			AbsCurrentVelocity.y = 0; // Ignore the height component
			
			// Rotate around Y - Calculate the target rotation angle
			if(IsCameraLocked == true && AbsCurrentVelocity.magnitude > 1)
			{
				// Smooth the speed based on the current target direction
				CurrentVelocity = Vector3.Lerp(CurrentVelocity, AbsCurrentVelocity, VelocityDamping * Time.deltaTime);
				
				// Get the damped angle around the Y axis
				TargetRotationAngle = Mathf.Atan2(CurrentVelocity.x, CurrentVelocity.z) * Mathf.Rad2Deg;
			}
			
			// Store this position for next time
			LastPos = Target.position;
			
			// Damp the rotation around the y axis
			float wantedRotationAngle = Mathf.LerpAngle(transform.eulerAngles.y, TargetRotationAngle, RotationDamping * Time.deltaTime);
			
			// Damp the height
			float wantedHeight = Mathf.Lerp(transform.position.y, LastHeightVal + Height, HeightDamping * Time.deltaTime);
						
			// Convert the angle into a rotation
			var currentRotation = Quaternion.Euler(0, wantedRotationAngle, 0);
			
			// Set the position of the camera on the x-z plane to: distance meters behind the target
			Vector3 GotPos = (Target != null) ? Target.position : transform.position;
			// Stepping back Distance along the damped yaw places the camera behind the travel
			// direction. LerpAngle takes the short way across 0/360.
			GotPos -= (currentRotation * Vector3.forward) * Distance;
	
			// Set the height of the camera
			GotPos.y = wantedHeight;
			
			transform.position = GotPos;
	
			if(Target.rigidbody)
			{
				Vector3 centerOfMass = Vector3.Scale(Target.rigidbody.centerOfMass, new Vector3(1/Target.transform.localScale.x, 1/Target.transform.localScale.y, 1/Target.transform.localScale.z)); 
				transform.LookAt(Target.TransformPoint(centerOfMass) + Vector3.up * Height * TargetHeightRatio);
			}
			else
			{
				// Always look at the target
				transform.LookAt(Target.position + Vector3.up * Height * TargetHeightRatio);
			}
			break;
			
		case 1:
			
			var newVehRotation = VehicleSetupManager.Instance.GetVehicleRotation();
			
			transform.position = InternalCam.position;
			
			if(IsCameraLocked == true) {
				// While locked, the drag offsets decay toward straight ahead by about deltaTime of
				// the remaining gap each frame.
				TargetRotationAngle = Mathf.Lerp(TargetRotationAngle, 0, Time.deltaTime);
				InternalXRotation = Mathf.Lerp(InternalXRotation, 0, Time.deltaTime);
			}
			
			VehRotation = Quaternion.Lerp(VehRotation, newVehRotation, 7 * Time.deltaTime);
			
			Vector3 FinalRot = new Vector3();
			FinalRot.x = InternalXRotation + VehRotation.eulerAngles.x;
			FinalRot.y = TargetRotationAngle + VehRotation.eulerAngles.y;
			FinalRot.z = InternalCam.rotation.eulerAngles.z + VehRotation.eulerAngles.z;
			
			transform.rotation = Quaternion.Euler(FinalRot);
			
			break;
		}
	}
	
	float GetGroundHeight()
	{
		RaycastHit testHit;
		
		// The first ray goes 100 units down from the camera. If it misses, a second ray is cast
		// from height 50, and if that also misses the target's own height is used.
		if(Physics.Raycast(transform.position, Vector3.down, out testHit, 100)) {
			return testHit.point.y;
		}
		
		if(Physics.Raycast(new Vector3(transform.position.x, 50, transform.position.z), Vector3.down, out testHit, 100)) {
			return testHit.point.y;
		}
		
		return Target.position.y;
	}
	
	public void ResetCamera()
	{
		IsCameraLocked = true;
		// Seeding LastPos avoids a huge first-frame velocity. A forward velocity of magnitude 2 is
		// above the threshold of 1, so the chase heading starts along the vehicle.
		LastPos = Target.position;
		TargetRotationAngle = Target.eulerAngles.y;
		
		CurrentVelocity = Target.forward * 2;
	}
}
