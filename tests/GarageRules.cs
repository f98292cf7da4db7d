// The rules and error paths the garage-side jobs rest on, through the scene the host builds.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// Save edits go through the PlayerPrefs.txt file under Save, which holds one tab-separated entry
/// per line. Each edit is made between a quit and a new Start.
/// </summary>
public class SaveRules : Session
{
	[Fact]
	public void SaveCheck_HashCoversTheMoneyAndInventoryKeysOnly_AndBlocksSavingUntilReset()
	{
		Start();
		Game.Run("quit");
		string prefs = Path.Combine(Save, "PlayerPrefs.txt");
		// TotalAppLaunches is not among the hashed keys, so raising it from 1 to 7 leaves the
		// check passing, and the next launch counts 8.
		File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("TotalAppLaunches\t1", "TotalAppLaunches\t7"));
		Start();
		Assert.DoesNotContain("SaveHackScreen", Game.Screen());
		Assert.Equal(8, PropertyManager.Instance.TotalAppLaunches);

		Game.Run("quit");
		// Appending an int entry for CurrentVehicle changes a hashed inventory key, so the next
		// launch shows the reset screen.
		File.AppendAllText(prefs, "i\tCurrentVehicle\t2\n");
		Start();
		Assert.Contains("SaveHackScreen", Game.Screen());
		CreditsManager.Instance.AddCredits(500);
		// While the save is flagged, earned credits stay in memory but are not written, so the
		// stored value remains 0.
		Assert.Equal(0, PlayerPrefs.GetInt("Credits", 0));
		SaveHackCheck.Instance.ResetGameData();
		CreditsManager.Instance.AddCredits(500);
		// After the reset, saving resumes and the same 500 credits are stored.
		Assert.Equal(500, PlayerPrefs.GetInt("Credits", 0));
		// The reset also clears the current vehicle to -1.
		Assert.Equal(-1, VehicleManager.Instance.CurrentVehicle);
	}

	[Fact]
	public void VehicleAndItemSaves_RoundTrip_AndResizeToTheCatalogue()
	{
		WithSiren();
		// Dropping vehicle 2, the item lists of cars 1 and 2, and car 0's last item gives saves
		// that are shorter than the catalogue.
		VehicleManager.Instance.VehicleInfo.RemoveAt(2);
		VehicleManager.Instance.SaveVehicles();
		ItemManager.Instance.ItemInfo.RemoveRange(1, 2);
		ItemManager.Instance.ItemInfo[0].RemoveAt(ItemManager.Instance.ItemInfo[0].Count - 1);
		ItemManager.Instance.SaveItems();
		Restart();
		// On load the vehicle list grows back to three entries: car 0 keeps its equipped state,
		// and vehicle 2 returns unowned.
		Assert.Equal(3, VehicleManager.Instance.VehicleInfo.Count);
		Assert.True(VehicleManager.Instance.CheckPlayerHasEquiped(0));
		Assert.False(VehicleManager.Instance.CheckPlayerOwnsVehicle(2));
		int siren = UpgradesTableManager.Instance.GetItemUID(4, 0);
		// The siren equipped on car 0 survives the round trip.
		Assert.True(ItemManager.Instance.CheckPlayerHasEquiped(0, siren));
		Assert.False(ItemManager.Instance.CheckPlayerOwnsItem(2, siren));
		// The re-added car's entries start unowned, with the wheel category at index 0.
		Assert.Equal(0, ItemManager.Instance.GetEquippedFromCat((int)ItemManager.Category.Wheels, 2));
		// Car 0's shortened list and car 2's new list are both sized to match each other again.
		Assert.Equal(ItemManager.Instance.ItemInfo[0].Count, ItemManager.Instance.ItemInfo[2].Count);
		Assert.Equal(1, ItemManager.Instance.GetTotalUpgradesPurchased());
	}

	[Fact]
	public void SavedData_OfAnotherType_IsRefusedByTheBinders()
	{
		Start();
		MemoryStream m = new MemoryStream();
		// A List<string> is not one of the saved types, so both loaders' binders must refuse it
		// with a SerializationException.
		new BinaryFormatter().Serialize(m, new List<string> { "x" });
		PlayerPrefs.SetString("SavedVehicles", System.Convert.ToBase64String(m.ToArray()));
		PlayerPrefs.SetString("SavedInventory", System.Convert.ToBase64String(m.ToArray()));
		Assert.Throws<SerializationException>(() => VehicleManager.Instance.LoadVehicles());
		Assert.Throws<SerializationException>(() => ItemManager.Instance.LoadItems());
	}
}

