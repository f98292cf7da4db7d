using UnityEngine;
using System.Collections.Generic;

public class RandomCollectableSpawner : MonoBehaviour
{
	public static RandomCollectableSpawner Instance;
	
	//List of Spots we Can Spawn At (These are GameObjects that Must be Created in the Level Editor
	public List<Transform> possibleSpawns = new List<Transform>();
	//Last Spawn Transform
	private int lastSpawn = 0;
	//Max Number of Active Collectables
	public int MaxActiveSpawns = 20;
	//Current Items Spawned
	public List<Transform> activeSpawns = new List<Transform>();
	
	void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{
		Init();
	}
	
	public void Init()
	{
		RandomizeSpawns();
		
		for(int i = 0; i < MaxActiveSpawns; i ++)
		{
			CreateCollectable();
		}	
	}
	
	private void RandomizeSpawns()
	{
		List<Transform> newRandomSpawns = new List<Transform>();
		
		//Randomize Spawn List
		for(int i = 0, n = possibleSpawns.Count; i < n; i ++)
		{
			int randomSpawn = Random.Range(0, possibleSpawns.Count);
			newRandomSpawns.Add(possibleSpawns[randomSpawn]);
			possibleSpawns.RemoveAt(randomSpawn);
		}
		
		possibleSpawns = newRandomSpawns;
	}
	
	public void CreateCollectable()
	{
		//Check if we passed the list count
		if(lastSpawn >= possibleSpawns.Count)
		{
			lastSpawn = 0;
		}
		
		//Create Object and Place into List
		Transform spawnTransform = possibleSpawns[lastSpawn];
		GameObject collectableObject = (GameObject)Instantiate(collectableManager.Instance.collectableObject, spawnTransform.position, Quaternion.identity);
		activeSpawns.Add(collectableObject.transform);
		
		lastSpawn ++;
	}
}
