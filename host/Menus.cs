// The garage and menus of the scene: the managers in script execution order (services, then
// PropertyManager before UnityAdManager, SaveHackCheck last), the vehicle and upgrade catalogues,
// the garage, the menu camera, the four docks with their eight panels each, and the popups.
// City.Build runs afterwards and fills Setup's city fields and player cars.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the menu half of the scene in one pass. City.Build reads what this leaves behind: Setup,
/// the vehicle and upgrade tables, and the objects named "Turntable", "BottomDock_MainGame" and the
/// other docks. So those names and this call order must hold.
/// </summary>
public static class Menus
{
	// The garage's VehicleSetupManager; City.Build sets DriveStartTransform, DamageBar, the skyboxes
	// and one car per vehicle of the catalogue in Vehicles.
	public static VehicleSetupManager Setup;

	/// <summary>
	/// Components are added in the order the scripts need them. The Backscreen_Manager and
	/// SaveHackCheck comments give the two fixed points. Moving a manager across either of them
	/// changes which one acts first.
	/// </summary>
	public static void Build(Transform root)
	{
		// The service components sit together on one object, ahead of every manager.
		GameObject services = B.Obj("Services", root);
		services.AddComponent<GoogleAnalytics>();
		services.AddComponent<AdMob_Manager>();
		services.AddComponent<IAS_Manager>();
		services.AddComponent<DontDestroyOnLoad>();
		// Before PropertyManager: on Escape it slows time, then PropertyManager's pause stops it.
		B.Add<Backscreen_Manager>("Backscreen_Manager", root);

		// The app strings below are plain values handed to PropertyManager; nothing here reads
		// them back.
		PropertyManager pm = B.Add<PropertyManager>("PropertyManager", root);
		pm.BundleID = "com.example.policepatrol";
		pm.MoreGamesURLGPlay = "https://play.google.com/store/apps/developer?id=Example";
		pm.MoreGamesURLAmazon = "amzn://apps/android?s=com.example";
		pm.AppVersion = "1.0.0";
		pm.AppDate = "Build of 1 June 2015";
		pm.IsDebug = true; // keeps DebugHandler's version label
		// PreClose builds the back-key screen under PropertyManager's own object and stores it in
		// pm.PreCloseScreen.
		PreClose(pm);

		B.Add<CreditsManager>("CreditsManager", root);
		// Wire gives each empty component field of SoundManager a child of the same name carrying
		// that component. Each empty list of components gets three entries.
		B.Wire(B.Add<SoundManager>("SoundManager", root));
		B.Add<UnityAdManager>("UnityAdManager", root);

		// The one sprite entry is named "stripes", which is the name Loading's scrolling sprite
		// asks this atlas for.
		UIAtlas atlas = B.Add<UIAtlas>("MainAtlas", root);
		atlas.spriteList.Add(new UISpriteData { name = "stripes", width = 8 });
		UIFont font = B.Add<UIFont>("LabelFont", root);
		// Both tables get the same atlas and font, so their cloned icons draw from one set.
		VehicleTableManager vt = B.Add<VehicleTableManager>("VehicleTableManager", root);
		vt.MainAtlas = atlas;
		vt.LabelFont = font;
		// Catalogue order is the vehicle index. These three calls give commands SelectCar0 to
		// SelectCar2. City.Build makes one player car, Vehicle0 to Vehicle2, per entry.
		Car(vt, "Chavy Campero", 0, 1, 30, 35, 40, 30);
		Car(vt, "Interceptor", 25000, 3, 55, 60, 55, 50);
		Car(vt, "Pursuit Special", 80000, 5, 75, 80, 70, 75);
		// Upgrades must run before the wheel textures below, which count items in this table.
		UpgradesTableManager ut = B.Add<UpgradesTableManager>("UpgradesTableManager", root);
		ut.MainAtlas = atlas;
		ut.LabelFont = font;
		Upgrades(ut);
		B.Add<VehicleManager>("VehicleManager", root);
		B.Add<ItemManager>("ItemManager", root);

		// Setup is static so City.Build can reach the garage manager without searching for it.
		Setup = B.Add<VehicleSetupManager>("VehicleSetupManager", root);
		Setup.GarageInside = B.Obj("GarageInside", Setup.transform);
		// The name "Turntable" matters: City.Build finds it by name and parks every player car at
		// its position.
		B.Add<TurntableController>("Turntable", Setup.GarageInside.transform);
		B.Add<DebugDeleteOnPlay>("EditorCameraGuide", Setup.GarageInside.transform);
		Setup.MirrorCamera = B.Add<Camera>("MirrorCamera", Setup.transform);
		// One 1x1 texture per item of the Wheels category. The count comes from the upgrade table
		// filled above, so this loop would run zero times if it moved ahead of Upgrades(ut).
		Setup.WheelMaterial = new Material(Shader.Find("Diffuse")) { name = "Wheels" };
		for (int i = 0; i < ut.GetCategoryItemCount((int)ItemManager.Category.Wheels); i++) Setup.WheelTextures.Add(new Texture2D(1, 1));
		// Layer index n becomes the bit mask 1 << n; for layer 8 the mask is 256. City.Build puts
		// every part of each player car on this same "Player" layer.
		Setup.PlayerLayers = 1 << LayerMask.NameToLayer("Player");

		// The menu camera's target points must exist before ScreenManager and the docks that move
		// the camera between them.
		MenuCamera(root);
		ScreenManager sm = B.Add<ScreenManager>("ScreenManager", root);
		// AICamera is made as a panel, so it starts inactive and is listed in the screen print
		// whenever it is switched on.
		sm.AICamera = B.Panel("AICamera", sm.transform);
		sm.AICamera.AddComponent<Camera>();
		PreloadManager pl = B.Add<PreloadManager>("PreloadManager", root);
		// The four preload holders start inactive, as empty children of PreloadManager.
		foreach (string n in new[] { "PreloadVehicles", "PreloadEffects", "PreloadGarage", "PreloadInterface" })
			pl.PreloadObjects.Add(B.Obj(n, pl.transform, false));
		// The loading overlay uses the atlas made above for its stripes sprite.
		Loading(root, atlas);

		// The docks must be built before the tutorial, which takes the viewport cameras that
		// BottomDock assigns.
		Transform ui = B.Obj("UI", root).transform;
		TopDock(ui);
		BottomDock(ui, vt, ut);
		LeftDock(ui);
		RightDock(ui, pm);
		Popups(ui);
		TutorialManager tut = B.Add<TutorialManager>("TutorialManager", ui);
		// Popup returns the tween, not the panel. The overlay object is read back from the tween's
		// gameObject.
		tut.TutorialTween = Popup("TutorialOverlay", tut.transform);
		tut.TutorialOverlay = tut.TutorialTween.gameObject;
		Transform to = tut.TutorialOverlay.transform;
		tut.TutorialTitle = B.Label("TutorialTitle", to);
		tut.TutorialText = B.Label("TutorialText", to);
		Cmd("CloseIngameTutorial", to, "Tap to continue");
		// Fourteen blocks, each an inactive panel named by its index, so the screen print shows
		// which block is up.
		for (int i = 0; i < 14; i++) tut.OverlayBlocks.Add(B.Panel("TutorialBlock" + i, to));
		// These cameras were set in BottomDock; reading them earlier would give null.
		tut.VehUIDC = vt.ViewportCam;
		tut.UpgUIDC = ut.ViewportCam;

		// Last: its Awake may reset the save, which calls most managers above.
		SaveHackCheck shc = B.Add<SaveHackCheck>("SaveHackCheck", root);
		// The error screen is a panel, inactive until SaveHackCheck shows it.
		shc.SaveHackScreen = B.Panel("SaveHackScreen", shc.transform);
		Transform sh = shc.SaveHackScreen.transform;
		B.Label("SaveHackTitle", sh, "Save data error!");
		B.Label("SaveHackText", sh, "Your save data was changed outside of the game.\nReset it to carry on playing.");
		Cmd("ResetGameData", sh, "Reset game data");
	}