public class PurchaseRules : Session
{
	[Fact]
	public void Purchases_AreRefusedWithoutCredits_AndUnownedItemsOrVehiclesCannotBeEquipped()
	{
		WithCar();
		// Item 2 of category 1 costs more than the balance WithCar leaves, so the purchase is
		// refused with a message.
		int dear = UpgradesTableManager.Instance.GetItemUID(1, 2);
		ItemManager.Instance.PurchaseItem(0, dear);
		Game.Frames(5);
		Assert.Contains("Not enough credits!", Game.Screen());
		Assert.False(ItemManager.Instance.CheckPlayerOwnsItem(0, dear));
		// Equipping an item that is not owned changes nothing.
		ItemManager.Instance.EquipItem(0, dear);
		Assert.False(ItemManager.Instance.CheckPlayerHasEquiped(0, dear));
		// Likewise, an unowned vehicle is not made current, and vehicle 0 stays current.
		VehicleManager.Instance.EquipVehicle(2);
		Assert.Equal(0, VehicleManager.Instance.CurrentVehicle);
	}

	[Fact]
	public void ItemPrices_ScaleWithTheCarsStars_AndEquippingReplacesTheCategorysItem()
	{
		WithCar();
		CreditsManager.Instance.AddCredits(1000000);
		int w1 = UpgradesTableManager.Instance.GetItemUID(1, 1), w2 = UpgradesTableManager.Instance.GetItemUID(1, 2);
		// This is the table's base price; on car 0 the price is not scaled, as the next assert
		// shows.
		int basePrice = UpgradesTableManager.Instance.UpgradeIcons[1].get[1].Price;
		Assert.Equal(basePrice, UpgradesTableManager.Instance.GetItemPrice(w1));
		// The taps open the upgrades screen and preview w1, the item bought below. The preview's
		// stat change shows on the left dock before buying.
		string screen = Tap("GoVehicleUpgrades", "Upgrade Icon 00", "Upgrade Icon 01");
		Assert.Contains("Handling: 46 +6", screen); // the left dock's bars show the preview's change
		Tap("PurchaseItem", "EquipItem");
		// Exactly the base price is taken.
		Assert.Equal(1000000 - basePrice, CreditsManager.Instance.GetCreditBalance());
		Assert.Equal(1, ItemManager.Instance.GetEquippedFromCat((int)ItemManager.Category.Wheels, 0));
		// Equipping w1 unequips item 0 of the same category, so only one item per category is
		// fitted.
		Assert.False(ItemManager.Instance.CheckPlayerHasEquiped(0, UpgradesTableManager.Instance.GetItemUID(1, 0)));
		// The wheel material now uses texture 1, matching the fitted wheels' index.
		Assert.Same(VehicleSetupManager.Instance.WheelTextures[1], VehicleSetupManager.Instance.WheelMaterial.mainTexture);
		Assert.Equal(UpgradesTableManager.Instance.GetItemMaxSpeed(w1), ItemManager.Instance.GetEquipedMaxSpeed(0));
		VehicleManager.Instance.CurrentVehicle = 2; // five stars: price times three
		// On vehicle 2, w2 costs its table price times three.
		Assert.Equal(3 * UpgradesTableManager.Instance.UpgradeIcons[1].get[2].Price, UpgradesTableManager.Instance.GetItemPrice(w2));
	}
}

public class PropertyRules : Session
{
	[Fact]
	public void AchievementThresholds_UnlockOnceAtTheirCounts()
	{
		Start();
		// Fourteen coins are one short of the threshold; the fifteenth unlocks achievement 1 and
		// pays 500.
		for (int i = 0; i < 14; i++) PropertyManager.Instance.IncTotalBonusCoins();
		Assert.False(PropertyManager.Instance.HasCompletedAchievement[1]);
		PropertyManager.Instance.IncTotalBonusCoins();
		Assert.True(PropertyManager.Instance.HasCompletedAchievement[1]);
		Assert.Equal(500, CreditsManager.Instance.GetCreditBalance());
		PropertyManager.Instance.UnlockAchievement(1);
		// Unlocking the achievement again pays nothing more.
		Assert.Equal(500, CreditsManager.Instance.GetCreditBalance());
		PropertyManager.Instance.IncTotalJumpTime(1000f);
		Assert.True(PropertyManager.Instance.HasCompletedAchievement[38]);
		// 1000 s of jump time reaches achievement 38 but not 41, and half a second more reaches
		// 41.
		Assert.False(PropertyManager.Instance.HasCompletedAchievement[41]);
		PropertyManager.Instance.IncTotalJumpTime(0.5f);
		Assert.True(PropertyManager.Instance.HasCompletedAchievement[41]);
		Restart();
		// Unlocked achievements are saved across a restart.
		Assert.True(PropertyManager.Instance.HasCompletedAchievement[41]);
	}

