/*
 * Rewrites the label every frame with the credit balance, formatted with group separators and
 * followed by CR.
 */
using UnityEngine;

public class SelfCreditAmount : MonoBehaviour {
    public UILabel SelfLabel;

    private void Update()
    {
        SelfLabel.text = CreditsManager.Instance.GetCreditBalance().ToString("n0") + " CR";
    }
}