	/// <summary>
	/// Stars is a float, so half-star ratings fit. The stats are whole numbers that feed the left
	/// dock's stat bars.
	/// </summary>
	static void Car(VehicleTableManager vt, string label, int price, float stars, int accel, int speed, int handling, int strength)
	{
		// The command uses the count before the add, so the first car gets SelectCar0, the second
		// SelectCar1, and so on.
		vt.VehicleIcons.Add(new VehIconInfo { SpriteName = "", Label = label, Command = "SelectCar" + vt.VehicleIcons.Count, Price = price,
			StarRating = stars, AccelStat = accel, MaxSpStat = speed, HandlStat = handling, StrenStat = strength });
	}

	/// <summary>
	/// Entry i names category i + 1. It is used both for the category buttons (OpenWheels) and the
	/// item commands (SelectWheels0). The shown titles are separate, so "Exhaust" still maps to the
	/// command word "Acceleration".
	/// </summary>
	static readonly string[] Categories = { "Wheels", "Engine", "Acceleration", "Lights", "Windows", "Steering" };

	// Category 0 holds the six category buttons; categories 1-6 the items (prices before the
	// star-rating mark-up, stats as percent changes).
	static void Upgrades(UpgradesTableManager ut)
	{
		// These are the captions of the six category buttons, in the same order as Categories.
		string[] titles = { "Wheels", "Engine", "Exhaust", "Sirens", "Window Tint", "Steering" };
		// Slot 0 of UpgradeIcons holds the category buttons, not items.
		ut.UpgradeIcons.Add(new IconIDs());
		// Builds commands OpenWheels, OpenEngine, OpenAcceleration, OpenLights, OpenWindows and
		// OpenSteering.
		for (int i = 0; i < 6; i++) ut.UpgradeIcons[0].get.Add(new IconInfo { SpriteName = "", Label = titles[i], Command = "Open" + Categories[i] });
		// Categories must be filled in rising order with no gaps, because Item grows UpgradeIcons
		// by at most one slot a call.
		Item(ut, 1, "Stock Wheels", 0);
		// Sport Rims costs 1500, adds 2 to acceleration and 6 to handling, and leaves top speed
		// and strength unchanged.
		Item(ut, 1, "Sport Rims", 1500, 2, 0, 6, 0);
		Item(ut, 1, "Off-road Tyres", 4000, -3, -2, 10, 8);
		Item(ut, 2, "Tuned Engine", 3000, 6, 4, 0, 0);
		Item(ut, 2, "Turbo Engine", 8000, 12, 8, -2, 0);
		Item(ut, 2, "V8 Engine", 16000, 18, 14, -4, 2);
		Item(ut, 3, "Sport Exhaust", 0, 2, 1, 0, 0);
		Item(ut, 3, "Twin Exhaust", 3500, 5, 3, 0, 0);
		Item(ut, 3, "Race Exhaust", 9000, 9, 6, 0, -2);
		// City.Build fits one light bar per item in this category, so these three items give each
		// player car three bars.
		Item(ut, 4, "Blue Rotator", 0);
		Item(ut, 4, "Red & Blue Lightbar", 2500);
		Item(ut, 4, "LED Lightbar", 6000);
		Item(ut, 5, "Clear Glass", 0);
		Item(ut, 5, "Light Tint", 800);
		Item(ut, 5, "Limo Tint", 2000);
		Item(ut, 6, "Sport Steering", 2500, 0, 0, 6, 0);
		Item(ut, 6, "Quick Rack", 7000, 0, 0, 12, 0);
		Item(ut, 6, "Drift Steering", 12000, 0, 0, 16, -2);
	}

