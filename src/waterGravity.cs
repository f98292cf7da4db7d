/*
 * Trigger-zone script that raises drag on the given rigidbody while an object on the Player layer
 * is inside the trigger. When that object leaves, it restores the drag values recorded at Start.
 */
using UnityEngine;

public class waterGravity : MonoBehaviour {
    private int playerLayer;
    public Rigidbody player;
    private bool inWater = false;
    private float landDrag, landAngularDrag;

    void Awake () {
        playerLayer = LayerMask.NameToLayer("Player");

        // NameToLayer returns -1 for an unknown name, so no collider matches and the drag is never
        // changed.
        if(playerLayer < 0)
            Debug.LogWarning("The Player layer was not found in your project!");
    }

	void Start(){
		player.angularVelocity = new Vector3(2f,2f,0);  // spin perpetually when "swimming"
		landDrag = player.drag;
		landAngularDrag = player.angularDrag;
	}
    /// <summary>
    /// Any collider on the Player layer counts, whether or not it belongs to the player rigidbody.
    /// </summary>
    void OnTriggerEnter(Collider obj){
        if(obj.gameObject.layer == playerLayer)
            inWater = true;
    }

    void OnTriggerExit(Collider obj){
        if(obj.gameObject.layer == playerLayer){
            inWater = false;
            player.drag = landDrag;
            player.angularDrag = landAngularDrag;
        }
    }

    /// <summary>
    /// The water drag values are applied again every frame while inside, replacing any other change
    /// to the drag by the next frame.
    /// </summary>
    void Update(){
        if(inWater){
        	player.drag = 10;
			player.angularDrag = 1.5f;
        }
    }
}
