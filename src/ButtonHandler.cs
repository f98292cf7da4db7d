/*
 * Runs one action per click, chosen by the inspector Command string: screen changes, leaving or
 * starting a drive, item and vehicle purchases with their tutorial steps, adverts, pause and
 * mission controls, and app links. An unknown command does nothing. Every way out of driving
 * follows the same order: close the overlays and unpause, end any active mission with false and a
 * garage message, change the screen, then stop the vehicle.
 */
using UnityEngine;

public class ButtonHandler : MonoBehaviour {
	public string Command;
	void OnClick () {
	    switch (Command) {
			case "ReturnUpgrades": // Back to the upgrades screen from the development cheat menu
				ScreenManager.Instance.SetScreen("VehicleUpgrades"); // Upgrade screen
				VehicleSetupManager.Instance.UpdateWheelMaterial(-1); // Reload wheel materials
				VehicleSetupManager.Instance.UpdateSirenID(-1); // Reload siren button
				VehicleSetupManager.Instance.UpdateWindowID(-1); // Reload window button
				RightDockManager.Instance.FakeHideDock();
				break;
			case "GoRootMenu":
				ScreenManager.Instance.SetScreen("RootMenu");
			break;
			
			case "GoMainMenu":
				ScreenManager.Instance.SetScreen("MainMenu");
				
				//Re-hide vehicle and stop the drive
				VehicleSetupManager.Instance.SetCurrentVehicleActive(true, -1);
				
				// Exit driving mode if driving
				if (VehicleSetupManager.Instance.IsDrivingVehicle) {
					// The pause screen is closed and PauseGame is called with false before the
					// mission ends, so the menu is not left paused.
					VehicleSetupManager.Instance.StopDrivingVehicle();
					HelpScreenManager.Instance.SetPauseScreen(false);
					PropertyManager.Instance.PauseGame(false,false,true);
					if (MissionManager.Instance.PlayerInMission) {
						MissionManager.Instance.PlayerEndMission(false, "You abandoned the streets and returned to the garage!");
					}
				}
			break;
			
			case "GoVehiclePurchase":
				ScreenManager.Instance.SetScreen("VehiclePurchase");
			break;
			
			case "GoVehicleUpgrades":
			
				// A CurrentVehicle below zero means no vehicle is chosen, so a popup explains this
				// instead of opening the upgrades.
				if (VehicleManager.Instance.CurrentVehicle >= 0) {
					ScreenManager.Instance.SetScreen("VehicleUpgrades");
				} else {
					HelpScreenManager.Instance.SetAfterAdvert(true, "No vehicle selected!", "You need to purchase a vehicle to start upgrading!");
				}
			break;
			
			case "GoDrive":
			
			// If the vehicle is selected
				if (VehicleManager.Instance.CurrentVehicle >= 0) {
		
					// If no preload is going on, play.. else check if the map is ready
					if (PreloadManager.Instance.IsMapReady) {
					
					// With the map loaded, the screen changes to MainGame before the vehicle
					// starts driving.
					ScreenManager.Instance.SetScreen("MainGame");
					VehicleSetupManager.Instance.StartDrivingVehicle();
					
					} else {
						// Adds a zero-progress slot for the city load, and its one-based position
						// becomes CityPreloadID. For example, with two entries already present,
						// the new slot is index 2 and the ID is 3.
						LoadingOverlayManager.Instance.LoadingPercentCurAction.Add(0);
						PreloadManager.Instance.CityPreloadID = (LoadingOverlayManager.Instance.LoadingPercentCurAction.Count);
						LoadingOverlayManager.Instance.SetLoadingState(true, true);
						LoadingOverlayManager.Instance.SetLoadingSubTitle("Loading City..");
						
						// The interstitial shows at most once per run of this flag, and only when
						// AdMob reports it ready. The flag is set after showing, so later loads
						// skip the advert.
						if (!PropertyManager.Instance.HasPoppedInitialInterstitial && AdMob_Manager.Instance.isInterstitialReady) {
							AdMob_Manager.Instance.showInterstitial(false);
							PropertyManager.Instance.HasPoppedInitialInterstitial = true;
						}
						
					}
				} else {
				HelpScreenManager.Instance.SetAfterAdvert(true, "No vehicle selected!", "You need to purchase a vehicle to start driving!");
				}
			break;
				case "EndDrive":
				
			
			HelpScreenManager.Instance.SetVehicleFlipped(false);
			HelpScreenManager.Instance.SetPauseScreen(false);
			// Even with false, SetEndScreen resets the credits counter for this play, so ending a
			// drive from here also clears that count.
			HelpScreenManager.Instance.SetEndScreen(false); // False is safe
			if (MissionManager.Instance.PlayerInMission) {
				MissionManager.Instance.PlayerEndMission(false, "You abandoned the streets and returned to the garage!");
			}

				ScreenManager.Instance.SetScreen("MainMenu");
				VehicleSetupManager.Instance.StopDrivingVehicle();
			break;
			
			
			// Same sequence as EndDrive, but it lands on the vehicle purchase screen.
			case "EndDriveVehiclePurchase":
			
			HelpScreenManager.Instance.SetVehicleFlipped(false);
			HelpScreenManager.Instance.SetPauseScreen(false);
			HelpScreenManager.Instance.SetEndScreen(false); // False is safe
			if (MissionManager.Instance.PlayerInMission) {
				MissionManager.Instance.PlayerEndMission(false, "You abandoned the streets and returned to the garage!");
			}

				ScreenManager.Instance.SetScreen("VehiclePurchase");
				VehicleSetupManager.Instance.StopDrivingVehicle();
			break;
			
			
			case "EndDriveVehicleUpgrade":
			
			HelpScreenManager.Instance.SetVehicleFlipped(false);
			HelpScreenManager.Instance.SetPauseScreen(false);
			HelpScreenManager.Instance.SetEndScreen(false); // False is safe
			if (MissionManager.Instance.PlayerInMission) {
				MissionManager.Instance.PlayerEndMission(false, "You abandoned the streets and returned to the garage!");
			}

				ScreenManager.Instance.SetScreen("VehicleUpgrades");
				VehicleSetupManager.Instance.StopDrivingVehicle();
				// Closes the after-advert popup, and that call also unpauses the game.
				HelpScreenManager.Instance.SetAfterAdvert(false); // Clean up if needed
			break;
			
			case "GoStats":
				ScreenManager.Instance.SetScreen("Stats");
				// Exit driving mode if driving
				if (VehicleSetupManager.Instance.IsDrivingVehicle) {
					VehicleSetupManager.Instance.StopDrivingVehicle();
					HelpScreenManager.Instance.SetPauseScreen(false);
					PropertyManager.Instance.PauseGame(false,false,true);
					// Unlike GoMainMenu, this path also re-enables the menu camera and sends it
					// back to the default menu pose (destination 0).
					CameraMenuMovement.Instance.ToggleSelfCamera(true);
					CameraMenuMovement.Instance.SetNewDestination(0);
					if (MissionManager.Instance.PlayerInMission) {
						MissionManager.Instance.PlayerEndMission(false, "You abandoned the streets and returned to the garage!");
					}
				}
			break;
			
			case "GoOptions":
				ScreenManager.Instance.SetScreen("Options");
				// Exit driving mode if driving
				if (VehicleSetupManager.Instance.IsDrivingVehicle) {
					VehicleSetupManager.Instance.StopDrivingVehicle();
					HelpScreenManager.Instance.SetPauseScreen(false);
					PropertyManager.Instance.PauseGame(false,false,true);
					// Same exit as GoStats: the menu camera is restored to destination 0 after
					// leaving driving.
					CameraMenuMovement.Instance.ToggleSelfCamera(true);
					CameraMenuMovement.Instance.SetNewDestination(0);
					if (MissionManager.Instance.PlayerInMission) {
						MissionManager.Instance.PlayerEndMission(false, "You abandoned the streets and returned to the garage!");
					}
				}
			break;
			
			case "ToggleSound":
                SoundManager.Instance.ToggleMuteAudio(false);
			break;
			
			case "MoreGames":
			
				Application.OpenURL(PropertyManager.Instance.MoreGamesURL);
			break;
			
			
			case "GoCheats":
			ScreenManager.Instance.SetScreen("Developer");
			break;
			
			
			case "PurchaseItem":
			
			TutorialManager.Instance.HideTutorial();
			// The tutorial advances before the purchase, which uses the item UID currently shown
			// in the right dock for the current vehicle.
			TutorialManager.Instance.ShowTutorial(9); // New wheel
			
			ItemManager.Instance.PurchaseItem(VehicleManager.Instance.CurrentVehicle, RightDockManager.Instance.CurrentDisplayedUID);
			break;
			
			case "EquipItem":
			
			TutorialManager.Instance.HideTutorial();
			TutorialManager.Instance.ShowTutorial(10); // Wheel equip tut
			
			ItemManager.Instance.EquipItem(VehicleManager.Instance.CurrentVehicle, RightDockManager.Instance.CurrentDisplayedUID);
			break;
			
			case "PurchaseVehicle":
			 TutorialManager.Instance.HideTutorial();
			 TutorialManager.Instance.ShowTutorial(3);
			// The right dock's displayed UID also identifies the vehicle being bought or equipped.
			VehicleManager.Instance.PurchaseVehicle(RightDockManager.Instance.CurrentDisplayedUID);
			break;
			
			case "EquipVehicle":
			
			TutorialManager.Instance.HideTutorial();
			TutorialManager.Instance.ShowTutorial(4); // Drive car tut
			
			VehicleManager.Instance.EquipVehicle(RightDockManager.Instance.CurrentDisplayedUID);
			break;
			
			case "ShowUnityAd":
			UnityAdManager.Instance.ShowAdvert();
			break;
			
			case "HideAfterUnitAdMsg":
			HelpScreenManager.Instance.SetAfterAdvert(false);
			break;
			
			case "EndCurMission":
				if (MissionManager.Instance.PlayerInMission) {
						MissionManager.Instance.PlayerEndMission(false, "You quit the active mission!");
						// Refreshes the pause screen's mission-lock overlays now that the mission
						// has been ended.
						HelpScreenManager.Instance.UpdatePauseScreen();
						} else {
							HelpScreenManager.Instance.SetAfterAdvert(true, "No active mission!", "There are no active missions to quit out of!");
						}
			break;
			
			case "CurMissionHelp":
				if (MissionManager.Instance.PlayerInMission) {
						MissionManager.Instance.ShowCurMissionHelp();
						} else {
							HelpScreenManager.Instance.SetAfterAdvert(true, "No active mission!", "There are no active missions!");
						}
			break;
			
			case "ClosePauseScreen":
				HelpScreenManager.Instance.SetPauseScreen(false);
			break;
			
			case "ShowPauseScreen":
				HelpScreenManager.Instance.SetPauseScreen(true);
			break;
			
			case "TogglePauseScreen":
				// The overload without an argument flips the pause screen's current state.
				HelpScreenManager.Instance.SetPauseScreen();
			break;
			
			case "CloseIngameTutorial":
				TutorialManager.Instance.HideTutorial();
			break;
			
			case "ResetGameData":
				SaveHackCheck.Instance.ResetGameData();
			break;
			
			case "ClosePreclose":
				PropertyManager.Instance.TogglePrecloseScreen(false);
			break;
			
			case "RateGame":
				// The store link scheme depends on IsGPlay, and both schemes take the bundle ID.
				Application.OpenURL((PropertyManager.Instance.IsGPlay() ? "market://details?id=" : "amzn://apps/android?p=") + PropertyManager.Instance.BundleID);
			break;
			
			case "QuitGame":
				Application.Quit();
			break;
		} // End  switch (Command) {
	} // End void OnClick () {
}
