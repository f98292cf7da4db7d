/*
 * Forwards UI drag start, move and end events to the camera control under the current car's drive
 * camera, found when enabled.
 */
using UnityEngine;

public class CameraDrag : MonoBehaviour {

private VehCameraControl CamControl;

void OnEnable()
{
    CamControl = VehicleSetupManager.Instance.CurrentCarHandler.DriveCamera.GetComponentInChildren<VehCameraControl>();
}

void OnDragStart()
{
    CamControl.DragStart();
}

void OnDragEnd()
{
    CamControl.DragEnd();
}

void OnDrag(Vector2 Delta)
{
    CamControl.DragMove(Delta);
}
}
