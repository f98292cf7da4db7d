/*
 * Picks one hint at random each time the object is enabled and shows it on the label.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShowRandomHint : MonoBehaviour {
    public UILabel SelfLabel;
    public List<string> HintMessages = new List<string>();
    
    private void OnEnable()
    {
        // The integer overload of Random.Range excludes the upper bound, so the index stays inside
        // the list.
        int RandomSelect = Random.Range(0, HintMessages.Count);
        SelfLabel.text = HintMessages[RandomSelect];
    }
}
