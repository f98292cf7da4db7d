// One short test a job of the driving side, driven as a player would.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the driving side of the game end to end as a player would, with one test per job: driving,
/// emergency calls, police chases, mission controls, stunts, traffic, damage, pausing and the small
/// scene components. Each test starts from a fresh session (WithCar or Driving) and then alternates
/// between input commands passed to Game.Run or Tap and frame steps from Game.Frames. Between
/// steps, physics reports contacts as overlaps begin, and the car scripts turn wheel contact and
/// impacts into stunts and damage. The assertions then read either the rendered screen text or the
/// managers' state directly.
/// </summary>
public class CityJobs : Session
{
	[Fact]
	public void Drive_LoadsTheCity_PedalsGearsAndKeysMoveTheCar_SirenNeedsFitting_RecoveryAndFlips()
	{
		WithCar();
		StringWriter log = new StringWriter();
		EngineHost.Log = log;
		Tap("GoDrive");
		Assert.Contains("TopDock_MainGame", Up());
		Assert.Contains("interstitial shown", log.ToString());
		Tap("CloseIngameTutorial");
		Game.Run("press Accelerator");
		Game.Frames(40);
		// The speed after 40 frames of accelerator is the reference that the brake has to lower.
		float fast = VehicleSetupManager.Instance.GetVehicleSpeed();
		Assert.Matches(@"Speed: [1-9]\d* KM/H", Game.Screen());
		Game.Run("slide Accelerator > Brake");
		Game.Frames(10);
		Assert.True(VehicleSetupManager.Instance.GetVehicleSpeed() < fast);
		Game.Run("release Brake");
		Assert.Contains("Gear: 2", Tap("GearUp"));
		Vector3 at = Car.transform.position;
		Game.Run("hold up");
		Game.Run("hold right");
		Game.Frames(20);
		Game.Run("up up");
		Game.Run("up right");
		Assert.NotEqual(at, Car.transform.position);
		// The steering adds SteerInput times the speed-scaled turn rate (capped at 90 degrees per
		// second) times dt to the yaw every physics frame, so a held right key at speed raises the
		// heading above the start's 90.
		Assert.InRange(Car.transform.eulerAngles.y, 91f, 180f); // turned right from the start's 90 degrees
		string s = Tap("ToggleSirenLights");
		Assert.Contains("No siren equipped!", s);
		VehCameraControl cam = VehicleSetupManager.Instance.CurrentCarHandler.DriveCamera.GetComponentInChildren<VehCameraControl>();
		// A dot product above 0.9 means the car is within about 25.8 degrees of the camera's view
		// axis.
		Assert.True(Vector3.Dot(cam.transform.forward, (Car.transform.position - cam.transform.position).normalized) > 0.9f); // the chase view looks at the car
		s = Tap("HideAfterUnitAdMsg", "NextCamera");
		Assert.Equal(cam.InternalCam.position, cam.transform.position); // the cockpit view
		// Adding 540 keeps the left operand positive before %, which in C# takes the dividend's
		// sign. A camera at 100 and a car at 90 give (10 + 540) % 360 = 190, so facing along the
		// car reads 180 and the offset cancels in the later subtraction.
		float ahead = (cam.transform.eulerAngles.y - Car.transform.eulerAngles.y + 540f) % 360f;
		Game.Run("drag CameraDrag 60 0");
		Game.Frames(20);
		Assert.InRange((cam.transform.eulerAngles.y - Car.transform.eulerAngles.y + 540f) % 360f - ahead, 25f, 35f); // turned, and held while the finger is down
		Game.Run("release CameraDrag");
		Game.Run("place 0 -20 3000");
		Game.Frames(2);
		// A position thousands of metres out has to raise the out-of-bounds notice within two
		// frames.
		Assert.Contains("Out of bounds!", Game.Screen());
		Tap("HideAfterUnitAdMsg");
		Game.Run("flip 180");
		Game.Frames(30);
		// The thirty frames have to add up to more upside-down time than CarVisuals' FlippedDelay
		// before the notice flag is set.
		Assert.Contains("VehicleFlippedNotify", Game.Screen());
		CreditsManager.Instance.AddCredits(1000);
		Tap("RecoverVehicle");
		Assert.True(Car.transform.up.y > 0f);
		// The exact balance after recovery pins down what the recovery charged against the 1000
		// credits just added.
		Assert.Equal(200, CreditsManager.Instance.GetCreditBalance());
	}

