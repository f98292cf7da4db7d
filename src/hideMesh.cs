/*
 * Turns off this object's mesh renderer on Awake, hiding it while the object stays active.
 */
using UnityEngine;

public class hideMesh : MonoBehaviour {

	void Awake () {
		var ourRenderer = GetComponent<MeshRenderer>();	
		ourRenderer.enabled = false;		
				
	}

}
