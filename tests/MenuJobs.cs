// One short test a job of the garage side, driven as a player would: the garage in MenuJobs, the
// back key, adverts, sound, stats, help, save check and developer screen in MenuServiceJobs.
using System.IO;
using UnityEngine;
using Xunit;

public class MenuJobs : Session
{
	[Fact]
	public void Launch_ShowsLoadingThenRootMenu_CountsLaunches_AndPaysANewDay()
	{
		// Starting the host directly, without stepping frames, lets the loading overlay and its
		// percent be read before they go.
		Game.Start(Save);
		Assert.Contains("LoadingOverlay", Game.Screen());
		Assert.Matches(@"LoadingPercent: \d+%", Game.Screen());
		// After 60 frames (three seconds), the root menu has replaced the loading overlay.
		Game.Frames(60);
		Assert.Contains("TopDock_Root", Game.Screen());
		Assert.DoesNotContain("LoadingOverlay", Game.Screen());
		UISpriteData stripes = EngineHost.Find("LoadingStripes", true).GetComponent<UISprite>().GetAtlasSprite();
		Assert.InRange(stripes.x, 0, stripes.width - 1); // scrolled within its own tile
		Assert.Equal(1, PropertyManager.Instance.TotalAppLaunches);

		// With the last launch three days back, the next launch counts 2, pays the 3000 new-day
		// bonus and shows the welcome-back message.
		PlayerPrefs.SetInt("LastLaunchTimestamp", PropertyManager.Instance.GetNowTimestamp() - 3 * 86400);
		Restart();
		Assert.Equal(2, PropertyManager.Instance.TotalAppLaunches);
		Assert.Equal(3000, CreditsManager.Instance.GetCreditBalance());
		Assert.Contains("Welcome back!", Game.Screen());
	}

	[Fact]
	public void Menus_SwapAllFourDocks_MoveTheCamera_AndFillTheTopDock()
	{
		Start();
		Vector3 before = CameraMenuMovement.Instance.transform.position;
		// The tutorial shown on the first visit to the main menu is closed before going to
		// Options.
		string s = Tap("GoMainMenu", "CloseIngameTutorial", "GoOptions");
		// The screen text lists the four docks brought up, and all four are Options panels.
		Assert.Contains("up: TopDock_Options, BottomDock_Options, LeftDock_Options, RightDock_Options", s);
		Assert.Contains("ScreenName: Options", s);
		// The menu camera moves when the screen changes.
		Assert.NotEqual(before, CameraMenuMovement.Instance.transform.position);
		s = Tap("GoCheats");
		Assert.Contains("ScreenName: Developer Cheat Menu", s);
		s = Tap("GoMainMenu", "GoStats");
		Assert.Contains("RightDock_Stats", s);
		s = Tap("GoMainMenu");
		// With no vehicle, the top dock shows 0 credits and the no-vehicle text.
		Assert.Contains("Credits: 0 CR", s);
		Assert.Contains("CurrentVehicle: You aren't in a vehicle!", s);
		s = Tap("GoRootMenu");
		Assert.Contains("TopDock_Root, BottomDock_Root, LeftDock_Root, RightDock_Root", s);
	}

	[Fact]
	public void BuyVehicle_ListShowsPrices_BrowsingShowsDetails_TooDearIsRefused()
	{
		Start();
		string s = Tap("GoMainMenu", "GoVehiclePurchase");
		// Prices are formatted with separators, and a zero price shows as Free.
		Assert.Contains("PriceLabel: Free", s);
		Assert.Contains("PriceLabel: 25,000 cr", s);
		s = Tap("Vehicle Icon 1");
		Assert.Contains("VehicleName: Interceptor", s);
		Assert.Contains("VehiclePrice: 25000", s);
		Assert.Contains("Acceleration: 55", s);
		s = Tap("PurchaseVehicle");
		// A balance of 0 cannot pay 25,000, so vehicle 1 stays unowned.
		Assert.Contains("Not enough credits!", s);
		Assert.False(VehicleManager.Instance.CheckPlayerOwnsVehicle(1));
		CreditsManager.Instance.AddCredits(30000);
		s = Tap("HideAfterUnitAdMsg", "PurchaseVehicle");
		Assert.Contains("SmallPopTitle: Purchased!", s);
		Assert.Contains("VehiclePrice: Owned!", s);
		Assert.True(VehicleManager.Instance.CheckPlayerOwnsVehicle(1));
		// 30,000 less 25,000 leaves 5,000.
		Assert.Equal(5000, CreditsManager.Instance.GetCreditBalance());
		VehicleTableHandler row = VehicleTableManager.Instance.SelfTable.transform.GetChild(1).GetComponent<VehicleTableHandler>();
		// Earned stars are drawn at alpha 1 and the rest at 0.2, with disabled stars counted as 0.
		Assert.Equal(new[] { 1f, 1f, 1f, .2f, .2f }, row.Stars.ConvertAll(star => star.enabled ? star.alpha : 0f)); // three stars
	}