	/// <summary>
	/// The four stat arguments default to 0, so cosmetic items such as tints need only a price.
	/// </summary>
	static void Item(UpgradesTableManager ut, int cat, string label, int price, int accel = 0, int speed = 0, int handling = 0, int strength = 0)
	{
		// This adds at most one slot. Suppose Count is 2 and cat is 3: one slot is added, index 3
		// is still out of range, and the next line throws.
		if (ut.UpgradeIcons.Count <= cat) ut.UpgradeIcons.Add(new IconIDs());
		List<IconInfo> items = ut.UpgradeIcons[cat].get;
		// The index is the item count before the add. Sport Exhaust, the first item of category 3,
		// reads Categories[2] and gets SelectAcceleration0; Twin Exhaust gets SelectAcceleration1.
		items.Add(new IconInfo { SpriteName = "", Label = label, Command = "Select" + Categories[cat - 1] + items.Count, Price = price,
			AccelStat = accel, MaxSpStat = speed, HandlStat = handling, StrenStat = strength });
	}

	/// <summary>
	/// The camera and the target holder are both direct children of root, so the local positions of
	/// the targets match the camera's own local space.
	/// </summary>
	static void MenuCamera(Transform root)
	{
		CameraMenuMovement cam = B.Add<CameraMenuMovement>("MenuCamera", root);
		cam.gameObject.AddComponent<Camera>();
		Transform t = B.Obj("MenuCameraTargets", root).transform;
		// Each target is an empty child at a fixed offset. The camera is moved between them by
		// CameraMenuMovement.
		cam.MenuTargetPos = At("MenuTargetPos", t, 0f, 2f, -6f);
		cam.VehicleSelectTargetPos = At("VehicleSelectTargetPos", t, 3f, 2f, -5f);
		cam.VehicleUpgradeTargetPos = At("VehicleUpgradeTargetPos", t, -3f, 2f, -5f);
		cam.OptionsPos = At("OptionsPos", t, 0f, 6f, -9f);
		cam.WheelPos = At("WheelPos", t, 2f, 0.5f, -2f);
		cam.WindowPos = At("WindowPos", t, 1.5f, 1.5f, -1f);
		cam.SirenPos = At("SirenPos", t, 0f, 3f, -2f);
		cam.EnginePos = At("EnginePos", t, 0f, 1.5f, 3f);
		cam.ExhaustPos = At("ExhaustPos", t, 0.5f, 0.5f, -4f);
		cam.SteeringPos = At("SteeringPos", t, 0.4f, 1.2f, 0f);
		cam.DeveloperCheatPos = At("DeveloperCheatPos", t, 0f, 12f, -12f);
		// The camera starts on the menu target, so nothing moves on the first frame.
		cam.transform.localPosition = cam.MenuTargetPos.localPosition;
	}

	/// <summary>
	/// Creates a named marker at a local position and returns only its transform.
	/// </summary>
	static Transform At(string name, Transform parent, float x, float y, float z)
	{
		return B.Obj(name, parent, new Vector3(x, y, z)).transform;
	}

