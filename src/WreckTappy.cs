/*
 * Adds up drag distance on this element and changes its label once the total reaches 1500.
 */
using UnityEngine;

public class WreckTappy : MonoBehaviour
{
	//Ref
	private float RubCount; 
	public UILabel SelfLabel;

	void OnDrag(Vector2 Delta)
	{
		// Absolute x and y are summed, so movement in any direction counts.
		RubCount += Mathf.Abs(Delta.x)+Mathf.Abs(Delta.y);
		if(RubCount >= 1500)
		{
			SelfLabel.text = "You've [33FF33]shrek't[-] your car!";
		}
	}
}