	[Theory]
	[InlineData(0, null)]
	[InlineData(30, "You missed your play of the day bonus yesterday!")]
	[InlineData(24 * 40, "You haven't played in a long time and have missed a lot of rewards!")]
	public void PlayOfTheDay_PaysOnANewDay_WithAMessageByTheTimeAway(int hoursAway, string message)
	{
		Start();
		// Timestamps are in seconds, so hoursAway * 3600 moves the last launch back that many
		// hours. A value of 0 stays on the same day and pays nothing, while 30 h and 40 days each
		// pay 3000 with their own message.
		PlayerPrefs.SetInt("LastLaunchTimestamp", PropertyManager.Instance.GetNowTimestamp() - hoursAway * 3600);
		Restart();
		Assert.Equal(message == null ? 0 : 3000, CreditsManager.Instance.GetCreditBalance());
		if (message != null) Assert.Contains(message, Game.Screen());
	}

	// Both dates are UTC: a zone on another date than UTC's must not pay every start.
	[Fact]
	public void PlayOfTheDay_InAZoneOnAnotherDate_PaysOncePerUtcDay()
	{
		string tz = System.Environment.GetEnvironmentVariable("TZ");
		// Etc zone names carry an inverted sign. After UTC noon, Etc/GMT-14 (UTC+14) is already on
		// the next date; before noon, Etc/GMT+12 (UTC-12) is still on the previous one. Either way
		// the local date differs from UTC's.
		System.Environment.SetEnvironmentVariable("TZ", System.DateTime.UtcNow.Hour >= 12 ? "Etc/GMT-14" : "Etc/GMT+12");
		// ClearCachedData makes .NET read the changed TZ when it next looks up the local zone.
		System.TimeZoneInfo.ClearCachedData();
		try
		{
			Start();
			Restart();
			// A restart on the same UTC day pays nothing, even though the local date differs.
			Assert.Equal(0, CreditsManager.Instance.GetCreditBalance());
			// Going back 25 h puts the last launch on an earlier UTC day, so the next start pays
			// exactly once.
			PlayerPrefs.SetInt("LastLaunchTimestamp", PropertyManager.Instance.GetNowTimestamp() - 25 * 3600);
			Restart();
			Assert.Equal(3000, CreditsManager.Instance.GetCreditBalance());
			Assert.Contains("You missed your play of the day bonus yesterday!", Game.Screen());
		}
		finally
		{
			// TZ is restored in finally so that a failed assert does not leave later tests in the
			// changed zone.
			System.Environment.SetEnvironmentVariable("TZ", tz);
			System.TimeZoneInfo.ClearCachedData();
		}
	}

	[Fact]
	public void SecondaryPause_RestoresThePauseBeforeIt()
	{
		Start();
		PropertyManager.Instance.PauseGame(true);
		// A secondary pause is stacked on top of the ordinary one.
		PropertyManager.Instance.PauseGame(true, true);
		PropertyManager.Instance.PauseGame(false, true);
		// Lifting the secondary pause restores the pause that held before it, so the game stays
		// paused.
		Assert.True(PropertyManager.Instance.IsPaused);
		PropertyManager.Instance.PauseGame(false);
		Assert.False(PropertyManager.Instance.IsPaused);
		// The ordinary unpause restores a time scale of 1.
		Assert.Equal(1f, Time.timeScale);
	}
}

public class AdvertAndTutorialRules : Session
{
	[Fact]
	public void AdvertCap_ComesBackAfterTwelveHours()
	{
		Start();
		// An AdLimit of 0 leaves no adverts.
		PlayerPrefs.SetInt("AdLimit", 0);
		// 43,000 s is short of twelve hours (43,200 s), so the cap holds and nothing is paid.
		PlayerPrefs.SetInt("LastAdTimestamp", PropertyManager.Instance.GetNowTimestamp() - 43000);
		UnityAdManager.Instance.ShowAdvert();
		Assert.Equal(0, CreditsManager.Instance.GetCreditBalance());
		// 43,300 s is past twelve hours, so the cap comes back: the advert pays 250 and uses one
		// of ten, leaving 9.
		PlayerPrefs.SetInt("LastAdTimestamp", PropertyManager.Instance.GetNowTimestamp() - 43300);
		UnityAdManager.Instance.ShowAdvert();
		Assert.Equal(250, CreditsManager.Instance.GetCreditBalance());
		Assert.Equal(9, PlayerPrefs.GetInt("AdLimit"));
	}

