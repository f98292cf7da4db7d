// One short test a job of the garage side (jobs 1-5 and 13-19), driven as a player would.
using UnityEngine;
using Xunit;

public class MenuJobs : Session
{
	[Fact]
	public void Launch_ShowsLoadingThenRootMenu_CountsLaunches_AndPaysANewDay()
	{
		Game.Start(Save);
		Assert.Contains("LoadingOverlay", Game.Screen());
		Assert.Matches(@"LoadingPercent: \d+%", Game.Screen());
		Game.Frames(60);
		Assert.Contains("TopDock_Root", Game.Screen());
		Assert.DoesNotContain("LoadingOverlay", Game.Screen());
		Assert.Equal(1, PropertyManager.Instance.TotalAppLaunches);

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
		string s = Tap("GoMainMenu", "CloseIngameTutorial", "GoOptions");
		Assert.Contains("up: TopDock_Options, BottomDock_Options, LeftDock_Options, RightDock_Options", s);
		Assert.Contains("ScreenName: Options", s);
		Assert.NotEqual(before, CameraMenuMovement.Instance.transform.position);
		s = Tap("GoCheats");
		Assert.Contains("ScreenName: Developer Cheat Menu", s);
		s = Tap("GoMainMenu", "GoStats");
		Assert.Contains("RightDock_Stats", s);
		s = Tap("GoMainMenu");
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
		Assert.Contains("PriceLabel: Free", s);
		Assert.Contains("PriceLabel: 25,000 cr", s);
		s = Tap("Vehicle Icon 1");
		Assert.Contains("VehicleName: Interceptor", s);
		Assert.Contains("VehiclePrice: 25000", s);
		s = Tap("PurchaseVehicle");
		Assert.Contains("Not enough credits!", s);
		Assert.False(VehicleManager.Instance.CheckPlayerOwnsVehicle(1));
		s = Tap("HideAfterUnitAdMsg", "Vehicle Icon 0", "PurchaseVehicle");
		Assert.Contains("SmallPopTitle: Purchased!", s);
		Assert.Contains("VehiclePrice: Owned!", s);
		Assert.True(VehicleManager.Instance.CheckPlayerOwnsVehicle(0));
	}

	[Fact]
	public void UseVehicle_MakesItCurrent_SavesIt_AndLiftsTheMenuLocks()
	{
		Start();
		Tap("GoMainMenu");
		Assert.Contains("Menu_PlayLock", Game.Screen());
		string s = Tap("GoVehiclePurchase", "Vehicle Icon 0", "PurchaseVehicle", "EquipVehicle");
		Assert.Contains("CurrentVehicle: Chavy Campero", s);
		s = Tap("DockButton");
		Assert.DoesNotContain("Menu_PlayLock", s);
		Assert.DoesNotContain("Menu_UpgradesLock", s);
		Restart();
		Assert.Equal(0, VehicleManager.Instance.CurrentVehicle);
		Assert.True(VehicleManager.Instance.CheckPlayerHasEquiped(0));
	}

	[Fact]
	public void Upgrade_PreviewComparesStats_BuysAndFitsTheFreeSiren_AndGoesBack()
	{
		WithCar();
		string s = Tap("GoVehicleUpgrades", "Upgrade Icon 03");
		Assert.Contains("DockButton: Back", s);
		s = Tap("Upgrade Icon 01");
		Assert.Matches(@"AccelerationChange: [+-]\d+%", s);
		s = Tap("Upgrade Icon 00", "PurchaseItem");
		Assert.Contains("ItemPrice: Owned!", s);
		s = Tap("EquipItem");
		Assert.Equal(0, ItemManager.Instance.GetEquippedFromCat((int)ItemManager.Category.Sirens, 0));
		Assert.True(VehicleSetupManager.Instance.CurrentCarHandler.SirenLights[0].activeSelf);
		s = Tap("DockButton");
		Assert.Contains("DockButton: Main Menu", s);
		Assert.Equal(0, UpgradesTableManager.Instance.CurrentCategory);
		Restart();
		Assert.True(ItemManager.Instance.CheckPlayerHasEquiped(0, UpgradesTableManager.Instance.GetItemUID(4, 0)));
	}
}
