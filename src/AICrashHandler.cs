/*
 * Holds a link to an AIHandler; its collision callback does nothing.
 */
using UnityEngine;
public class AICrashHandler : MonoBehaviour {
public AIHandler SelfAIHandler;
void OnCollisionEnter(Collision Obj)
{
}
}
