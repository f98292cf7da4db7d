/*
 * Shows a whole-number loading percentage on a label, e.g. 42 becomes "42%".
 */
using UnityEngine;

public class ShowLoadingPercent : MonoBehaviour {
	public UILabel SelfLabel;

    public void SetPercent(int PercentLoaded)
    {
        SelfLabel.text = PercentLoaded.ToString() + "%";
    }
}