	[Fact]
	public void UseVehicle_MakesItCurrent_SavesIt_AndLiftsTheMenuLocks()
	{
		Start();
		Tap("GoMainMenu");
		// The play button stays locked until a vehicle is equipped.
		Assert.Contains("Menu_PlayLock", Game.Screen());
		// Vehicle 0 is free, so it can be bought with no credits and then equipped.
		string s = Tap("GoVehiclePurchase", "Vehicle Icon 0", "PurchaseVehicle", "EquipVehicle");
		Assert.Contains("CurrentVehicle: Chavy Campero", s);
		s = Tap("DockButton");
		Assert.DoesNotContain("Menu_PlayLock", s);
		Assert.DoesNotContain("Menu_UpgradesLock", s);
		Restart();
		// The equipped vehicle is saved and reloaded after a restart.
		Assert.Equal(0, VehicleManager.Instance.CurrentVehicle);
		Assert.True(VehicleManager.Instance.CheckPlayerHasEquiped(0));
	}

	[Fact]
	public void Upgrade_PreviewComparesStats_BuysAndFitsTheFreeSiren_AndGoesBack()
	{
		WithCar();
		string s = Tap("GoVehicleUpgrades", "Upgrade Icon 03");
		// Inside a category the dock button reads Back instead of Main Menu.
		Assert.Contains("DockButton: Back", s);
		s = Tap("Upgrade Icon 01");
		Assert.Matches(@"AccelerationChange: [+-]\d+%", s);
		// Every item on every car is marked owned except the free siren on car 0, so buying the
		// siren completes the full set.
		ItemManager.Instance.ItemInfo.ForEach(car => car.ForEach(i => i.IsOwned = true));
		ItemManager.Instance.ItemInfo[0][UpgradesTableManager.Instance.GetItemUID(4, 0)].IsOwned = false; // the free siren: the last upgrade missing
		s = Tap("Upgrade Icon 00", "PurchaseItem");
		Assert.Contains("ItemPrice: Owned!", s);
		Assert.True(PropertyManager.Instance.HasCompletedAchievement[43]); // every upgrade on every car
		// Fitting the siren turns on the car's siren lights.
		s = Tap("EquipItem");
		Assert.Equal(0, ItemManager.Instance.GetEquippedFromCat((int)ItemManager.Category.Sirens, 0));
		Assert.True(VehicleSetupManager.Instance.CurrentCarHandler.SirenLights[0].activeSelf);
		s = Tap("DockButton");
		Assert.Contains("DockButton: Main Menu", s);
		// Back returns to the category list at category 0.
		Assert.Equal(0, UpgradesTableManager.Instance.CurrentCategory);
		Restart();
		// The fitted siren is saved across a restart.
		Assert.True(ItemManager.Instance.CheckPlayerHasEquiped(0, UpgradesTableManager.Instance.GetItemUID(4, 0)));
	}
}