	[Fact]
	public void EmergencyCall_BriefTapTimerAndGps_ReachingTheTargetPasses_RunningOutFails()
	{
		Driving();
		Game.Run("place green");
		Assert.Matches("MissionDescription: .+ reported, drive to .+", Game.Screen());
		Tap("IngameMissionBrief", "CloseIngameTutorial");
		Assert.Contains("TimerBar", Game.Screen());
		// The first LineRenderer under the GPS is the route line, and it must be on as soon as the
		// brief is dismissed.
		Assert.True(GPSManager.Instance.GetComponentsInChildren<LineRenderer>(true)[0].enabled);
		Game.Run("place target");
		Game.Frames(5);
		Assert.Contains("Mission Passed (Emergency Call)", Game.Screen());
		Assert.Equal(1, PropertyManager.Instance.TotalGreenMissionsCompleted);

		Game.Frames(20);
		Tap("ClosePassFail");
		Game.Run("place DriveStart");
		Game.Run("place green");
		Tap("IngameMissionBrief");
		// Sixteen hundred frames without reaching the target have to use up the mission timer.
		Game.Frames(1600);
		Assert.Contains("Mission Failed (Emergency Call)", Game.Screen());
		Assert.Contains("You ran out of time!", Game.Screen());
	}

	[Fact]
	public void PoliceChase_RammingTheFleeCarToPiecesPasses_RedZonesCannotBeBegun()
	{
		Driving();
		Game.Run("place red");
		Assert.Contains("needed!", Game.Screen());
		// With its collider disabled the brief cannot be tapped, so a red mission cannot be begun.
		Assert.False(MissionManager.Instance.IngameMissionBrief.collider.enabled);
		Game.Run("place DriveStart");
		Game.Run("place orange");
		Tap("IngameMissionBrief", "CloseIngameTutorial");
		Assert.Contains("AIHealthBar", Game.Screen());
		Assert.Matches(@"AIDistance: \d+m", Game.Screen());
		Game.Run("place FleeCar(Clone)");
		for (int a = 0; a < PropertyManager.Instance.TotalAchievements; a++) PropertyManager.Instance.HasCompletedAchievement[a] = true; // none pays in between
		int before = CreditsManager.Instance.GetCreditBalance();
		// The flee car is not the player's, so CarDamage takes the full relative speed off its
		// health with no strength divisor. Three 40 m/s hits remove 120 of a 100 maximum, and each
		// hit reports to MissionManager.CurAIDamageTaken.
		for (int i = 0; i < 3; i++) Game.Run("crash 40 FleeCar(Clone)");
		Game.Frames(5);
		string s = Game.Screen();
		Assert.Contains("Mission Passed (Police Chase)", s);
		Assert.Equal(1, PropertyManager.Instance.TotalOrangeMissionsCompleted);
		// The reward is shown with thousands separators, so the commas are removed before parsing.
		// With achievements already completed, the balance change has to equal this figure
		// exactly.
		int shown = int.Parse(System.Text.RegularExpressions.Regex.Match(s, @"PassFailReward: ([\d,]+) cr").Groups[1].Value.Replace(",", ""));
		Assert.Equal(shown, CreditsManager.Instance.GetCreditBalance() - before);
		Game.Frames(20);
		Tap("ClosePassFail", "ShowPauseScreen", "EndDrive");
		Assert.Null(EngineHost.Find("FleeCar(Clone)", false));
	}

