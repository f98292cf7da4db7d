/*
 * Animates the player's health bar the same way as the opponent's and ends the run when health
 * reaches zero: a failed mission if one is active, then the end screen. UpdateValues clamps the
 * target to 0 to 1 and restarts the easing coroutine.
 */
using UnityEngine;
using System.Collections;

public class DamageBarHandler : MonoBehaviour {

public UILabel Percentage;
public UISprite RemainingHealth;

private float CacheHealth;
private float LerpSpeed = 0.3f;
private float TargetHealth = 1;

void OnEnable()
{
    // CacheHealth starts at 0, so the first report after enabling animates the bar up from empty.
    VehicleSetupManager.Instance.OnDamageTaken();
}

public void UpdateValues(float Health)
{
    TargetHealth = Mathf.Clamp(Health,0,1f);

    // The check on the end screen stops a repeat trigger while it is already showing.
    if(TargetHealth <= 0 && !HelpScreenManager.Instance.EndScreen.activeInHierarchy)
    {
        if(MissionManager.Instance.PlayerInMission)
            MissionManager.Instance.PlayerEndMission(false,"You destroyed your vehicle!");

        HelpScreenManager.Instance.SetEndScreen(true);
    }

    StopAllCoroutines();
    // The direction test uses the unclamped value, e.g. -0.2 against a shown 0.1 still counts as
    // dropping.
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
        RemainingHealth.rightAnchor.absolute = Mathf.CeilToInt(-5 + -(196 - (CacheHealth*196)));

        yield return null;
    }   
}
}
