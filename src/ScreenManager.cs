/*
 * Switches the whole UI between named screens. For each name it logs the screen to analytics,
 * stores a readable name, moves or toggles the menu camera, tells all four dock managers to show
 * the dock for that screen, and shows or hides the banner ad. Some screens also reset tutorial
 * hints. The Loading screen only starts the overlay, preloading and the banner, and it runs from
 * Start.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; other code reaches SetScreen through it.
	/// </summary>
	public static ScreenManager Instance;
	
	private string _CurrentScreenName;
	public string CurrentScreenName
	{
		get { return _CurrentScreenName; }
		set { _CurrentScreenName = value; }
	}
	
	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
		// Loading is the first screen, so preloading begins as soon as the scene starts.
		SetScreen("Loading");
	}

    //For Testing
	public GameObject AICamera;
	/// <summary>
	/// Flips AICamera between active and inactive; AICamera must be assigned.
	/// </summary>
	public void ToggleAICam () 
	{
		AICamera.SetActive(!AICamera.activeSelf);
    }
	
	/// <summary>
	/// The key passed in differs from the stored CurrentScreenName, for example "RootMenu" is
	/// stored as "Root Menu". A name matching no case changes nothing.
	/// </summary>
	public void SetScreen(string ScreenName)
	{
		switch(ScreenName)
		{
		// No dock manager is called for Loading, so any dock shown before stays as it is.
		case "Loading":
			GoogleAnalytics.Instance.LogScreen("Initial Loading");
			CurrentScreenName = "Loading";
			LoadingOverlayManager.Instance.SetLoadingState(true, false);
			PreloadManager.Instance.StartPreloading();
			
			AdMob_Manager.Instance.loadBanner(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.Bottom, false);
			break;
			
		case "RootMenu":
			GoogleAnalytics.Instance.LogScreen("Root Menu");
			CurrentScreenName = "Root Menu";
			
			// Camera destinations are indices: 0 for the root and main menus, 1 for purchase, 2
			// for upgrades, 3 shared by Options and Stats, and 10 for Developer.
			CameraMenuMovement.Instance.SetNewDestination(0);
			
			BottomDockManager.Instance.ShowDock("RootMenu");
			TopDockManager.Instance.ShowDock("RootMenu");
			LeftDockManager.Instance.ShowDock("RootMenu");
			// The right dock hides whatever dock it currently shows before showing this one.
			RightDockManager.Instance.ShowDock("RootMenu");
			
			AdMob_Manager.Instance.showBanner(false, true);
			break;
			
		case "MainMenu":
			GoogleAnalytics.Instance.LogScreen("Main Menu");
			CurrentScreenName = "Main Menu";
			
			// Menu screens turn the menu camera on; MainGame turns it off and sets no destination.
			CameraMenuMovement.Instance.ToggleSelfCamera(true);
			CameraMenuMovement.Instance.SetNewDestination(0);
			
			BottomDockManager.Instance.ShowDock("MainMenu");
			TopDockManager.Instance.ShowDock("MainMenu");
			LeftDockManager.Instance.ShowDock("MainMenu");
			RightDockManager.Instance.ShowDock("MainMenu");
			
			AdMob_Manager.Instance.showBanner(false, true);
			
			// Tutorial Hints
			TutorialManager.Instance.HideTutorial();
			// Each case that shows hints first calls HideTutorial, then shows this screen's hint
			// indices.
			TutorialManager.Instance.ShowTutorial(0);
			TutorialManager.Instance.ShowTutorial(5);
			break;
		
		case "VehiclePurchase":
			GoogleAnalytics.Instance.LogScreen("Vehicle Purchasing");
			CurrentScreenName = "Vehicle Purchasing";
			
			CameraMenuMovement.Instance.ToggleSelfCamera(true);
			CameraMenuMovement.Instance.SetNewDestination(1);
			
			BottomDockManager.Instance.ShowDock("VehiclePurchase");
			TopDockManager.Instance.ShowDock("VehiclePurchase");
			LeftDockManager.Instance.ShowDock("VehiclePurchase");
			RightDockManager.Instance.ShowDock("VehiclePurchase");
			
			// Builds the vehicle icons each time this screen opens.
			VehicleTableManager.Instance.GenerateIcons();
			
			IAS_Manager.Instance.ResetMainBanners();
			AdMob_Manager.Instance.hideBanner(false);
			
			// Tutorial Hints
			TutorialManager.Instance.HideTutorial();
			TutorialManager.Instance.ShowTutorial(1);
			break;
			
		case "VehicleUpgrades":
			GoogleAnalytics.Instance.LogScreen("Vehicle Upgrades");
			CurrentScreenName = "Vehicle Upgrading";
			
			CameraMenuMovement.Instance.ToggleSelfCamera(true);
			CameraMenuMovement.Instance.SetNewDestination(2);
			
			BottomDockManager.Instance.ShowDock("VehicleUpgrades");
			TopDockManager.Instance.ShowDock("VehicleUpgrades");
			LeftDockManager.Instance.ShowDock("VehicleUpgrades");
			RightDockManager.Instance.ShowDock("VehicleUpgrades");
			
			UpgradesTableManager.Instance.GenerateIcons(0, false);
			
			IAS_Manager.Instance.ResetMainBanners();
			AdMob_Manager.Instance.hideBanner(false);
			
			// Tutorial Hints
			TutorialManager.Instance.HideTutorial();
			TutorialManager.Instance.ShowTutorial(6);
			break;
			
		case "Options":
			GoogleAnalytics.Instance.LogScreen("Options");
			CurrentScreenName = "Options";
			
			CameraMenuMovement.Instance.SetNewDestination(3);
			
			BottomDockManager.Instance.ShowDock("Options");
			TopDockManager.Instance.ShowDock("Options");
			LeftDockManager.Instance.ShowDock("Options");
			RightDockManager.Instance.ShowDock("Options");

			IAS_Manager.Instance.ResetMainBanners();
			AdMob_Manager.Instance.hideBanner(false);
			break;
		
		case "Stats":
			GoogleAnalytics.Instance.LogScreen("Stats & Achievements");
			CurrentScreenName = "Stats & Achievements";
			
			CameraMenuMovement.Instance.SetNewDestination(3);
			
			BottomDockManager.Instance.ShowDock("Stats");
			TopDockManager.Instance.ShowDock("Stats");
			LeftDockManager.Instance.ShowDock("Stats");
			RightDockManager.Instance.ShowDock("Stats");

			IAS_Manager.Instance.ResetMainBanners();
			AdMob_Manager.Instance.hideBanner(false);
			break;

		case "Developer":
			GoogleAnalytics.Instance.LogScreen("Developer Cheat Menu");
			CurrentScreenName = "Developer Cheat Menu";
			
			// Developer hides the banner without calling ResetMainBanners.
			CameraMenuMovement.Instance.SetNewDestination(10);
			
			BottomDockManager.Instance.ShowDock("Developer");
			TopDockManager.Instance.ShowDock("Developer");
			LeftDockManager.Instance.ShowDock("Developer");
			RightDockManager.Instance.ShowDock("Developer");
			
			AdMob_Manager.Instance.hideBanner(false);
			break;

		case "MainGame":
			GoogleAnalytics.Instance.LogScreen("Main Game");
			CurrentScreenName = "Main Game";
			
			CameraMenuMovement.Instance.ToggleSelfCamera(false);
			
			BottomDockManager.Instance.ShowDock("MainGame");
			TopDockManager.Instance.ShowDock("MainGame");
			LeftDockManager.Instance.ShowDock("MainGame");
			RightDockManager.Instance.ShowDock("MainGame");
			
			IAS_Manager.Instance.ResetMainBanners();
			AdMob_Manager.Instance.hideBanner(false);
			
			// Tutorial Hints
			TutorialManager.Instance.HideTutorial();
			TutorialManager.Instance.ShowTutorial(11);
			break;
		}
    }
}