	[Fact]
	public void MissionControls_HelpQuitAndThePassFailRecords()
	{
		Driving();
		Tap("ShowPauseScreen");
		Assert.Contains("PauseScreenMissionQuitLock", Up());
		Tap("ClosePauseScreen");
		Game.Run("place green");
		Tap("IngameMissionBrief", "CloseIngameTutorial", "ShowPauseScreen");
		Assert.DoesNotContain("PauseScreenMissionQuitLock", Up());
		string s = Tap("CurMissionHelp");
		Assert.Contains("Follow the green GPS line", s);
		s = Tap("HideAfterUnitAdMsg", "EndCurMission");
		Assert.Contains("You quit the active mission!", s);
		Assert.Contains("Mission Failed (Emergency Call)", s);
		Assert.Contains("PauseScreenMissionHelpLock, PauseScreenMissionQuitLock", Up());
		// A tap on the record while the pause screen is up leaves the player in the mission; the
		// record only clears after the pause screen is closed.
		Game.Run("tap ClosePassFail");
		Assert.True(MissionManager.Instance.PlayerInMission);
		Tap("HideAfterUnitAdMsg", "ClosePauseScreen");
		Game.Frames(20);
		Tap("ClosePassFail");
		Assert.False(MissionManager.Instance.PlayerInMission);
		Assert.Equal(1, PropertyManager.Instance.TotalMissionsAttempted);
		Assert.Equal(0, PropertyManager.Instance.TotalMissionsCompleted);
	}

	[Fact]
	public void Stunts_DriftJumpTwoWheelsRollAndAPickup_BuildAComboThatPays()
	{
		Driving();
		int before = CreditsManager.Instance.GetCreditBalance();
		Game.Run("skid");
		Game.Frames(70);
		Game.Run("ground");
		Game.Frames(15);
		Game.Run("air");
		Game.Frames(10);
		Game.Run("ground");
		Game.Frames(12);
		Game.Run("twowheels");
		Game.Frames(10);
		Game.Run("ground");
		Game.Frames(12);
		// Each stunt follows CarVisuals' rules: a jump is counted when no wheel touches and the
		// car is upright, two wheels when exactly one side touches.
		Assert.Contains("Combo x3", Game.Screen());
		Game.Run("flip 360");
		// The roll is counted once the turn about the car's forward axis, summed while a wheel is
		// off the ground, reaches TurnForStunt (300 degrees), which a 360 flip passes.
		Assert.Contains("Roll!", Game.Screen());
		EngineHost.Find("Pickup(Clone)", false).transform.position = Car.transform.position; // the car drives through it
		// Physics.Step reports OnTriggerEnter only when an overlap begins and a rigidbody takes
		// part, so the pickup is moved onto the car and two frames are stepped.
		Game.Frames(2);
		Assert.Contains("LastStunt: Credit Collected!", Game.Screen());
		Assert.Contains("Combo x6", Game.Screen());
		Game.Frames(70);
		Assert.Matches(@"TotalReward: Total Reward: / [\d,]+ cr", Game.Screen());
		Assert.True(CreditsManager.Instance.GetCreditBalance() > before + 5 * 300);
		Assert.Equal(1, PropertyManager.Instance.TotalBonusCoinsCollected);
	}

