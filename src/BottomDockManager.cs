/*
 * Keeps one bottom-dock panel active at a time. ShowDock maps a screen name to its panel. When a
 * different panel is already open, ShowDock hides that one first, and SetDockState(false, name)
 * then calls ShowDock again with no current dock, which activates the new panel. The scrolling
 * vehicle and upgrade lists stay inactive except alongside their own docks.
 */
using UnityEngine;

public class BottomDockManager : MonoBehaviour {
public static BottomDockManager Instance; // Refer to self

// Args
public GameObject BottomDock_Root; // Self Screen
public GameObject BottomDock_Menu; // Self Screen
public GameObject BottomDock_VehiclePurchase; // Self Screen
public GameObject BottomDock_VehicleUpgrades; // Self Screen
public GameObject BottomDock_Options; // Self Screen
public GameObject BottomDock_Stats; // Self Screen
public GameObject BottomDock_MainGame; // Self Screen
public GameObject BottomDock_DeveloperCheat; // Self Screen
public GameObject UpgradeList; // Self Screen
public GameObject VehicleList; // Self Screen

//Internal
private EventDelegate RemoveOnFinish;
/// <summary>
/// A null value means that no dock is shown, and ShowDock's activate path depends on that.
/// </summary>
private GameObject CurrentDock = null;

		void Awake () {
			Instance = this;
		}

		// Use this for initialization
		void Start () {
			// Disables menu with actual buttons
			UpgradeList.SetActive(false);
			VehicleList.SetActive(false);
		}
		
	 public void ShowDock(string ScreenName) {
		
		// An unknown name leaves CurrentDock unchanged. It then equals PrevDock, so the early
		// return below makes the call do nothing.
		GameObject PrevDock = CurrentDock;
		
		// Which dock is it?
		switch (ScreenName) {
			case "RootMenu":
				CurrentDock = BottomDock_Root;
			break;
			
			case "MainMenu":
				CurrentDock = BottomDock_Menu;
			break;
			
			case "VehiclePurchase":
				CurrentDock = BottomDock_VehiclePurchase;
			break;
			
			case "VehicleUpgrades":
				CurrentDock = BottomDock_VehicleUpgrades;
			break;
			
			case "Options":
				CurrentDock = BottomDock_Options;
			break;
			
			case "Stats":
				CurrentDock = BottomDock_Stats;
			break;
			
			case "Developer":
				CurrentDock = BottomDock_DeveloperCheat;
			break;
			
			case "MainGame":
				CurrentDock = BottomDock_MainGame;
			break;
		} // End switch (ScreenName) { 
	 
	// If we are REOPENING the same dock (normal state), don't hide and immediately re-show
	if (CurrentDock == PrevDock){ return; }
	
	// If we are FADING IN a new dock
	if (PrevDock != null){ 
		// Trace with Root open and ShowDock("Options"): CurrentDock is put back to Root, and
		// HideDock("Options") deactivates Root, nulls CurrentDock and calls ShowDock("Options").
		// PrevDock is now null, so Options is activated.
		CurrentDock = PrevDock;
		HideDock(ScreenName); 
		return; 
	}
	
	if (CurrentDock == null) {return;}
	SetDockState(true, ScreenName);
	} // End public void ShowDock(string ScreenName) {
	
	
	public void HideDock(string ScreenName = null) {
		SetDockState(false, ScreenName);
	}
	
	public void SetDockState(bool IsActive, string ScreenName = null) {
		
	// Expects CurrentDock to be set when this runs.
	CurrentDock.SetActive(IsActive);
	
	// Desactivate checking for events for upgrade/vehicle list since its a mask
	VehicleList.SetActive(false);
	// Both lists are switched off first, so at most the one matching ScreenName comes back on.
	UpgradeList.SetActive(false);
	if (ScreenName == "VehiclePurchase") {VehicleList.SetActive(IsActive); }
	if (ScreenName == "VehicleUpgrades") {UpgradeList.SetActive(IsActive); }
	
	// Reshow the new dock/screen if hiding (change)
	if (IsActive == false) { 
		// CurrentDock is cleared before the re-call, so ShowDock sees no previous dock and takes
		// the activate path instead of looping back into a hide.
		CurrentDock = null;
		if (ScreenName != null) {ShowDock(ScreenName); }
	}
	
	}
}
