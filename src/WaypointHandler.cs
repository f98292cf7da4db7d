using UnityEngine;

public class WaypointHandler : MonoBehaviour
{
	//Ref
	public int GroupID; //This much be the index of the group, not the ID from the tester!
	public Vector3 SelfCachedPosition
	{
		get; set;
	}
	void Awake()
	{
		SelfCachedPosition = transform.position;
	}
}
