/*
 * MonoBehaviour whose Update body is empty, so it does nothing each frame.
 */
using UnityEngine;

public class TurntableController : MonoBehaviour {

	void Update () 
    {
	}
}
