/*
 * Keeps a fixed pool of traffic cars and a reusable set of pickups around the player's vehicle.
 * Spawn points are the WaypointHandler children of this object, each with its own spawn cooldown.
 * While the player drives, Update first tries to place pooled cars at spawn points in range, then
 * hides cars that are too far away. Traffic AI asks for its next target through GetRandomWaypoint.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Wraps one pooled traffic car with its active flag; the constructor applies the flag at once, so
/// a car created inactive starts hidden.
/// </summary>
public class TrafficDataStore 
{
	public GameObject TrafficVehicle;
	public bool IsActive;
	
	public TrafficDataStore(GameObject inVehicle, bool inActive)
	{
		TrafficVehicle = inVehicle;
		IsActive = inActive;
		SetVehicleActive(inActive);
	}
	
	public void SetVehicleActive(bool SetActive)
	{
		IsActive = SetActive;
		TrafficVehicle.SetActive(SetActive);
	}
	
	public void RepositionVehicle(Vector3 Position, Quaternion Rotation)
	{
		TrafficVehicle.transform.position = Position;
		TrafficVehicle.transform.rotation = Rotation;
	}

	public void LastWaypointData(int GroupID, int WaypointIID, int AIID = -1)
	{
		AIHandler CurAIHandler = TrafficVehicle.GetComponent<AIHandler>();
		// Passing -1 keeps the AIID already set on the car.
		if(AIID != -1)
			CurAIHandler.AIID = AIID;
		CurAIHandler.GroupID = GroupID;
		CurAIHandler.LastWaypointIID = WaypointIID;
	}

	public Vector3 GetPosition()
	{
		return TrafficVehicle.transform.position;
	}
}

public class TrafficManager : MonoBehaviour 
{
	public static TrafficManager Instance;
	
	private int _CurActiveTraffic;
	
	public int MaxActiveTraffic = 10;
	private float MinSpawnDistance = 30f;
	private float MaxSpawnDistance = 150f;
	private float DespawnDistance = 200f;
	
	public int MaxActiveCollectables = 15;
	private List<GameObject> ActiveCollectables = new List<GameObject>();
	public GameObject CollectableTemplate;
	
	public List<GameObject> TrafficTemplates = new List<GameObject>();
	private List<TrafficDataStore> TrafficData = new List<TrafficDataStore>();
	private List<float> SpawnCooldown = new List<float>();
	private List<WaypointHandler> TrafficSpawnPoints = new List<WaypointHandler>();
	
	public int CurActiveTraffic
	{
		get { return _CurActiveTraffic; }
		set { _CurActiveTraffic = value; }
	}
	
	void Awake () 
	{
		if(TrafficTemplates.Count <= 0)
		{
			UnityEngine.Debug.Log("No traffic templates have been set! Destroying script..");
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
		
		// The cooldown list stays parallel to the spawn point list by position.
		for(int i = 0; i < transform.childCount; i++)
		{
			TrafficSpawnPoints.Add(transform.GetChild(i).GetComponent<WaypointHandler>());
			SpawnCooldown.Add(0f);
		}
		
		for(int i = 0; i < MaxActiveTraffic; i++)
		{
			// Templates are used round-robin: 10 cars from 3 templates use templates 0,1,2,0,1,2
			// and so on.
			TrafficData.Add(new TrafficDataStore(Instantiate(TrafficTemplates[i % TrafficTemplates.Count], Vector3.zero, Quaternion.identity) as GameObject, false));
		}
	}
	
	void Update ()
	{
		if(!VehicleSetupManager.Instance.IsDrivingVehicle)
			return;
		
		SpawnAttempt();
		DespawnAttempt();
	}
	
	private void ShuffleSpawnPoints()
	{
		// Fisher–Yates shuffle, so pickup spawn points are picked in random order.
		for(int i = 0; i < TrafficSpawnPoints.Count; ++i)
		{
			WaypointHandler temp = TrafficSpawnPoints[i];
			int randomIndex = Random.Range(i, TrafficSpawnPoints.Count);
			TrafficSpawnPoints[i] = TrafficSpawnPoints[randomIndex];
			TrafficSpawnPoints[randomIndex] = temp;
		}
	}
	
	public void SpawnCollectables()
	{
		ShuffleSpawnPoints();
		int ActivateCount = 0;
		for(int i = 0; i < TrafficSpawnPoints.Count; i++)
		{
			// Only group 1 spawn points hold pickups. Pooled pickups are moved and reactivated
			// first; new ones are instantiated only when the pool runs short.
			if(TrafficSpawnPoints[i].GroupID == 1 && ActivateCount < MaxActiveCollectables)
			{
				if(ActiveCollectables.Count >= ActivateCount + 1)
				{
					ActiveCollectables[ActivateCount].transform.position = TrafficSpawnPoints[i].SelfCachedPosition;
					ActiveCollectables[ActivateCount].SetActive(true);
				}
				else
				{
					ActiveCollectables.Add(Instantiate(CollectableTemplate, TrafficSpawnPoints[i].SelfCachedPosition, Quaternion.identity) as GameObject);
				}
				ActivateCount++;
			}
		}
	}
	
	public void CollectableCollected(GameObject Collectable)
	{
		Collectable.SetActive(false);
		StuntManager.Instance.InstantStunt("Credit Collected");
	}

	private void DespawnAttempt()
	{
		//Active traffic will be despawned if far enough away
		for(int i = 0; i < TrafficData.Count; i++)
		{
			// Cars 200 units or more from the player go back to the pool.
			if(TrafficData[i].IsActive && Vector3.Distance(VehicleSetupManager.Instance.GetVehiclePosition(), TrafficData[i].GetPosition()) >= DespawnDistance)
			{
				TrafficData[i].SetVehicleActive(false);
				CurActiveTraffic--;
			}
		}
	}
	
	private void SpawnAttempt()
	{
		Vector3 PlayerPos = VehicleSetupManager.Instance.GetVehiclePosition();
		int SpawnPointCount = TrafficSpawnPoints.Count;
		for(int i = 0; i < SpawnPointCount; i++)
		{
			float CurDistance = Vector3.Distance(PlayerPos, TrafficSpawnPoints[i].SelfCachedPosition);
			// Only points 30 to 150 units away are considered, and their cooldown counts down only
			// while they are in that band.
			if(CurDistance > MaxSpawnDistance || CurDistance < MinSpawnDistance)
				continue;
			
			SpawnCooldown[i] -= Time.deltaTime;
			if(SpawnCooldown[i] <= 0)
			{
				//Spawning traffic
				float BaseSpawnOffChance = 0.8f; //Increasing this will spawn vehicles more often - LOWER IS BETTER
				float BaseSpawnCoolDown = 3f; //Increasing this will increare before another vehicle can spawn - HIGHER IS BETTER
				if(CurActiveTraffic < MaxActiveTraffic)
				{
					// The chance shrinks as traffic fills up: with a maximum of 10 it is 0.8 at 0
					// active and 0.4 at 5.
					float TrafficSpawnOff = (float)(MaxActiveTraffic - CurActiveTraffic)/MaxActiveTraffic * BaseSpawnOffChance;
					float RandomSpawn = Random.Range(0f, 1f);
					if(RandomSpawn <= TrafficSpawnOff)
					{
						//Spawn
						SpawnVehicle(i);
						// After a spawn the point waits 3 to 6 s, so a roll of 0.3 gives 3.9 s.
						// After a miss it waits up to 1.5 s, so a roll of 0.9 gives 1.35 s.
						SpawnCooldown[i] = (RandomSpawn + 1) * BaseSpawnCoolDown;
					}
					else
					{
						SpawnCooldown[i] = RandomSpawn * (BaseSpawnCoolDown/2);
					}
				}
			}
		}
	}
	
	private void SpawnVehicle(int TrafficSpawnID)
	{
		// Takes the first hidden car; if every car is out, nothing spawns.
		for(int i = 0; i < TrafficData.Count; i++)
		{
			if(!TrafficData[i].IsActive)
			{
				// The car faces the spawn point's rotation turned 90° about the vertical axis, and
				// its pool index becomes its AIID.
				TrafficData[i].RepositionVehicle(TrafficSpawnPoints[TrafficSpawnID].SelfCachedPosition, Quaternion.Euler(TrafficSpawnPoints[TrafficSpawnID].transform.rotation.eulerAngles + new Vector3(0, 90, 0)));
				TrafficData[i].LastWaypointData(TrafficSpawnPoints[TrafficSpawnID].GroupID, TrafficSpawnPoints[TrafficSpawnID].GetInstanceID(), i);
				TrafficData[i].SetVehicleActive(true);
				CurActiveTraffic++;
				return;
			}
		}
	}

	/// <summary>
	/// Picks a random point in the same group other than the excluded instance, or returns
	/// Vector3.zero when no such point exists.
	/// </summary>
	public Vector3 GetRandomWaypoint(int GroupID, int ExcludedIID, int AIID)
	{
		List<Vector3> TempList = new List<Vector3>();
		for(int i = 0; i < TrafficSpawnPoints.Count; i++)
		{
			if(TrafficSpawnPoints[i].GroupID == GroupID && TrafficSpawnPoints[i].GetInstanceID() != ExcludedIID)
				TempList.Add(TrafficSpawnPoints[i].SelfCachedPosition);
		}

		if(TempList.Count > 0)
		{
			int TempID = Random.Range(0, TempList.Count);
			return TempList[TempID];
		}
		else
			return Vector3.zero;
	}

	public Vector3 GetRandomWaypoint()
	{
		return TrafficSpawnPoints[Random.Range(0, TrafficSpawnPoints.Count)].SelfCachedPosition;
	}
}
