/*
 * Lets other code set the text of a loading-status label through SetLabel.
 */
using UnityEngine;

public class ShowCurrentLoading : MonoBehaviour {
	public UILabel SelfLabel;

    public void SetLabel(string Label)
    {
        SelfLabel.text = Label;
    }
}