	/// <summary>
	/// The overlay is a panel, so it starts inactive until LoadingOverlayManager shows it.
	/// </summary>
	static void Loading(Transform root, UIAtlas atlas)
	{
		LoadingOverlayManager lo = B.Add<LoadingOverlayManager>("LoadingOverlayManager", root);
		lo.LoadingOverlay = B.Panel("LoadingOverlay", lo.transform);
		Transform ov = lo.LoadingOverlay.transform;
		B.Label("LoadingTitle", ov, "Loading");
		UILabel l = B.Label("LoadingAction", ov);
		// Each display script is added to its own label's object and given that label as
		// SelfLabel.
		lo.CurLoading = l.gameObject.AddComponent<ShowCurrentLoading>();
		lo.CurLoading.SelfLabel = l;
		l = B.Label("LoadingPercent", ov);
		lo.CurPercent = l.gameObject.AddComponent<ShowLoadingPercent>();
		lo.CurPercent.SelfLabel = l;
		l = B.Label("LoadingHint", ov);
		ShowRandomHint hint = l.gameObject.AddComponent<ShowRandomHint>();
		hint.SelfLabel = l;
		// These three lines are the whole hint pool that ShowRandomHint picks from.
		hint.HintMessages.AddRange(new[] { "Hint: fit a siren in the garage to clear the road ahead!",
			"Hint: green zones on your GPS are emergency calls, orange ones are police chases.",
			"Hint: drifting, jumps and two-wheel stunts earn extra credits!" });
		UISprite stripes = B.Add<UISprite>("LoadingStripes", ov);
		stripes.atlas = atlas;
		stripes.spriteName = "stripes";
		// UIScrollTiling sits on the stripes sprite, the one widget here drawn from the atlas.
		stripes.gameObject.AddComponent<UIScrollTiling>();
	}

	/// <summary>
	/// The top dock's panels come from Docks. The info strip is added alongside them, then Wire
	/// fills the tweens last.
	/// </summary>
	static void TopDock(Transform ui)
	{
		TopDockManager top = B.Add<TopDockManager>("TopDockManager", ui);
		// Every empty GameObject field named TopDock_ becomes an inactive panel named after the
		// field. That is how City.Build later finds "TopDock_MainGame".
		Docks(top, "TopDock_");
		// Credits, screen name, vehicle and stars stay up above whichever top panel is shown.
		GameObject info = B.Obj("TopDock_Info", top.transform);
		info.AddComponent<UISprite>();
		info.AddComponent<UISpriteBorder>();
		top.CreditsAmount = B.Label("Credits", info.transform);
		top.ScreenName = B.Label("ScreenName", info.transform);
		top.CurrentVehicle = B.Label("CurrentVehicle", info.transform);
		Sprites(top.Stars, "Star", info.transform, 5);
		// TopDock_Root exists only because Docks filled it above; this line must stay after that
		// call.
		Transform r = top.TopDock_Root.transform;
		top.GameNameLN1 = B.Label("GameNameLN1", r, "Police Patrol");
		top.GameNameLN2 = B.Label("GameNameLN2", r, "City Duty");
		// A splash that plays once over the root menu and switches itself off.
		GameObject splash = B.Obj("Splash", r);
		splash.AddComponent<UISprite>();
		TweenPosition st = splash.AddComponent<TweenPosition>();
		st.duration = 1.5f;
		// When the tween finishes, DisableSelf switches the splash off, so it plays once per
		// activation of the root panel.
		st.AddOnFinished(new EventDelegate(splash.AddComponent<DisableSelf>().SetActiveFalse));
		Cmd("ShowPauseScreen", top.TopDock_MainGame.transform, "Pause");
		// In-game only: SelfCarStarRating needs a current vehicle, which driving guarantees.
		UILabel stars = B.Label("VehicleStars", top.TopDock_MainGame.transform);
		stars.gameObject.AddComponent<SelfCarStarRating>().SelfLabel = stars;
		UILabel cr = B.Label("DriveCredits", top.TopDock_MainGame.transform);
		cr.gameObject.AddComponent<SelfCreditAmount>().SelfLabel = cr;
		// Wire finds each tween's panel through the field named without "_Tween". The panels from
		// Docks must already be in place, or that lookup yields null.
		B.Wire(top);
	}

