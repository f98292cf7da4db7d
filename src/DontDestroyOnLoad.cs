/*
 * Marks its object at Start so that it survives scene loads; passing the component keeps its whole
 * GameObject.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
	DontDestroyOnLoad(this);
	}

}