	[Fact]
	public void Traffic_AppearsInTheSpawnBand_OnEveryDrive_AndVanishesFarAway_PickupsSitOnGroupOneSpawns_ToggleAIStopsIt()
	{
		WithCar();
		Tap("GoOptions", "GoCheats", "ToggleAI", "GoMainMenu", "GoDrive");
		Game.Frames(60);
		Tap("CloseIngameTutorial");
		Game.Frames(100);
		// With the AI switched off, no traffic car is given a velocity.
		Assert.All(Traffic(), g => Assert.Equal(Vector3.zero, g.rigidbody.velocity)); // the AI is off
		Tap("ShowPauseScreen", "EndDrive", "GoOptions", "GoCheats", "ToggleAI", "GoMainMenu", "GoDrive");
		Game.Frames(100);
		Assert.Contains(Traffic(), g => g.rigidbody.velocity != Vector3.zero);
		Tap("ShowPauseScreen", "EndDrive", "GoDrive");
		Game.Frames(100);
		GameObject[] traffic = Traffic();
		Assert.NotEmpty(traffic);
		Assert.Equal(traffic.Length, TrafficManager.Instance.CurActiveTraffic);
		Vector3[] groupOne = TrafficManager.Instance.GetComponentsInChildren<WaypointHandler>().Where(w => w.GroupID == 1).Select(w => w.SelfCachedPosition).ToArray();
		// Pickups have to sit exactly on the cached positions of group-one waypoints.
		Assert.Contains(EngineHost.AllObjects(), g => g.name == "Pickup(Clone)" && groupOne.Contains(g.transform.position));
		Game.Run("place 0 0 9000");
		Game.Frames(2);
		// Moving the car 9000 m away has to despawn every active traffic car within two frames.
		Assert.Equal(0, TrafficManager.Instance.CurActiveTraffic);
	}

	[Fact]
	public void Damage_CrashesWearTheCar_AWreckEndsTheDriveWithItsCredits_AutoRepairKeepsItWhole()
	{
		Driving();
		Game.Frames(80);
		Game.Run("crash 30");
		Game.Frames(40);
		// A 30 m/s hit divided by the strength multiplier of 1.3 removes 23.08, leaving health at
		// 76.92, which is displayed as 77%.
		Assert.Contains("DamagePercent: 77%", Game.Screen()); // 30 m/s over strength 1.3
		CreditsManager.Instance.AddCredits(123);
		// Each 40 m/s hit removes 40 / 1.3 = 30.77, so three of them remove 92.3, more than the
		// 76.92 left. Health is clamped at 0 and the car is wrecked.
		for (int i = 0; i < 3; i++) Game.Run("crash 40");
		Game.Frames(5);
		string s = Game.Screen();
		Assert.Contains("EndScreen", s);
		Assert.Contains("EndScreenCreditTotal: 123 CR", s);
		Assert.Equal(1, PropertyManager.Instance.TotalCarWrecks);
		s = Tap("EndDrive");
		Assert.Contains("TopDock_Menu", s);
		CreditsManager.Instance.AddCredits(4000);
		Tap("GoVehicleUpgrades", "Upgrade Icon 00", "Upgrade Icon 02", "PurchaseItem", "EquipItem", "DockButton", "DockButton", "GoDrive");
		Game.Run("crash 30");
		// 30 / 1.38 is about 21.74, so health should be about 78.26, compared to three decimal
		// places.
		Assert.Equal(100f - 30f / 1.38f, VehicleSetupManager.Instance.CurrentCarHandler.CarDamageScript.GetCurHealth(), 3); // strength 1.3 + 0.08 for the off-road tyres
		Tap("ShowPauseScreen", "EndDrive", "GoOptions", "GoCheats", "ToggleAutoRepair", "GoMainMenu", "GoDrive");
		Game.Run("crash 60");
		// With AutoRepair set, CarDamage restores MaxHealth on any impact at or above
		// MinImpactSpeed, so even a 60 m/s hit leaves the car at 100.
		Assert.Equal(100f, VehicleSetupManager.Instance.CurrentCarHandler.CarDamageScript.GetCurHealth());
	}