	/// <summary>
	/// The prefix "" makes Docks fill every empty GameObject field, VehicleList and UpgradeList
	/// included, which this method uses below.
	/// </summary>
	static void BottomDock(Transform ui, VehicleTableManager vt, UpgradesTableManager ut)
	{
		BottomDockManager bot = B.Add<BottomDockManager>("BottomDockManager", ui);
		Docks(bot, "");
		Transform d = bot.BottomDock_Root.transform;
		// Several panels share button names (MoreGames, RateGame, GoMainMenu). A tap reaches the
		// first one that is active with an enabled collider, so which panel is up decides which
		// copy is hit.
		Cmd("GoMainMenu", d, "Start");
		Cmd("MoreGames", d, "More Games");
		Cmd("RateGame", d, "Rate");
		d = bot.BottomDock_Menu.transform;
		Cmd("GoOptions", d, "Options");
		Cmd("GoStats", d, "Stats");
		Cmd("ToggleSound", d, "Sound");
		Cmd("ShowUnityAd", d, "Free Credits");
		Cmd("MoreGames", d, "More Games");
		Cmd("GoRootMenu", d, "Back");
		d = bot.BottomDock_Options.transform;
		Cmd("GoMainMenu", d, "Main Menu");
		Cmd("ToggleSound", d, "Sound On/Off");
		Cmd("GoCheats", d, "Developer");
		Cmd("RateGame", d, "Rate");
		Cmd("MoreGames", d, "More Games");
		Cmd("GoMainMenu", bot.BottomDock_Stats.transform, "Main Menu");
		Cmd("GoMainMenu", bot.BottomDock_DeveloperCheat.transform, "Main Menu");
		Cmd("ReturnUpgrades", bot.BottomDock_DeveloperCheat.transform, "Upgrades");

		// The scrolling lists: a table of icons cloned from a prefab and the camera that views it.
		Transform vl = bot.VehicleList.transform;
		// The table and its draggable camera sit under the same list panel, where the table's
		// icons are generated.
		vt.SelfTable = B.Add<UITable>("VehicleTable", vl);
		vt.ViewportCam = B.Add<UIDraggableCamera>("VehicleCamera", vl);
		// Clearing the scroll bar on enable makes the list start from its left end each time it is
		// shown.
		vl.gameObject.AddComponent<ScrollResetOnEnable>().ScrollBar = B.Add<UIScrollBar>("VehicleScrollBar", vl);
		// Wire fills this manager's empty component fields, and gives each empty list three
		// entries.
		B.Wire(B.Add<vehicleSelectionManager>("vehicleSelectionManager", vl));
		// The prefab lives under the never-active Prefabs holder. Its clones become active once
		// they are parented elsewhere.
		GameObject icon = B.Prefab("VehicleIconTemplate");
		icon.AddComponent<UISprite>();
		icon.AddComponent<UIDragCamera>();
		VehicleTableHandler vh = icon.AddComponent<VehicleTableHandler>();
		// Stars is filled before Wire, so Wire sees a non-empty list and leaves it at five
		// sprites.
		Sprites(vh.Stars, "Star", icon.transform, 5);
		B.Wire(vh, 4); // Slots: owned, equipped, rental, armoured
		vt.IconTemplate = icon;
		// Both scroll buttons drive the vehicle camera assigned two lines above.
		Scrollers(bot.BottomDock_VehiclePurchase.transform, vt.ViewportCam);

		Transform ul = bot.UpgradeList.transform;
		ut.SelfTable = B.Add<UITable>("UpgradeTable", ul);
		// GenerateIcons finds this camera as an active child of the table's parent.
		ut.ViewportCam = B.Add<UIDraggableCamera>("UpgradeCamera", ul);
		ul.gameObject.AddComponent<TestScrollStuff>();
		icon = B.Prefab("UpgradeIconTemplate");
		icon.AddComponent<UISprite>();
		icon.AddComponent<UIDragCamera>();
		// Wire gives two entries per list field here, against four for vehicle icons.
		B.Wire(icon.AddComponent<UpgradesTableHandler>(), 2); // Slots: owned, equipped
		ut.IconTemplate = icon;
		Scrollers(bot.BottomDock_VehicleUpgrades.transform, ut.ViewportCam);
	}

	static void Scrollers(Transform parent, UIDraggableCamera cam)
	{
		// A zero y scale stops vertical dragging, leaving only the x movement.
		cam.scale = new Vector2(1f, 0f); // the list is one row: its camera moves only sideways
		// Each button's label has the button's own name but no collider, so a tap by that name
		// reaches the button.
		ClickableScroller s = B.Button<ClickableScroller>("ScrollLeft", parent, "<");
		s.DraggableCamera = cam;
		s.IsLeft = true;
		s = B.Button<ClickableScroller>("ScrollRight", parent, ">");
		s.DraggableCamera = cam;
		s.IsRight = true;
	}

