// The rules and error paths the driving-side jobs rest on, through the scene the host builds.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test steps the host one frame at a time. The frame counts below treat a frame as 0.05 s, so
/// 20 frames make a second: 3 frames are called 0.15 s, and 240 s of chase is run as 240 * 20
/// frames.
/// </summary>
public class MissionRules : Session
{
	[Fact]
	public void GreenPass_PaysWhatThePassScreenShows_ByDistanceTimeAndStars()
	{
		Driving();
		Game.Run("place green");
		Tap("IngameMissionBrief", "CloseIngameTutorial");
		// The balance is read only after the mission has begun, so the difference checked below is
		// the pass reward alone.
		int before = CreditsManager.Instance.GetCreditBalance();
		Game.Run("place target");
		// Two frames let the pass screen fill in before its text is read.
		Game.Frames(2);
		string s = Game.Screen();
		int distance = int.Parse(System.Text.RegularExpressions.Regex.Match(s, @"PassFailDistanceValue: (\d+)m").Groups[1].Value);
		Assert.InRange(distance, 200, 700);
		// Thousands separators are stripped before parsing, so "1,234 cr" becomes 1234.
		int shown = int.Parse(System.Text.RegularExpressions.Regex.Match(s, @"PassFailReward: ([\d,]+) cr").Groups[1].Value.Replace(",", ""));
		Assert.Equal(shown, CreditsManager.Instance.GetCreditBalance() - before);
		// The bounds use integer division: for 300 m the reward must lie between 200 and 200 + 10
		// + 30 + 2 = 242 credits.
		Assert.InRange(shown, 2 * distance / 3, 2 * distance / 3 + 10 + distance / 10 + 2);
		Assert.Equal(1, PropertyManager.Instance.TotalMissionsCompleted);
		Tap("ShowPauseScreen", "EndDrive");
		// The attempt is counted only when the drive ends, while the completion was already
		// counted at the pass.
		Assert.Equal(1, PropertyManager.Instance.TotalMissionsAttempted);
		Assert.Contains("Mission Passed (Emergency Call)", Game.Screen());
	}

	[Fact]
	public void Chase_PassesWhenTheFleeCarIsBlocked()
	{
		Driving();
		Game.Run("place orange");
		Tap("IngameMissionBrief", "CloseIngameTutorial");
		NoTraffic();
		// The player's car is put ahead of the flee car, and 50 frames (2.5 s) give the flee car
		// time to reach it.
		Game.Run("place ahead FleeCar(Clone)");
		Game.Frames(50);
		Assert.Contains("Mission Passed (Police Chase)", Game.Screen());
		Assert.Equal(100f, VehicleSetupManager.Instance.CurrentCarHandler.CarDamageScript.GetCurHealth()); // blocked, not rammed
	}

	[Fact]
	public void Chase_TheFleeCarDrivesOffAtFullThrottle()
	{
		Driving();
		Game.Run("place orange");
		Tap("IngameMissionBrief", "CloseIngameTutorial");
		NoTraffic();
		// The flee car's start is read before the player is moved, so the distance below measures
		// only the flee car's own driving.
		Transform flee = MissionManager.Instance.AIVehicle.transform;
		Vector3 from = flee.position, behind = from - flee.forward * 50f;
		Place(behind);
		// Twenty frames are one second, and more than 2 m covered in that time shows the flee car
		// set off.
		Game.Frames(20);
		Assert.True(Vector3.Distance(from, flee.position) > 2f); // full throttle less its steering
	}

	// No traffic car stands, by chance, where the player's car is put or in the flee car's way.
	static void NoTraffic()
	{
		// The manager is disabled first so it cannot spawn new cars while the existing ones are
		// switched off.
		TrafficManager.Instance.enabled = false;
		foreach (GameObject car in Traffic()) car.SetActive(false);
	}

	[Fact]
	public void ZoneZero_CanBeBegun_OnAFiveStarCar()
	{
		Start();
		// 80,000 credits cover vehicle 2, the five-star car this case needs.
		CreditsManager.Instance.AddCredits(80000);
		Tap("GoMainMenu", "GoVehiclePurchase", "Vehicle Icon 2", "PurchaseVehicle", "EquipVehicle", "DockButton", "GoDrive");
		Game.Frames(60);
		Tap("CloseIngameTutorial");
		Vector3 zone = MissionManager.Instance.MissionZones[0].MissionZone.transform.position; // green or orange on five stars
		Place(zone - new Vector3(0f, 7f, 0f));
		Tap("IngameMissionBrief");
		Assert.True(MissionManager.Instance.PlayerInMission);
	}

