using UnityEngine;

public class DebugGiveCredits : MonoBehaviour {

public int Amount;

void OnClick()
{
    if(Amount == -1)
    {
        Amount = -CreditsManager.Instance.GetCreditBalance();
    }

    CreditsManager.Instance.AddCredits(Amount);

    TopDockManager.Instance.UpdateDockData();
}

}
