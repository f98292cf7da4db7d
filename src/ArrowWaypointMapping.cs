/*
 * Rebuilds, every frame, sorted lists of waypoints and active collectables keyed by their distance
 * from the player vehicle, so the first entry of each list is the nearest index for the guide
 * arrow. Camp distances are measured once from the collectable manager's own object. Waypoints
 * named "Waypoint_RO" count only while return mode is on. Waypoints passed within 50 units are
 * remembered and left out of the nearest-waypoint list. An entry whose distance equals an existing
 * key is dropped, because SortedList keys must be unique.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ArrowWaypointMapping : MonoBehaviour {
public static ArrowWaypointMapping Instance;
public List<Transform> ArrowWaypoint = new List<Transform>();
/// <summary>
/// Keyed by distance, so Keys[0] and Values[0] hold the nearest waypoint; when two distances are
/// equal, the earlier id is kept.
/// </summary>
public SortedList<float, int> WaypointInfo = new SortedList<float, int>();
public SortedList<float, int> CollectableInfo = new SortedList<float, int>();
public SortedList<float, int> ClosestCampInfo = new SortedList<float, int>();
/// <summary>
/// Newest id first; trimmed so that it holds at most two ids.
/// </summary>
private List<int> LastVisitedWaypoints = new List<int>();
void Awake() { Instance = this;	}
	
void Update() {
	// If CM not initialized yet
	if (!collectableManager.Instance) {return;}
	
	WaypointInfo.Clear();
	CollectableInfo.Clear();
	
	// Get closest camp
	if (ClosestCampInfo.Count <= 0) {
		for (int i = 0; i < ArrowWaypoint.Count; i++) {
			float CurDistance = Vector3.Distance(collectableManager.Instance.gameObject.transform.position, ArrowWaypoint[i].position);
			SetClosestCampReturn(i, CurDistance);
		}
	}
	
	// Get closest waypoint
	for (int i = 0; i < ArrowWaypoint.Count; i++) {
		float CurDistance = Vector3.Distance(collectableManager.Instance.playerVehicle.transform.position, ArrowWaypoint[i].position);
		SetClosestWaypoint(i, CurDistance, ArrowWaypoint[i].name == "Waypoint_RO");
	}
	
	// Get the closest collectable
	if (RandomCollectableSpawner.Instance.activeSpawns.Count > 0) {
		for (int i = 0; i < RandomCollectableSpawner.Instance.activeSpawns.Count; i++) {
			float CurDistance = Vector3.Distance(collectableManager.Instance.playerVehicle.transform.position, RandomCollectableSpawner.Instance.activeSpawns[i].position);
			SetClosestCollectable(i, CurDistance);
		}
	
	}
}
	
	void SetClosestWaypoint(int id, float distance, bool ReturnOnly) {
	
	// Don't add waypoint if it is the return only and game is not in return waypoint mode.
	if (ReturnOnly && !collectableManager.Instance.ArrowReturnMode) {return;}
    // A waypoint visited in the last two entries is skipped, so the arrow points onward rather
    // than back to where the car just was.
    if (!HasRecentlyVisitedWaypoint(id) && !WaypointInfo.ContainsKey(distance)){
      WaypointInfo.Add(distance, id);
    }
		
		// Only the return waypoint is exempt. While the car stays within 50 units, the id is
		// inserted only once, so the waypoint passed before it is still remembered.
		if (distance < 50 && !ReturnOnly && (LastVisitedWaypoints.Count == 0 || LastVisitedWaypoints[0] != id)) {
			LastVisitedWaypoints.Insert(0, id);
			// For example, [4,7] plus id 9 becomes [9,4,7], and removing index 2 leaves [9,4].
			if (LastVisitedWaypoints.Count >= 3) {
				LastVisitedWaypoints.RemoveAt(2);
			}
		
		}
 }
		
		void SetClosestCollectable(int id, float distance) {
    if (!CollectableInfo.ContainsKey(distance)){
		CollectableInfo.Add(distance, id);
		}
	}
	
		void SetClosestCampReturn(int id, float distance) {
    if (!ClosestCampInfo.ContainsKey(distance)){
		ClosestCampInfo.Add(distance, id);
		}
	}
	
	bool HasRecentlyVisitedWaypoint(int id) {
	
	for (int i = 0; i < LastVisitedWaypoints.Count; i++) {
		if (LastVisitedWaypoints[i] == id) {
			return true;
		
		}
	
	}
	
	
		return false;
	}
}
