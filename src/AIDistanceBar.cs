/*
 * Shows the flat distance in whole meters between the player's vehicle and the mission AI car,
 * only while driving inside an EscapeEvade mission.
 */
using UnityEngine;

public class AIDistanceBar : MonoBehaviour {

public UILabel DistanceLabel;

void Update()
{
    if(!VehicleSetupManager.Instance.IsDrivingVehicle)
        return;

    if(!MissionManager.Instance.PlayerInMission)
        return;

    if(MissionManager.Instance.MissionZones[MissionManager.Instance.PlayerInMissionID].ZoneType != MissionManager.MissionType.EscapeEvade)
        return;

    Vector3 Veh = VehicleSetupManager.Instance.GetVehiclePosition();
    // Heights are zeroed so that only horizontal distance counts.
    Veh.y = 0;

    Vector3 AI = MissionManager.Instance.AIVehicle.transform.position;
    AI.y = 0;

    DistanceLabel.text = Mathf.RoundToInt(Vector3.Distance(Veh, AI))+"m";
}
}
