/*
 * Eases the menu camera between preset transforms. SetNewDestination records the current pose as
 * the start, picks a target by id 0 to 10 and resets progress. Update then advances progress by an
 * amount proportional to the distance left, so motion starts fast and slows near the end, and it
 * lerps position and rotation. An id outside 0 to 10 keeps the old target but still restarts the
 * travel from the current pose.
 */
using UnityEngine;

public class CameraMenuMovement : MonoBehaviour {
public static CameraMenuMovement Instance;

public Transform VehicleSelectTargetPos;  // The transform to travel to when selecting a new vehicle
public Transform MenuTargetPos;   // The default transform
public Transform VehicleUpgradeTargetPos; // The transform when a user clicks on Upgrade Vehicle from the main menu
public Transform OptionsPos;  // Transform at Options
public Transform WheelPos; // Wheel upgrade zoom
public Transform WindowPos; // Window upgrade zoom
public Transform SirenPos; // Siren upgrade zoom
public Transform EnginePos; // Engine upgrade zoom
public Transform ExhaustPos; // Exhaust upgrade zoom
public Transform SteeringPos; // Steering upgrade zoom
public Transform DeveloperCheatPos; // Development mode zoom

// Internals
// Vector3 = Position, Quaternion = Rotation
private Vector3 FromPos;
private Quaternion FromRot;
private Vector3 TargetPos;
private Quaternion TargetRot;
/// <summary>
/// Progress runs from 0 to 1. It starts at 0, but Awake makes start and target equal, so the camera
/// stays put until a destination is set.
/// </summary>
private float TravelPercent;

/// <summary>
/// Keeps the step above zero near the end, so progress reaches exactly 1 in finite time instead of
/// creeping toward it.
/// </summary>
private float MinSpeed = 0.001f;

void Awake () {
Instance = this;
// Load default values
FromPos = MenuTargetPos.position;
FromRot = MenuTargetPos.rotation;
TargetPos = MenuTargetPos.position;
TargetRot = MenuTargetPos.rotation;
}

void Update () {
	// Move camera to target position if not there yet to simulate smooth travel from one
	// point in the rendering to the next
	if (TravelPercent < 1.0f) {
	// For example, with deltaTime 0.02, a progress of 0 gives a step of 1.001 × 0.02 = 0.02002,
	// while a progress of 0.9 gives 0.101 × 0.02 = 0.00202.
	float TargetIncrement = ((1.0f - TravelPercent) + MinSpeed) * Time.deltaTime;
	// Clamping to 1 ends the movement and leaves the camera exactly at the target.
	TravelPercent = (TravelPercent + TargetIncrement) >= 1.0f ? 1.0f : TravelPercent + TargetIncrement;
	// The start pose stays fixed during travel, so all the easing comes from how TravelPercent
	// grows.
	gameObject.transform.position = Vector3.Lerp(FromPos, TargetPos, TravelPercent);
	gameObject.transform.rotation = Quaternion.Lerp(FromRot, TargetRot, TravelPercent);
	}
}

public void ToggleSelfCamera(bool IsActive) {
// Deactivating the object also stops Update, so any travel in progress pauses until the camera is
// enabled again.
gameObject.SetActive (IsActive);
}

public void SetNewDestination(int DestinationID) {
// Starting from the current pose lets a new destination chosen mid-travel continue smoothly
// without a jump.
FromPos = gameObject.transform.position;
FromRot = gameObject.transform.rotation;
TravelPercent = 0;	

	switch (DestinationID) {
			case 0:
			TargetPos = MenuTargetPos.position;
			TargetRot = MenuTargetPos.rotation;
			break;
			
			case 1:
			TargetPos = VehicleSelectTargetPos.position;
			TargetRot = VehicleSelectTargetPos.rotation;
			break;
			
			case 2:
			TargetPos = VehicleUpgradeTargetPos.position;
			TargetRot = VehicleUpgradeTargetPos.rotation;
			break;
			
			case 3:
			TargetPos = OptionsPos.position;
			TargetRot = OptionsPos.rotation;
			break;
			
			case 4:
			TargetPos = WheelPos.position;
			TargetRot = WheelPos.rotation;
			break;
			
			case 5:
			TargetPos = WindowPos.position;
			TargetRot = WindowPos.rotation;
			break;
			
			case 6:
			TargetPos = SirenPos.position;
			TargetRot = SirenPos.rotation;
			break;
			
			case 7:
			TargetPos = EnginePos.position;
			TargetRot = EnginePos.rotation;
			break;
			
			case 8:
			TargetPos = ExhaustPos.position;
			TargetRot = ExhaustPos.rotation;
			break;
			
			case 9:
			TargetPos = SteeringPos.position;
			TargetRot = SteeringPos.rotation;
			break;
			
			case 10:
			TargetPos = DeveloperCheatPos.position;
			TargetRot = DeveloperCheatPos.rotation;
			break;
			
	} // End switch
} // End  public void SetNewDestination(int DestinationID) {

} // End public class CameraMenuMovement : MonoBehaviour {