	[Fact]
	public void Pause_ByButtonOrEscape_AndLeavingToMenuPurchaseOrUpgrades()
	{
		Driving();
		Game.Run("key Escape");
		Assert.Contains("PauseScreen", Up());
		Assert.Equal(0f, Time.timeScale);
		Tap("EndCurMission", "HideAfterUnitAdMsg");
		// Ending the mission from the pause screen does not resume time; the game stays paused.
		Assert.Equal(0f, Time.timeScale);
		Game.Run("key Escape");
		Assert.DoesNotContain("PauseScreen", Up());
		string s = Tap("ShowPauseScreen", "EndDriveVehicleUpgrade");
		Assert.Contains("TopDock_VehicleUpgrades", s);
		Assert.False(VehicleSetupManager.Instance.IsDrivingVehicle);
		// Leaving the drive for the upgrade screen sets the time scale back to normal.
		Assert.Equal(1f, Time.timeScale);
		s = Tap("DockButton", "GoDrive", "ShowPauseScreen", "EndDriveVehiclePurchase");
		Assert.Contains("TopDock_VehiclePurchase", s);
	}

	[Fact]
	public void SmallComponents_EachDoesItsPartWhereItBelongs()
	{
		Driving(siren: true);
		Assert.Null(EngineHost.Find("EditorCameraGuide", true));
		Assert.False(EngineHost.Find("EdgeWall", true).GetComponent<MeshRenderer>().enabled);
		Quaternion block = EngineHost.Find("SpinningBlock", false).transform.rotation;
		Tap("ToggleSirenLights", "ToggleSirenAudio", "SirenButton");
		bool flashed = false;
		// The lights flash, so a single frame could catch them all off; polling over twenty frames
		// records whether any light came on.
		for (int i = 0; i < 20; i++) { Game.Frames(1); flashed |= VehicleSetupManager.Instance.CurrentCarHandler.SirenHandlers[0].SirenLights.Exists(l => l.enabled); }
		Assert.True(flashed);
		Assert.NotEqual(block, EngineHost.Find("SpinningBlock", false).transform.rotation);
		Assert.True(VehicleSetupManager.Instance.CurrentCarHandler.SirenAudio.isPlaying);
		Assert.True(EngineHost.Find("Explosion", false).GetComponent<ParticleSystem>().isPlaying);
		Assert.NotEmpty(RandomCollectableSpawner.Instance.activeSpawns);
		Assert.NotEmpty(ArrowWaypointMapping.Instance.WaypointInfo);
		foreach (Transform w in ArrowWaypointMapping.Instance.ArrowWaypoint.Take(2)) // drive past waypoint 0, then stay at 1
		{
			Place(w.position);
			Game.Frames(3);
		}
		// Both waypoints the car reached drop out of the mapping's values, including the one it
		// stays at.
		Assert.DoesNotContain(0, ArrowWaypointMapping.Instance.WaypointInfo.Values); // both passed ones stay left out
		Assert.DoesNotContain(1, ArrowWaypointMapping.Instance.WaypointInfo.Values);
		// The skybox follows the rotation of the drive camera's first child.
		Assert.Equal(VehicleSetupManager.Instance.CurrentCarHandler.DriveCamera.transform.GetChild(0).rotation, VehicleSetupManager.Instance.SkyboxMain.transform.rotation);
		Game.Run("place FloatingBarrel");
		Game.Frames(3);
		// In the water the barrel's drag is raised to 10; placing the car back at the start
		// returns it to 0.
		Assert.Equal(10f, EngineHost.Find("FloatingBarrel", false).GetComponent<Rigidbody>().drag);
		Game.Run("place DriveStart");
		Assert.Equal(0f, EngineHost.Find("FloatingBarrel", false).GetComponent<Rigidbody>().drag); // back on land
		Game.Run("key R");
		// Four 40 m/s hits wreck the car before the wreck is rubbed away by dragging.
		for (int i = 0; i < 4; i++) Game.Run("crash 40");
		Game.Frames(5);
		for (int i = 0; i < 8; i++) Game.Run("drag WreckRub 150 150");
		Assert.Contains("shrek't", Game.Screen());
	}
}