public class MenuServiceJobs : Session
{
	[Fact]
	public void BackKey_OpensPreClose_AndTheBackWindowButtonsCloseQuitOrRate()
	{
		Start();
		// Escape opens the pre-close window, which pauses the game with a time scale of 0.
		Game.Run("key Escape");
		Assert.Contains("PreCloseScreen", Game.Screen());
		Assert.True(Backscreen_Manager.Instance.windowState);
		Assert.Equal(0f, Time.timeScale);
		// Choosing No closes the window and unpauses.
		string s = Tap("BackscreenNo", "ClosePreclose");
		Assert.DoesNotContain("PreCloseScreen", s);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(PropertyManager.Instance.IsPaused);
		StringWriter log = new StringWriter();
		// The engine log is captured so that the rate button's OpenURL call can be read.
		EngineHost.Log = log;
		Tap("GoMainMenu");
		Game.Run("key Escape");
		Tap("BackscreenRate");
		// The rate button opens the store page for the game's bundle ID.
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=" + PropertyManager.Instance.BundleID, log.ToString());
		// QuitGame is sent through the console, and the host records the quit request.
		Game.Run("tap QuitGame");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void RewardedAdvert_PaysCredits_UntilTheDailyCap()
	{
		Start();
		string s = Tap("GoMainMenu", "CloseIngameTutorial", "ShowUnityAd");
		Assert.Contains("Credits rewarded!", s);
		// Each advert pays 250 and ten are allowed; the message counts those left.
		Assert.Contains("You can watch 9 more adverts today!", s);
		Assert.Equal(250, CreditsManager.Instance.GetCreditBalance());
		// Nine more adverts use up the ten.
		for (int i = 0; i < 9; i++) Tap("HideAfterUnitAdMsg", "ShowUnityAd");
		s = Tap("HideAfterUnitAdMsg", "ShowUnityAd");
		Assert.Contains("Maximum rewards today!", s);
		// The countdown reads twelve hours or just under, depending on how much time has passed
		// since the cap was reached.
		Assert.Matches(@"Check back in (12 hours 0|11 hours 5\d) minutes", s);
		// Ten adverts at 250 each make 2500.
		Assert.Equal(2500, CreditsManager.Instance.GetCreditBalance());
	}

	[Fact]
	public void Sound_MuteAndUnmuteAll_IsSavedAndNotified()
	{
		Start();
		string s = Tap("GoMainMenu", "CloseIngameTutorial", "ToggleSound");
		Assert.Contains("Audio Muted!", s);
		// Muting silences the menu music and is saved, so it is still muted after a restart.
		Assert.True(SoundManager.Instance.MenuMusic.mute);
		Restart();
		Assert.True(SoundManager.Instance.AudioMuted);
		// Unmuting also works from the upgrades screen.
		s = Tap("GoMainMenu", "GoVehicleUpgrades", "HideAfterUnitAdMsg", "ToggleSound");
		Assert.Contains("Audio Unmuted!", s);
		Assert.False(SoundManager.Instance.MenuMusic.mute);
	}

	[Fact]
	public void Stats_ShowEveryStatistic_AndAchievementsEarnedOrNot_UnlockingPays()
	{
		Start();
		string s = Tap("GoMainMenu", "CloseIngameTutorial", "GoStats");
		Assert.Contains("TotalLaunches: 1", s);
		// With no mission completed, the fastest time shows ???.
		Assert.Contains("FastestMissionCompletion: ???", s);
		Assert.Contains("Achievement3: 10 Minutes! (1,000 CR)", s);
		// 600 s of play time reaches the ten-minute achievement, which pays 1,000 within a few
		// frames.
		PropertyManager.Instance.TotalPlayTime = 600f;
		Game.Frames(5);
		Assert.Contains("Achievement Unlocked!", Game.Screen());
		Assert.Equal(1000, CreditsManager.Instance.GetCreditBalance());
		s = Tap("HideAfterUnitAdMsg", "GoMainMenu", "GoStats");
		Assert.Contains("Achievement3Info: Already earned!", s);
		// The play time is a duration: a time zone must not shift it.
		string tz = System.Environment.GetEnvironmentVariable("TZ");
		// This zone is 5 h 30 m ahead of UTC, so formatting the duration as a local time would
		// show 5h 40m instead of 0h 10m.
		System.Environment.SetEnvironmentVariable("TZ", "Asia/Kolkata");
		System.TimeZoneInfo.ClearCachedData();
		Game.Frames(1);
		s = Game.Screen();
		// TZ is restored before the assert, so a failed match does not leave the zone changed.
		System.Environment.SetEnvironmentVariable("TZ", tz);
		System.TimeZoneInfo.ClearCachedData();
		Assert.Matches(@"TotalPlayTime: 0h 10m \ds", s);
	}

	[Fact]
	public void HelpScreen_ShowsAndHides_TutorialsShowOnceInOrder_JHides()
	{
		Start();
		string s = Tap("GoMainMenu");
		Assert.Contains("TutorialBlock0", s);
		Game.Run("key J");
		Assert.DoesNotContain("TutorialOverlay", Game.Screen());
		s = Tap("GoRootMenu", "GoMainMenu");
		Assert.DoesNotContain("TutorialOverlay", s);
		s = Tap("Help");
		Assert.Contains("HelpTitle: Main Menu", s);
		s = Tap("CloseHelp");
		Assert.DoesNotContain("HelpScreen", s);
		s = Tap("GoVehiclePurchase");
		Assert.Contains("TutorialBlock1", s);
		Assert.True(TutorialManager.Instance.VehUIDC.DragLocked);
	}

	[Fact]
	public void SaveIntegrity_ATamperedSaveShowsTheResetScreen_AndResetRestoresDefaults()
	{
		Start();
		// One advert leaves 250 credits in the save, which is the value edited below.
		Tap("GoMainMenu", "ShowUnityAd");
		Game.Run("quit");
		string prefs = Path.Combine(Save, "PlayerPrefs.txt");
		File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("Credits\t250", "Credits\t999999"));
		Start();
		Assert.Contains("SaveHackScreen", Game.Screen());
		// The edited balance is still loaded; the save is marked only by the reset screen.
		Assert.Equal(999999, CreditsManager.Instance.GetCreditBalance());
		PropertyManager pm = PropertyManager.Instance;
		pm.TotalMissionsAttempted = pm.TotalGreenMissionsCompleted = pm.TotalOrangeMissionsCompleted = pm.TotalBonusCoinsCollected = 1;
		pm.TotalDriftTime = pm.TotalJumpTime = 1f;
		// Nineteen passes in a row leave the count one short of twenty.
		for (int i = 0; i < 19; i++) pm.IncMissionsPassedWithoutFail();
		string s = Tap("ResetGameData");
		Assert.DoesNotContain("SaveHackScreen", s);
		Assert.Equal(0, CreditsManager.Instance.GetCreditBalance());
		// After the reset the launch count reads 1.
		Assert.Equal(1, PropertyManager.Instance.TotalAppLaunches);
		Assert.Contains("MissionsPassedFailed: 0/0", Tap("GoMainMenu", "CloseIngameTutorial", "GoStats"));
		// All the counters set above are zeroed.
		Assert.Equal(0, pm.TotalGreenMissionsCompleted + pm.TotalOrangeMissionsCompleted + pm.TotalBonusCoinsCollected);
		Assert.Equal(0f, pm.TotalDriftTime + pm.TotalJumpTime);
		pm.IncMissionsPassedWithoutFail();
		Assert.False(pm.HasCompletedAchievement[26]); // twenty in a row counts from the reset
		Restart();
		// After the reset, the save passes the check on the next launch.
		Assert.DoesNotContain("SaveHackScreen", Game.Screen());
	}

