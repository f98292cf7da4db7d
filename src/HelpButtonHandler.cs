/*
 * On click, hides the help screen when DoClose is set, and otherwise shows it with the title, body
 * and resume text set in the inspector.
 */
using UnityEngine;

public class HelpButtonHandler : MonoBehaviour {
	public bool DoClose;
	public string HelpTitle;
	
	[Multiline]
	public string HelpBody;
	public string HelpResume;

	void OnClick () {
		if (DoClose) {
			HelpScreenManager.Instance.HideScreen();
			return;
		}
		
		HelpScreenManager.Instance.ShowScreen(HelpTitle, HelpBody, HelpResume);
	}
}
