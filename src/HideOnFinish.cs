/*
 * Deactivates its own GameObject whenever something calls CallHide.
 */
using UnityEngine;

public class HideOnFinish : MonoBehaviour 
{		
	public void CallHide ()
	{
		gameObject.SetActive(false);
	}
}
