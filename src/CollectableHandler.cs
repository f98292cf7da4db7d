/*
 * Tells TrafficManager this collectable was taken when a Player-tagged collider enters its
 * trigger.
 */
using UnityEngine;

public class CollectableHandler : MonoBehaviour {

void OnTriggerEnter(Collider Obj)
{
    if(Obj.gameObject.CompareTag("Player"))
    {
        TrafficManager.Instance.CollectableCollected(gameObject);
    }
}

}