	[Fact]
	public void MissionFails_SuspectAway_ChaseOver240Seconds_AndLeavingTheStreets()
	{
		Driving();
		Game.Run("place orange");
		Tap("IngameMissionBrief", "CloseIngameTutorial");
		// Marking the flee car's path as finished gives the first failure, which shows within two
		// frames.
		MissionManager.Instance.AIVehicle.GetComponent<AIHandler>().HasCompletedPathing = true;
		Game.Frames(2);
		Assert.Contains("The suspect got away!", Game.Screen());
		Assert.Contains("Mission Failed (Police Chase)", Game.Screen());
		Game.Frames(20);
		Tap("HideAfterUnitAdMsg", "ClosePassFail");
		Game.Run("place DriveStart");
		Game.Run("place orange");
		Tap("IngameMissionBrief");
		// 240 * 20 frames run 240 s of chase, the time after which the chase is called off.
		Game.Frames(240 * 20);
		Assert.Contains("You took too long! The chief called off the chase!", Game.Screen());
		Game.Frames(20);
		Tap("HideAfterUnitAdMsg", "ClosePassFail");
		Game.Run("place DriveStart");
		Game.Run("place green");
		// Tap returns the screen text after its last tap, so the abandon message is read from that
		// text.
		string screen = Tap("IngameMissionBrief", "ShowPauseScreen", "EndDrive");
		Assert.Contains("You abandoned the streets and returned to the garage!", screen);
		// The three attempts are the escape, the timeout and the abandoned green mission.
		Assert.Equal(3, PropertyManager.Instance.TotalMissionsAttempted);
	}
}

public class TrafficRules : Session
{
	[Fact]
	public void Traffic_SpawnsOnlyBetween30And150MetresFromTheCar_FarCarsAreHiddenNotDestroyed()
	{
		Driving();
		GameObject[] before = Traffic();
		Game.Run("place 200 0 2775"); // spawn points 25, 90-125 and 152-195 m away
		// On each frame, the cars missing from the previous frame's list are new spawns. Each must
		// lie 30 to 150 m from the player, so the spawn points at 25 m and beyond 150 m must never
		// be used.
		int spawned = 0;
		for (int i = 0; i < 100; i++)
		{
			foreach (GameObject car in Traffic().Except(before))
			{
				spawned++;
				Assert.InRange(Vector3.Distance(car.transform.position, Car.transform.position), 30f, 150f);
			}
			before = Traffic();
			Game.Frames(1);
		}
		// At least one spawn must have been seen, or the range checks above prove nothing.
		Assert.True(spawned > 0);
		GameObject[] cars = Traffic();
		TrafficManager.Instance.enabled = false; // for a frame the cars update before it, as Unity's unset script order allows
		// Moving 9000 m away puts every car out of range at once.
		Game.Run("place 0 0 9000");
		TrafficManager.Instance.enabled = true;
		Game.Frames(1);
		// A destroyed Unity object compares equal to null, so having no null entries means every
		// car still exists.
		Assert.DoesNotContain(cars, g => g == null); // hidden for reuse, not destroyed
	}
}

public class StuntRules : Session
{
	[Fact]
	public void Combo_PaysTheChainTimesTheSummedReward_AfterThreeIdleSeconds()
	{
		Driving();
		int before = CreditsManager.Instance.GetCreditBalance();
		StuntManager.Instance.InstantStunt("Roll");
		StuntManager.Instance.InstantStunt("Jump");
		// Nothing is paid during the first 59 frames (2.95 s) after the last stunt.
		Game.Frames(59);
		Assert.Equal(before, CreditsManager.Instance.GetCreditBalance());
		Game.Frames(2);
		// Two more frames pass the three idle seconds, and a chain of 2 times 150 + 200 pays 700.
		Assert.Equal(before + 2 * (150 + 200), CreditsManager.Instance.GetCreditBalance());
		Assert.Contains("Total Reward: / 700 cr", Game.Screen());
	}

