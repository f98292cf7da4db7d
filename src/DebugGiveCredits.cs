/*
 * Adds Amount credits on click, or with -1 removes the whole balance, then refreshes the top dock.
 */
using UnityEngine;

public class DebugGiveCredits : MonoBehaviour {

public int Amount;

void OnClick()
{
    int GiveAmount = Amount;
    if(Amount == -1)
    {
        GiveAmount = -CreditsManager.Instance.GetCreditBalance();
    }

    CreditsManager.Instance.AddCredits(GiveAmount);

    TopDockManager.Instance.UpdateDockData();
}

}
