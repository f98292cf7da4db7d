/*
 * Registers the singleton and starts with the outside-map object hidden.
 */
using UnityEngine;

public class OutsideMapHandler : MonoBehaviour 
{	
	public static OutsideMapHandler Instance;
	public GameObject Map;

	void Awake ()
	{
		Instance = this;
		Map.SetActive(false);
	}
}
