/*
 * Shows one-time tutorial popups and remembers which have been seen. Each entry in Tutorials is
 * true while that tutorial is still pending. Awake fills the 14 flags through
 * LoadTutorialStateData, and ShowTutorial clears and saves a flag as soon as it displays that
 * popup. Only one popup is up at a time: ShowTutorial turns on the overlay and the matching block
 * and sets the title, text and anchors for the ID. HideTutorial takes it all down again.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour 
{
	public static TutorialManager Instance;
	
	public GameObject TutorialOverlay;
	public UITweener TutorialTween;
	public UILabel TutorialTitle;
	public UILabel TutorialText;

	public UIDraggableCamera VehUIDC;
	public UIDraggableCamera UpgUIDC;

	private bool IsTutorialActive;

	private List<bool> _Tutorials = new List<bool>();

	/// <summary> 0 - Intro
	/// 1 - Vehicle rating info
	/// 2 - First vehicle info
	/// 3 - First veh purchased
	/// 4 - First veh used
	/// 5 - Check freebie items
	/// 6 - First upgrade intro
	/// 7 - Free siren preview
	/// 8 - Free siren unlock
	/// 9 - Free siren 'use'
	/// 10 - Upgrades complete
	/// 11 - First patrol
	/// 12 - First callout
	/// 13 - First pursuit</summary>
	public List<bool> Tutorials = new List<bool>();
	/// <summary>
	/// Indexed by tutorial ID, so it needs an entry for each of the 14 IDs, in ID order.
	/// </summary>
	public List<GameObject> OverlayBlocks = new List<GameObject>();

	void Awake()
	{
		Instance = this;
		LoadTutorialStateData();
	}
	
	void Update ()
	{
		// Pressing J hides the current tutorial.
		if(Input.GetKeyDown(KeyCode.J))
		{
			UnityEngine.Debug.Log("Hiding tutorial!");
			HideTutorial();
		}
	}
	
	/// <summary>
	/// Hides every block, so only the block for the current ID is shown.
	/// </summary>
	private void ResetOverlayBlocks()
	{
		foreach(GameObject g in OverlayBlocks)
			g.SetActive(false);
	}
	
	public void HideTutorial()
	{
		TutorialOverlay.SetActive(false);
		ResetOverlayBlocks();
		TutorialTitle.text = string.Empty;
		TutorialText.text = string.Empty;
		IsTutorialActive = false;
		// Cases 11 to 13 call PauseGame with true as the first argument; this call passes false.
		PropertyManager.Instance.PauseGame(false, false, true);
	}
	
	public void ShowTutorial(int TutorialID)
	{
		// A tutorial already shown returns here, so each ID appears at most once per saved state.
		if(!Tutorials[TutorialID])
			return;

		// A request made while another popup is up is dropped, not queued, and its flag stays
		// pending.
		if(IsTutorialActive)
			return;

		// IDs 5 and up are held back until tutorial 4 has been shown: while flag 4 is still true,
		// a request for 6 returns here.
		if(TutorialID >= 5 && Tutorials[4])
			return;

		IsTutorialActive = true;
		ResetOverlayBlocks();
		TutorialOverlay.SetActive(true);
		OverlayBlocks[TutorialID].SetActive(true);
		// The tween restarts from its beginning each time, so every popup plays its intro again.
		TutorialTween.ResetToBeginning();
		TutorialTween.PlayForward();

		// The flag is cleared and saved before the text is set, so a tutorial counts as seen as
		// soon as it opens.
		Tutorials[TutorialID] = false;
		SaveTutorialStateData(TutorialID);

		switch(TutorialID)
		{
		case 0:
			TutorialTitle.text = "Tutorial";
			// Bracketed hex tags are NGUI color markup and [-] ends the latest color; one color
			// marks key facts and another marks the action to take.
			TutorialText.text = "[FFFFFF]Hey you're new around here aren't you? Welcome to the force!\n\n" +
				"You'll need to [008DEE]choose your patrol car[-] before heading out onto the streets!\n\n" +
				"Lets go grab your first vehicle! [62B34E]Tap unlock vehicles[-] to browse the collection![-]";
			// Anchor relatives are fractions of the anchor target's width, so this text spans from
			// 5% to 52% across.
			TutorialText.leftAnchor.Set(.05f, 0f);
			TutorialText.rightAnchor.Set(.52f, 0f);
			break;
		case 1:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]Here you can [008DEE]purchase new patrol cars with the credits you earn from jobs[-] around the city! " +
				"There are [008DEE]5 different vehicle ratings all rated with stars[-], higher star ratings mean the patrol cars are able to start " +
				"higher tier missions!\n\nYou don't have any credits right now but [008DEE]we've supplied you with " +
				"our standard patrol car free of charge![-]\n\n[62B34E]Tap the vehicle icon[-] to view more information about it![-]";
			TutorialText.leftAnchor.Set(.05f, 0f);
			TutorialText.rightAnchor.Set(.95f, 0f);
			// Dragging the vehicle list stays locked during this step and is unlocked again in
			// case 2.
			VehUIDC.DragLocked = true;
			break;
		case 2:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]This is the patrol car we've prepared for you, the [008DEE]Chavy Campero![-]\n\n" +
				"You can [008DEE]view stats about vehicles before purchasing them[-] as well as previewing the looks of them.\n\n" +
				"As you can't afford anything else right now [62B34E]tap the unlock button[-] to purchase the vehicle![-]";
			TutorialText.leftAnchor.Set(.05f, 0f);
			TutorialText.rightAnchor.Set(.6f, 0f);
			VehUIDC.DragLocked = false;
			break;
		case 3:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF][008DEE]You've just unlocked your first vehicle![-] Before you leave set this vehicle as your in-use vehicle!\n\n" +
				"[008DEE]Remember to use vehicles after purchasing to equip them[-] for upgrading or taking out on patrol!\n\n" +
				"[62B34E]Tap the use button now[-] to use this vehicle![-]";
			TutorialText.leftAnchor.Set(.05f, 0f);
			TutorialText.rightAnchor.Set(.6f, 0f);
			break;
		case 4:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]Officer your patrol car is now ready! You'll have the option of upgrading your vehicle next or heading out onto the streets!\n\n" +
				"You can [008DEE]return to the vehicle purchasing screen at any time from the main menu[-], so remember to come back when you're ready for a new patrol car!\n\n" +
				"[62B34E]Tap the main menu button[-] to return to the main screen.";
			// The text is pushed to the right side, from 40% to 95% across.
			TutorialText.leftAnchor.Set(.4f, 0f);
			TutorialText.rightAnchor.Set(.95f, 0f);
			break;
		case 5:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]You can either start driving by [62B34E]tapping play[-] or [62B34E]tap upgrade vehicle[-] to make " +
				"some modifications to your new patrol car!\n\nIf you're ready for the streets now then I'll be here to [008DEE]help " +
				"you with upgrading whenever you're ready![-]\n\nWe've supplied you with a few freebies too so don't forget to check them out![-]";
			TutorialText.leftAnchor.Set(.05f, 0f);
			TutorialText.rightAnchor.Set(.52f, 0f);
			break;
		case 6:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]Here you can [008DEE]upgrade your vehicles[-] from a wide selection of parts! Always [008DEE]make sure you have the correct vehicle in-use " +
				"when upgrading[-] or you'll end up upgrading the wrong car!\n\nWe've provided you with some parts free of charge for use with all vehicles as this is your first time upgrading!\n\n" +
				"First [62B34E]tap the siren icon[-] to view all sirens, you'll need a siren to alert other drivers on the road![-]";
			TutorialText.leftAnchor.Set(.05f, 0f);
			TutorialText.rightAnchor.Set(.95f, 0f);
			// Dragging the upgrade list is locked in steps 6 and 7 and unlocked in step 8.
			UpgUIDC.DragLocked = true;
			break;
		case 7:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]Once you enter an upgrade category the [008DEE]main menu button changes to a back button, tapping this " +
				"will take you back to the upgrade categories.[-]\n\n[62B34E]Tap the blue rotator siren[-] marked with the 'free' price to preview the item![-]";
			TutorialText.leftAnchor.Set(.38f, 0f);
			TutorialText.rightAnchor.Set(.95f, 0f);
			UpgUIDC.DragLocked = true;
			break;
		case 8:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]The [008DEE]vehicle stats bars on the left flashes " +
				"green or red to show how this upgrade will affect your vehicle[-], red shows a stat is being lowered " +
				"where green shows a stat being increased!\n\n[62B34E]Tap the unlock button[-] to purchase this part![-]";
			TutorialText.leftAnchor.Set(.2f, 0f);
			TutorialText.rightAnchor.Set(.6f, 0f);
			UpgUIDC.DragLocked = false;
			break;
		case 9:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]The siren is now purchased but you now [008DEE]need to equip it to your vehicle to use it![-]\n\n" +
				"[62B34E]Tap the equip button[-] to add this upgrade to your vehicle![-]";
			TutorialText.leftAnchor.Set(.05f, 0f);
			TutorialText.rightAnchor.Set(.6f, 0f);
			break;
		case 10:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]You're now ready to upgrade yourself! [008DEE]There's a few more free upgrades from other categories[-] " +
				"so consider purchasing those before leaving!\n\nRemember that you can [008DEE]return to the upgrades screen whenever you have credits to spend![-] " +
				"Just tap the vehicle upgrades button from the menu!\n\n[62B34E]Tap anywhere to continue![-][-]";
			TutorialText.leftAnchor.Set(.05f, 0f);
			TutorialText.rightAnchor.Set(.95f, 0f);
			// Logs the rounded TotalPlayTime, labelled in minutes, the one time step 10 is shown.
			GoogleAnalytics.Instance.LogEvent("Time taken until first upgrade", Mathf.RoundToInt(PropertyManager.Instance.TotalPlayTime) + " minutes", "CLIENT_ID", 0);
			break;
		case 11:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]Welcome to the city streets of Lightwood City!\n\nWe're constantly busy cracking down on " +
				"troublemakers so there will always be tasks to complete around the city.\n\n[008DEE]Look out for crime zones on your GPS[-] if you're looking " +
				"for work. When you recieve a job you haven't done before I'll give you some tips on what you need to do.\n" +
				"Good luck officer!\n\n[62B34E]Tap anywhere to begin![-][-]";
			TutorialText.leftAnchor.Set(.05f, 0f);
			TutorialText.rightAnchor.Set(.95f, 0f);
			// Driving-time steps 11 to 13 call PauseGame with true first; HideTutorial's call with
			// false is their counterpart.
			PropertyManager.Instance.PauseGame(true, false, true);
			break;
		case 12:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]You've started an Emergency Callout job! Your GPS has been updated to show you where to go, follow the green line to reach your destination!\n\n" +
				"Be quick though, this is an emergency so you only have a limited time to get there! The remaining time is displayed at the top " +
				"of the screen.\n\nThe faster you get there the more credits you'll be rewarded with!\n\n" +
				"[62B34E]Tap anywhere to continue![-][-]";
			TutorialText.leftAnchor.Set(.05f, 0f);
			TutorialText.rightAnchor.Set(.95f, 0f);
			PropertyManager.Instance.PauseGame(true, false, true);
			break;
		case 13:
			TutorialTitle.text = "Tutorial";
			TutorialText.text = "[FFFFFF]There's a criminal on the loose and you need to catch them! Your GPS has been linked to the tracker of the vehicle you're chasing!\n\n" +
				"Stop them under any means nessesary, either by blocking them against a building or destroying their car!\n\nYou'll recieve a higher " +
				"reward for catching the criminal quicker, good luck!\n\n[62B34E]Tap anywhere to continue![-][-]";
			TutorialText.leftAnchor.Set(.05f, 0f);
			TutorialText.rightAnchor.Set(.95f, 0f);
			PropertyManager.Instance.PauseGame(true, false, true);
			break;
		}
	}
	
	public void LoadTutorialStateData()
	{
		Tutorials.Clear();
		// The 14 matches IDs 0 to 13, which ShowTutorial uses as indexes.
		for(int i = 0; i < 14; i++)
		{
			// Missing keys default to 1, so a fresh install has every tutorial pending.
			Tutorials.Add((PlayerPrefs.GetInt("Tutorial_" + i, 1) == 1) ? true : false);
		}
	}
	
	private void SaveTutorialStateData(int TutID)
	{
		// Saves under the same "Tutorial_" key name read at load; it is called after the flag is
		// cleared, so it stores 0.
		SaveHackCheck.Instance.SaveInt("Tutorial_" + TutID, (Tutorials[TutID]) ? 1 : 0);
	}
}