	static void LeftDock(Transform ui)
	{
		LeftDockManager left = B.Add<LeftDockManager>("LeftDockManager", ui);
		// The purchase and upgrade screens share one panel: its stat bars and its main-menu/back
		// button serve both (tutorials 4 and 7), so it stays up between the two.
		left.LeftDock_VehiclePurchase = left.LeftDock_VehicleUpgrades = B.Panel("LeftDock_Garage", left.transform);
		Docks(left, "LeftDock_");
		Transform g = left.LeftDock_VehiclePurchase.transform;
		// This button has no caption of its own. The label added under it takes the same name, but
		// only the button has a collider, so only the button is tappable.
		left.DockButton = B.Button("DockButton", g).AddComponent<ButtonHandler>();
		left.DockButton.Command = "GoMainMenu";
		left.DockButtonLabel = B.Label("DockButton", left.DockButton.transform, "Main Menu");
		// The three stat lists are filled in step: index 0 is acceleration in each, then top
		// speed, handling and strength.
		foreach (string s in new[] { "Acceleration", "TopSpeed", "Handling", "Strength" })
		{
			left.StatChangeBars.Add(B.Add<UISprite>(s + "Change", g));
			left.StatBars.Add(B.Add<UISprite>(s + "Bar", g));
			left.StatLabels.Add(B.Label(s, g));
		}
		B.Label("DebugVersion", left.LeftDock_Root.transform).gameObject.AddComponent<DebugHandler>();
		Help(left.LeftDock_Menu.transform, "Main Menu", "Choose your patrol car, fit upgrades and head out onto the streets with Play.\n" +
			"Watch an advert for free credits, or check your records under Stats.");
		Help(left.LeftDock_Options.transform, "Options", "Turn the sound on or off, rate the game or find more games.");
		// Each label is named by the stat it asks for, so the screen print pairs the stat name
		// with its value.
		foreach (string s in new[] { "TotalPlayTime", "TotalLaunches", "TotalMilesDriven", "FullUpgradedVehicles", "UpgradesPurchased",
			"CarsPurchased", "TotalCarWrecks", "FastestMissionCompletion", "MissionsCompleted", "FastestSpeedDriven", "TotalCreditsEarned",
			"MissionsPassedFailed" })
		{
			UILabel l = B.Label(s, left.LeftDock_Stats.transform);
			GetStatValue v = l.gameObject.AddComponent<GetStatValue>();
			v.SelfLabel = l;
			v.StatRequest = s;
			// Only play time is refreshed every frame; every other stat keeps GetStatValue's
			// default update setting.
			if (s == "TotalPlayTime") v.UpdateCheck = GetStatValue.DoUpdate.OnUpdate;
		}
		Transform dev = left.LeftDock_DeveloperCheats.transform;
		B.Label("FPSInfo", dev).gameObject.AddComponent<FPSInfo>();
		UILabel fps = B.Label("FPSCount", dev);
		fps.gameObject.AddComponent<fpsCount>().textLabel = fps;
		B.Wire(left); // the tweens; RightDockManager waits on LeftDock_Stats' SetPositionTween
	}

	/// <summary>
	/// Every help button is named "Help"; only the panel that is up decides which one a tap
	/// reaches.
	/// </summary>
	static void Help(Transform parent, string title, string body)
	{
		HelpButtonHandler h = B.Button<HelpButtonHandler>("Help", parent, "?");
		h.HelpTitle = title;
		h.HelpBody = body;
		h.HelpResume = "Tap to resume";
	}

	static void RightDock(Transform ui, PropertyManager pm)
	{
		RightDockManager right = B.Add<RightDockManager>("RightDockManager", ui);
		Docks(right, "RightDock_");
		B.Label("Welcome", right.RightDock_Root.transform, "Welcome to the force, officer!");
		Transform d = right.RightDock_Menu.transform;
		Cmd("GoVehiclePurchase", d, "Vehicles");
		Cmd("GoVehicleUpgrades", d, "Upgrade Vehicle");
		Cmd("GoDrive", d, "Play");
		// The two lock panels start inactive, so the Upgrade and Play buttons beneath them begin
		// uncovered.
		right.Menu_UpgradesLock = B.Panel("Menu_UpgradesLock", d);
		right.Menu_PlayLock = B.Panel("Menu_PlayLock", d);

		d = right.RightDock_VehiclePurchase.transform;
		right.Vehicles_ItemTitle = B.Label("VehicleName", d);
		right.Vehicles_TopLabel = B.Label("VehiclePrice", d);
		right.Vehicles_TopSprite = B.Add<UISprite>("VehiclePriceIcon", d);
		Sprites(right.Vehicles_Stars, "VehicleStar", d, 5);
		// Cmd returns the button's object, so the manager can switch these on and off itself.
		right.Vehicles_UnlockButton = Cmd("PurchaseVehicle", d, "Unlock");
		right.Vehicles_EquipButton = Cmd("EquipVehicle", d, "Use");

		d = right.RightDock_VehicleUpgrades.transform;
		right.Upgrades_ItemTitle = B.Label("ItemName", d);
		right.Upgrades_TopLabel = B.Label("ItemPrice", d);
		right.Upgrades_TopSprite = B.Add<UISprite>("ItemPriceIcon", d);
		right.Upgrades_AccelerationLabel = B.Label("AccelerationChange", d);
		right.Upgrades_TopSpeedLabel = B.Label("TopSpeedChange", d);
		right.Upgrades_HandlingLabel = B.Label("HandlingChange", d);
		right.Upgrades_StrengthLabel = B.Label("StrengthChange", d);
		right.Upgrades_UnlockButton = Cmd("PurchaseItem", d, "Unlock");
		right.Upgrades_EquipButton = Cmd("EquipItem", d, "Equip");
		// The unlock and equip buttons start hidden until an item is displayed.
		foreach (GameObject b in new[] { right.Vehicles_UnlockButton, right.Vehicles_EquipButton, right.Upgrades_UnlockButton, right.Upgrades_EquipButton })
			b.SetActive(false);
		// Gradient top, gradient bottom, outline.
		right.GreenColorData.AddRange(new[] { new Color(0.6f, 1f, 0.5f), new Color(0.3f, 0.75f, 0.25f), new Color(0.1f, 0.3f, 0.1f) });
		// Red and gray follow the same three-colour order as green: gradient top, gradient bottom,
		// outline.
		right.RedColorData.AddRange(new[] { new Color(1f, 0.5f, 0.5f), new Color(0.8f, 0.15f, 0.15f), new Color(0.3f, 0.05f, 0.05f) });
		right.GrayColorData.AddRange(new[] { new Color(0.9f, 0.9f, 0.9f), new Color(0.6f, 0.6f, 0.6f), new Color(0.2f, 0.2f, 0.2f) });

		d = right.RightDock_Stats.transform;
		// The count comes from PropertyManager at build time. Each display gets its index as
		// AchievementID, from 0 up to that count minus one.
		for (int i = 0; i < pm.TotalAchievements; i++)
		{
			GameObject a = B.Obj("Achievement" + i, d);
			SetAchievementDisplay s = a.AddComponent<SetAchievementDisplay>();
			s.AchievementID = i;
			s.SelfAchievementContainer = a.AddComponent<UISprite>();
			s.SelfAchievementIcon = B.Add<UISprite>("Icon", a.transform);
			s.SelfAchievementTitle = B.Label("Achievement" + i, a.transform);
			s.SelfAchievementLabel = B.Label("Achievement" + i + "Info", a.transform);
		}

		d = right.RightDock_DeveloperCheats.transform;
		B.Button<DebugGiveCredits>("GiveCredits1000", d, "+1,000 CR").Amount = 1000;
		B.Button<DebugGiveCredits>("GiveCredits100000", d, "+100,000 CR").Amount = 100000;
		// An amount of -1 marks the clearing button, unlike the two positive grants.
		B.Button<DebugGiveCredits>("ClearCredits", d, "Clear credits").Amount = -1;
		// Each cheat button's name, caption and command are the same string.
		foreach (string c in new[] { "ToggleAI", "ToggleSkid", "ToggleAutoRepair", "ToggleAICam" })
			B.Button<IngameButtonHandler>(c, d, c).Command = c;

		B.Wire(right);
		// These two stay transparent until an item is shown (Vehicles_/Upgrades_DisplayItem).
		right.RightDock_VehiclePurchase.GetComponent<SetPositionTween>().AutoPlayTween = false;
		right.RightDock_VehicleUpgrades.GetComponent<SetPositionTween>().AutoPlayTween = false;
	}

