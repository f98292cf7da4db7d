/*
 * Animates the opponent's health bar toward a new fraction of 0 to 1. UpdateValues stores the
 * target and restarts a coroutine that moves the shown value by LerpSpeed per second, writing a
 * rounded-up percent label and shifting the bar's right anchor each frame.
 */
using UnityEngine;
using System.Collections;
public class AIDamageBarHandler : MonoBehaviour {

public UILabel Percentage;
public UISprite RemainingHealth;

private float CacheHealth;
/// <summary>
/// CacheHealth starts at 0, so the first update animates the bar up from empty.
/// </summary>
private float LerpSpeed = 0.3f;
private float TargetHealth = 1f;

void OnEnable()
{
    MissionManager.Instance.AIVehicle.GetComponent<AIHandler>().OnDamageTaken();
}

public void UpdateValues(float Health)
{
    if(!gameObject.activeInHierarchy)
        return;

    TargetHealth = Health;

    StopAllCoroutines();
    // The direction is fixed when the coroutine starts, and StopAllCoroutines ends any older one
    // first, so only one coroutine moves CacheHealth.
    StartCoroutine(LerpHealthBar((Health <= CacheHealth)));
}

IEnumerator LerpHealthBar(bool IsDropping)
{
    while(CacheHealth != TargetHealth)
    {
        if(IsDropping)
        {
            if(CacheHealth <= TargetHealth)
            {
                CacheHealth = TargetHealth;
            }
            else
            {
                CacheHealth -= LerpSpeed*Time.deltaTime;   
            }
        }
        else
        {
            if(CacheHealth >= TargetHealth)
            {
                CacheHealth = TargetHealth;
            }
            else
            {
                CacheHealth += LerpSpeed*Time.deltaTime;   
            }
        }

        Percentage.text = Mathf.CeilToInt(CacheHealth * 100).ToString()+"%";
        // The bar is 196 units wide plus a 5 unit offset, e.g. health 0.5 gives -5 - (196 - 98) =
        // -103.
        RemainingHealth.rightAnchor.absolute = Mathf.CeilToInt(-5 + -(196 - (CacheHealth*196)));

        yield return null;
    }   
}
}