	[Fact]
	public void TimedStunts_CountOnlyPastTheirMinimum_AndWaitOutTheCooldown()
	{
		Driving();
		StuntManager s = StuntManager.Instance;
		s.ActiveStunt("Jump");
		Game.Frames(3);
		s.EndStunt("Jump"); // 0.15 s: too short to count
		s.ActiveStunt("2 Wheeler"); // within the half-second cooldown: ignored
		Game.Frames(10);
		s.EndStunt("2 Wheeler");
		// Neither the short jump nor the ignored 2 Wheeler started a combo.
		Assert.DoesNotContain("Combo x", Game.Screen());
		s.ActiveStunt("2 Wheeler");
		Game.Frames(10);
		s.EndStunt("2 Wheeler");
		Assert.Contains("Combo x1", Game.Screen());
		// The short jump added nothing to the total jump time.
		Assert.Equal(0f, PropertyManager.Instance.TotalJumpTime);
		// 70 frames (3.5 s) pass the three idle seconds, so the combo pays out.
		Game.Frames(70);
		Assert.InRange(CreditsManager.Instance.GetCreditBalance(), 11, 12); // 1 x (0.15 s x 10 + 0.5 s x 20)
		s.ActiveStunt("Jump");
		Game.Frames(20);
		s.CancelActiveStunts(); // as entering a mission zone does
		s.ActiveStunt("Jump");
		Game.Frames(3);
		s.EndStunt("Jump"); // 0.15 s of its own: too short, whatever ran before the cancel
		Assert.Equal(0f, PropertyManager.Instance.TotalJumpTime);
	}
}

public class SkidRules : Session
{
	[Fact]
	public void SkidMarks_LinkedSectionsMakeQuadsAcrossTheirPath_InARingThatWraps()
	{
		Driving();
		Skidmarks k = Skidmarks.Instance;
		int last = -1;
		// Mark i is put at x = i * 0.5 and linked to the mark before it, so each quad runs from
		// the previous section to its own. The returned id keeps counting past MaxMarks, while the
		// slot the mark fills is the id modulo MaxMarks.
		for (int i = 0; i <= k.MaxMarks + 1; i++) last = k.AddSkidMark(new Vector3(i * 0.5f, 0f, 0f), Vector3.up, 1f, 1f, last);
		Assert.Equal(k.MaxMarks + 1, last);
		Game.Frames(1);
		// Each slot holds four vertices: v[0] to v[3] are slot 0, v[4] to v[7] are slot 1, and
		// v[8] starts slot 2.
		Vector3[] v = k.GetComponent<MeshFilter>().mesh.vertices;
		Vector3 g = new Vector3(0f, k.GroundOffset, 0f);
		// Slot 0 holds mark MaxMarks, which runs from x = (MaxMarks - 1) * 0.5 to x = MaxMarks *
		// 0.5. Its corners sit 0.5 either side of the path along z, because the width is 1 and the
		// normal is up.
		Assert.Equal(new Vector3((k.MaxMarks - 1) * 0.5f, 0f, 0.5f) + g, v[0]);
		Assert.Equal(new Vector3(k.MaxMarks * 0.5f, 0f, -0.5f) + g, v[3]);
		Assert.Equal(new Vector3((k.MaxMarks + 1) * 0.5f, 0f, 0.5f) + g, v[6]);
		Assert.Equal(new Vector3(0.5f, 0f, 0.5f) + g, v[8]); // slot 2 still holds the first round's quad
		// A negative third argument is refused with -1.
		Assert.Equal(-1, k.AddSkidMark(Vector3.zero, Vector3.up, -1f, 1f, -1));
	}

	[Fact]
	public void WheelSlipRatio_KeepsTheSlipsSign_AndPassesOneBeyondThePeak()
	{
		Driving();
		CarWheel w = VehicleSetupManager.Instance.CurrentCarHandler.GetComponentsInChildren<CarWheel>()[0];
		Game.Run("skid 0");
		Assert.Equal(0f, w.getSidewaysSlipRatio());
		Game.Run("skid 5");
		float r = w.getSidewaysSlipRatio();
		// A slip of 5 is past the peak, so the ratio exceeds 1.
		Assert.True(r > 1f);
		Game.Run("skid -5");
		// The opposite slip gives the same ratio with its sign flipped, to three decimals.
		Assert.Equal(-r, w.getSidewaysSlipRatio(), 3);
	}
}