	static void Popups(Transform ui)
	{
		HelpScreenManager help = B.Add<HelpScreenManager>("HelpScreenManager", ui);
		Transform h = help.transform;
		// Each popup is an inactive panel carrying its tween. The manager keeps both the tween and
		// its object.
		help.HelpScreenTween = Popup("HelpScreen", h);
		help.HelpScreen = help.HelpScreenTween.gameObject;
		Transform p = help.HelpScreen.transform;
		help.TitleLabel = B.Label("HelpTitle", p);
		help.MainLabel = B.Label("HelpText", p);
		help.ResumeLabel = B.Label("HelpResume", p);
		// DoClose sets this handler up to close the help screen, unlike the dock "?" buttons that
		// open it.
		B.Button<HelpButtonHandler>("CloseHelp", p, "Close").DoClose = true;

		// Notices: fade in (SmallPopTween), stay a while (SmallPopTweenLast), then hide; the
		// manager pops the next queued one when the last tween ends.
		help.SmallPopTween = Popup("SmallPopNotify", h);
		help.SmallPopNotify = help.SmallPopTween.gameObject;
		help.SmallPopTitle = B.Label("SmallPopTitle", help.SmallPopNotify.transform);
		help.SmallPopMessage = B.Label("SmallPopMessage", help.SmallPopNotify.transform);
		// This is a second, disabled TweenPosition on the same object. It shows the notice for a
		// while after the fade-in.
		TweenPosition last = help.SmallPopNotify.AddComponent<TweenPosition>();
		last.duration = 1.2f;
		last.enabled = false;
		help.SmallPopTweenLast = last;
		// The first tween ending restarts the second from its beginning. This chain is what keeps
		// each notice up before it hides.
		help.SmallPopTween.AddOnFinished(new EventDelegate(() => { last.ResetToBeginning(); last.PlayForward(); }));
		// When the second tween ends, CallHide runs, and the queued notice after it can follow.
		last.AddOnFinished(new EventDelegate(help.SmallPopNotify.AddComponent<HideOnFinish>().CallHide));

		help.AfterAdvertTween = Popup("AfterAdvertNotify", h);
		help.AfterAdvertNotify = help.AfterAdvertTween.gameObject;
		p = help.AfterAdvertNotify.transform;
		help.AfterAdvertTitle = B.Label("AfterAdvertTitle", p);
		help.AfterAdvertText = B.Label("AfterAdvertText", p);
		Cmd("HideAfterUnitAdMsg", p, "OK");
		help.AfterAdvertUpgradesButton = Cmd("EndDriveVehicleUpgrade", p, "Go to upgrades");
		// The upgrades button starts hidden and appears only when the manager switches it on.
		help.AfterAdvertUpgradesButton.SetActive(false);

		help.VehicleFlippedTween = Popup("VehicleFlippedNotify", h);
		help.VehicleFlippedNotify = help.VehicleFlippedTween.gameObject;
		p = help.VehicleFlippedNotify.transform;
		B.Label("FlippedTitle", p, "Vehicle flipped!");
		// This uses IngameButtonHandler, like the HUD's recover button, not the menu's
		// ButtonHandler.
		B.Button<IngameButtonHandler>("RecoverVehicle", p, "Recover (800 CR)").Command = "RecoverVehicle";
		Cmd("EndDrive", p, "Return to garage");

		help.EndScreenTween = Popup("EndScreen", h);
		help.EndScreen = help.EndScreenTween.gameObject;
		p = help.EndScreen.transform;
		B.Label("EndScreenTitle", p, "Vehicle wrecked!");
		help.EndScreenCreditTotal = B.Label("EndScreenCreditTotal", p);
		Cmd("EndDrive", p, "Main Menu");
		Cmd("EndDriveVehiclePurchase", p, "Vehicles");
		Cmd("EndDriveVehicleUpgrade", p, "Upgrades");

		help.PauseScreenTween = Popup("PauseScreen", h);
		help.PauseScreen = help.PauseScreenTween.gameObject;
		p = help.PauseScreen.transform;
		B.Label("PauseTitle", p, "Paused");
		Cmd("ClosePauseScreen", p, "Resume");
		Cmd("CurMissionHelp", p, "Mission Help");
		// Each lock panel sits right after the button it covers, inactive until the manager shows
		// it.
		help.PauseScreenMissionHelpLock = B.Panel("PauseScreenMissionHelpLock", p);
		Cmd("EndCurMission", p, "Quit Mission");
		help.PauseScreenMissionQuitLock = B.Panel("PauseScreenMissionQuitLock", p);
		Cmd("EndDrive", p, "Main Menu");
		Cmd("EndDriveVehiclePurchase", p, "Vehicles");
		Cmd("EndDriveVehicleUpgrade", p, "Upgrades");
		Cmd("GoStats", p, "Stats");
		Cmd("GoOptions", p, "Options");
		Cmd("ToggleSound", p, "Sound");
	}

