/*
 * Replays the particle system on the scene object named Explosion once more than two seconds have
 * passed, then starts counting again; the object is looked up once in Start.
 */
using UnityEngine;

public class ResetExplosion : MonoBehaviour {

    private ParticleSystem Explosion;
    private float TimeElapsed;
    void Start()
    {
        Explosion = GameObject.Find("Explosion").GetComponent<ParticleSystem>();
    }

    void PlayExplosion()
    {
        if(Explosion != null)
            Explosion.Play();
    }

    void Update()
    {
        TimeElapsed += Time.deltaTime;

        if(TimeElapsed > 2)
        {
            TimeElapsed = 0f;
            PlayExplosion();
        }
    }
}