	[Fact]
	public void Tutorials_WaitForTutorialFour_AndADroppedOneStaysPending()
	{
		Start();
		TutorialManager t = TutorialManager.Instance;
		// Tutorial 6, asked for before tutorial 4 has been shown, does not show, and its flag
		// stays set.
		t.ShowTutorial(6);
		Assert.True(t.Tutorials[6]);
		t.ShowTutorial(0);
		// Asking for tutorial 1 while tutorial 0 is up drops it, and its flag also stays set.
		t.ShowTutorial(1);
		Assert.True(t.Tutorials[1]);
		t.HideTutorial();
		t.ShowTutorial(4);
		t.HideTutorial();
		// Once tutorial 4 has been shown and hidden, tutorial 6 shows. Its flag clears and is
		// saved as 0, which differs from the read's default of 1.
		t.ShowTutorial(6);
		Assert.False(t.Tutorials[6]);
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial_6", 1));
	}
}

public class DockRules : Session
{
	[Fact]
	public void Docks_HideTheOldPanelFirst_ThenShowTheNew_AndStatsWaitsForTheLeftDock()
	{
		Start();
		Tap("GoMainMenu", "CloseIngameTutorial");
		ScreenManager.Instance.SetScreen("Stats");
		// Right after SetScreen the bottom dock has swapped, while the top dock still shows the
		// menu.
		Assert.True(TopDockManager.Instance.TopDock_Menu.activeSelf);
		Assert.False(TopDockManager.Instance.TopDock_Stats.activeSelf);
		Assert.True(BottomDockManager.Instance.BottomDock_Stats.activeSelf);
		Assert.False(BottomDockManager.Instance.BottomDock_Menu.activeSelf);
		bool rightBeforeLeft = false;
		// Over 30 frames, the right stats panel must never be active before the left dock's tween
		// has completed.
		for (int i = 0; i < 30; i++)
		{
			Game.Frames(1);
			if (RightDockManager.Instance.RightDock_Stats.activeSelf && !LeftDockManager.Instance.LeftDock_Stats_Tween.GetComponent<SetPositionTween>().HasTweenCompleted) rightBeforeLeft = true;
		}
		Assert.False(rightBeforeLeft);
		// By the end of the 30 frames, every dock has swapped.
		Assert.True(RightDockManager.Instance.RightDock_Stats.activeSelf);
		Assert.True(TopDockManager.Instance.TopDock_Stats.activeSelf);
		Assert.False(TopDockManager.Instance.TopDock_Menu.activeSelf);
	}
}

/// <summary>
/// CarWheel is used on a bare GameObject, without the session's scene.
/// </summary>
public class WheelRules
{
	[Fact]
	public void GetSlope_InterpolatesBetweenSteps_AndGetValueIsItsInverse()
	{
		CarWheel w = new GameObject("w").AddComponent<CarWheel>();
		List<float> c = new List<float> { 1f, 2f, 4f };
		// The expected numbers fit c's entries placed at slopes 50, 100 and 150, with straight
		// lines between, read at the third argument divided by the second. A value of 3 lies
		// halfway from 2 to 4 and gives 125; 1 / 2 = 0.5 gives 25; 9 is past the last entry and
		// gives 150.
		Assert.Equal(125f, w.GetSlope(c, 1f, 3f), 3);
		Assert.Equal(25f, w.GetSlope(c, 2f, 1f), 3);
		Assert.Equal(150f, w.GetSlope(c, 1f, 9f), 3);
		foreach (float value in new[] { 1.6f, 3.6f })
			Assert.Equal(value * 2f, w.GetValue(c, w.GetSlope(c, 1f, value), 2f), 3);
		// Slope 110 lies a fifth of the way from 100 to 150, giving 2 + 0.2 * 2 = 2.4. Slope 200
		// is past the end and gives 4 * 2 = 8.
		Assert.Equal(2.4f, w.GetValue(c, 110f, 1f), 3);
		Assert.Equal(8f, w.GetValue(c, 200f, 2f), 3);
	}
}