	[Fact]
	public void Developer_CheatCredits_Toggles_ReturnToUpgrades_AndDebugLabels()
	{
		WithCar();
		// The developer menu's credit cheat shows on the top dock as 100,000, and the FPS counter
		// appears.
		string s = Tap("GoOptions", "GoCheats", "GiveCredits100000");
		Assert.Contains("Credits: 100,000 CR", s);
		Assert.Contains("FPSCount", s);
		bool ai = VehicleSetupManager.Instance.isAIEnabled;
		Tap("ToggleAI", "ToggleAICam");
		// The two toggles flip AI driving and show the AI camera.
		Assert.NotEqual(ai, VehicleSetupManager.Instance.isAIEnabled);
		Assert.True(ScreenManager.Instance.AICamera.activeSelf);
		// Clearing, giving 1,000 and clearing again leaves 0, and ReturnUpgrades goes straight to
		// the upgrades screen.
		s = Tap("ClearCredits", "GiveCredits1000", "ClearCredits", "ReturnUpgrades");
		Assert.Equal(0, CreditsManager.Instance.GetCreditBalance());
		Assert.Contains("TopDock_VehicleUpgrades", s);
		s = Tap("DockButton", "GoRootMenu");
		// The root screen shows the debug version label.
		Assert.Contains("DebugVersion: Debug mode [v 1.0.0]", s);
	}
}