	// The back key's pre-close screen, with the back window's buttons (Backscreen_Handler) inside.
	static void PreClose(PropertyManager pm)
	{
		// The screen sits under PropertyManager's object, which shows and hides it.
		pm.PreCloseScreen = B.Panel("PreCloseScreen", pm.transform);
		Transform p = pm.PreCloseScreen.transform;
		B.Label("PreCloseTitle", p, "Leaving so soon?");
		Cmd("ClosePreclose", p, "Back to the game");
		Cmd("QuitGame", p, "Quit");
		Cmd("RateGame", p, "Rate us");
		Cmd("MoreGames", p, "More games");
		// Unlike the other panels, BackWindow starts active. It is still hidden while its parent
		// PreCloseScreen is inactive.
		p = B.Panel("BackWindow", p, true).transform;
		B.Button<Backscreen_Handler>("BackscreenNo", p, "No").button = Backscreen_Handler.buttons.no;
		B.Button<Backscreen_Handler>("BackscreenYes", p, "Yes").button = Backscreen_Handler.buttons.yes;
		B.Button<Backscreen_Handler>("BackscreenRate", p, "Rate").button = Backscreen_Handler.buttons.rate;
	}

	// A popup panel with its fade tween (no SetPositionTween: the managers drive these tweens).
	static UITweener Popup(string name, Transform parent)
	{
		// The popup gets a TweenPosition of 0.3 seconds, the same length as the docks' slide
		// tweens.
		TweenPosition t = B.Panel(name, parent).AddComponent<TweenPosition>();
		t.duration = 0.3f;
		return t;
	}

	// The dock panels: each still-empty GameObject field whose name starts with the prefix.
	static void Docks(Component c, string prefix)
	{
		// Only null GameObject fields with the prefix are filled. LeftDock depends on this to
		// share one panel between two fields.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (f.FieldType == typeof(GameObject) && f.Name.StartsWith(prefix) && f.GetValue(c) as GameObject == null)
				f.SetValue(c, B.Panel(f.Name, c.transform));
	}

	static void Sprites(List<UISprite> list, string name, Transform parent, int count)
	{
		// Sprites are named by the base name plus their index, Star0 to Star4 for a count of five.
		for (int i = 0; i < count; i++) list.Add(B.Add<UISprite>(name + i, parent));
	}

	static GameObject Cmd(string command, Transform parent, string caption)
	{
		// The button's object, its caption label and its command all share the command string.
		ButtonHandler b = B.Button<ButtonHandler>(command, parent, caption);
		b.Command = command;
		return b.gameObject;
	}
}
