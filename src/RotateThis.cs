/*
 * Turns the object 90 degrees about local Z at Start.
 */
using UnityEngine;

public class RotateThis : MonoBehaviour
{
	void Start ()
	{
		this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
	}
}
