/*
 * Keeps the player's lifetime statistics, achievement flags and one-time analytics flags, and
 * exposes them through a scene-wide static Instance. Awake reads every value back from
 * PlayerPrefs, and the Inc/TrySet methods change one value, write it at once through SaveHackCheck
 * under the same key name, and then check thresholds that call UnlockAchievement or
 * OneTimeAnalyticsRecord. UnlockAchievement pulls the title and reward from GetAchievementOther,
 * adds credits and queues a popup, so achievement IDs must agree across the lookup switches, the
 * threshold checks and the flag list. Start compares the last saved launch time with now to grant
 * a once-per-calendar-day credit bonus. Update also accumulates play time and distance, and routes
 * the Escape key to the pause screen or to a pre-close screen whose pause state is nested through
 * PauseGame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropertyManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the last instance that woke, so other scripts should read it only after
	/// Awake has run.
	/// </summary>
	public static PropertyManager Instance;

	public string BundleID;
	public string MoreGamesURLGPlay;
	public string MoreGamesURLAmazon;
	public string AppVersion;
	public string AppDate;

	public bool IsDebug;

	/// <summary>
	/// Shown while the pre-close state is on and hidden when it is off, by TogglePrecloseScreen.
	/// </summary>
	public GameObject PreCloseScreen;

	//Generic variables
	private string _MoreGamesURL = string.Empty;

	/// <summary>
	/// Holds either MoreGamesURLGPlay or MoreGamesURLAmazon, picked in Awake from StoreBuild.
	/// </summary>
	public string MoreGamesURL				{get { return _MoreGamesURL; } set { _MoreGamesURL = value;}}
	
	//Archivement items
	private List<bool> _HasCompletedAchievement = new List<bool>();
	
	/// <summary>
	/// Must match the achievement IDs 0 to 43 used by the description and title/reward switches,
	/// because Awake creates exactly this many flags and any ID at or past the count throws when
	/// the flag list is indexed.
	/// </summary>
	private int _TotalAchievements = 44;
	
	//Statistic items
	public float TotalPlayTime				{get; set;}
	public int TotalAppLaunches				{get; set;}
	public float TotalMetersDriven			{get; set;}
	public int TotalCarWrecks				{get; set;}

	public float FastestMissionCompletion	{get; set;}
	public int TotalMissionsCompleted		{get; set;}
	public int TotalMissionsAttempted		{get; set;}
	/// <summary>
	/// Streak counter for achievement 26; it is raised by IncMissionsPassedWithoutFail, zeroed by
	/// ResetMissionsPassedWithoutFail and saved on every change.
	/// </summary>
	private int MissionsPassedSinceFail;

	public float FastestSpeedDriven			{get; set;}

	public int TotalGreenMissionsCompleted	{get; set;}
	public int TotalOrangeMissionsCompleted	{get; set;}

	public int TotalBonusCoinsCollected		{get; set;}
	public float TotalDriftTime				{get; set;}
	public float TotalJumpTime				{get; set;}
	
	//Analytics items
	private List<bool> _HasRecordedAnalytics = new List<bool>();
	
	/// <summary>
	/// Must cover the IDs 0 to 13 handled in OneTimeAnalyticsRecord, since Awake builds one flag
	/// per ID and lookups index that list directly.
	/// </summary>
	private int _TotalOneTimeAnalytics = 14;
	
	//MISC items
	public StoreType StoreBuild;
	/// <summary>
	/// Kept only in memory and not loaded or saved here, so it starts false on every launch.
	/// </summary>
	private bool _HasPoppedInitialInterstitial;
	
	/// <summary>
	/// Index i is the completed flag for achievement i; the list is filled in index order in Awake.
	/// </summary>
	public List<bool> HasCompletedAchievement		{ get { return _HasCompletedAchievement; } set { _HasCompletedAchievement = value; } }
	public int TotalAchievements					{ get { return _TotalAchievements; } private set { _TotalAchievements = value; } }
	
	public List<bool> HasRecordedAnalytics			{ get { return _HasRecordedAnalytics; } set { _HasRecordedAnalytics = value; } }
	public int TotalOneTimeAnalytics				{ get { return _TotalOneTimeAnalytics; } private set { _TotalOneTimeAnalytics = value; } }
	
	public bool HasPoppedInitialInterstitial			{ get { return _HasPoppedInitialInterstitial; } set { _HasPoppedInitialInterstitial = value; } }
	
	/// <summary>
	/// Runs before any Start, so Instance and the loaded values are ready for Start and for other
	/// scripts' Start methods.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		
		//Load PlayerPrefs
		TotalAppLaunches			= PlayerPrefs.GetInt("TotalAppLaunches", 0) + 1;
		TotalPlayTime				= PlayerPrefs.GetFloat("TotalPlayTime", 0.0f);
		TotalMetersDriven			= PlayerPrefs.GetFloat("TotalMetersDriven", 0.0f);
		TotalCarWrecks				= PlayerPrefs.GetInt("TotalCarWrecks", 0);
		
		// A value of -1 means no mission time has been recorded yet; TrySetNewLowMissionTime
		// treats any negative value that way.
		FastestMissionCompletion	= PlayerPrefs.GetFloat("FastestMissionCompletion", -1.0f);
		TotalMissionsCompleted		= PlayerPrefs.GetInt("TotalMissionsCompleted", 0);
		TotalMissionsAttempted		= PlayerPrefs.GetInt("TotalMissionsAttempted", 0);
		
		FastestSpeedDriven			= PlayerPrefs.GetFloat("FastestSpeedDriven", 0.0f);
		
		TotalGreenMissionsCompleted	= PlayerPrefs.GetInt("TotalGreenMissionsCompleted", 0);
		TotalOrangeMissionsCompleted= PlayerPrefs.GetInt("TotalOrangeMissionsCompleted", 0);
		
		TotalBonusCoinsCollected	= PlayerPrefs.GetInt("TotalBonusCoinsCollected", 0);
		TotalDriftTime				= PlayerPrefs.GetFloat("TotalDriftTime", 0.0f);
		TotalJumpTime				= PlayerPrefs.GetFloat("TotalJumpTime", 0.0f);
		
		// Each flag comes from the key "HasAchievement" plus its index, and a stored 1 means done;
		// missing keys default to 0, so a new install starts with every flag false. The list is
		// appended to, so it is sized correctly only if it was empty before this loop.
		for(int i = 0; i < TotalAchievements; i++)
			HasCompletedAchievement.Add(PlayerPrefs.GetInt("HasAchievement" + i, 0) == 1 ? true : false);
			
		// Same scheme as the achievement flags, using keys "HasAnalytics" plus the index.
		for(int i = 0; i < TotalOneTimeAnalytics; i++)
			HasRecordedAnalytics.Add(PlayerPrefs.GetInt("HasAnalytics" + i, 0) == 1 ? true : false);
			
		MissionsPassedSinceFail = PlayerPrefs.GetInt("MissionsPassedSinceFail", 0);
		
		MoreGamesURL = StoreBuild == StoreType.Google_Play ? MoreGamesURLGPlay : MoreGamesURLAmazon;
		
		// Keeps the device screen from dimming or locking while the app runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	public bool IsGPlay()
	{
		if (StoreBuild == StoreType.Google_Play){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Order matters: the last launch time is read before SaveAppLaunchDate overwrites it, so the
	/// comparison always uses the previous launch.
	/// </summary>
	public void Start()
	{
		//Save PlayerPrefs
		SaveHackCheck.Instance.SaveInt("TotalAppLaunches", TotalAppLaunches);
		
		
		//Play of day rewards
		int LastAppLaunchTimestamp = LoadLastAppLaunchDate();
		
		// Turns the stored Unix-seconds value back into a UTC DateTime, so it can be compared
		// field by field with NowDate.
		System.DateTime LastDate = new System.DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc);
		LastDate = LastDate.AddSeconds(LastAppLaunchTimestamp);
    	
    	System.DateTime NowDate = System.DateTime.UtcNow;
    	
		// Elapsed seconds since the last launch; it only chooses the message in
		// GivePlayOfDayReward, not whether a reward is given.
		int DateDifference = GetNowTimestamp() - GetInputTimestamp(LastDate);
		
		// The three checks together grant the bonus whenever the UTC calendar date differs. For
		// example, a launch at 23:50 UTC followed by one at 00:10 UTC gives a different Day value
		// and therefore a reward, even though only 20 minutes have passed.
		if (LastDate.Day != NowDate.Day){ //New day
			GivePlayOfDayReward(DateDifference);
		}else if (LastDate.Month != NowDate.Month){ //New Month
			GivePlayOfDayReward(DateDifference);
		}else if (LastDate.Year != NowDate.Year){ //New Year
			GivePlayOfDayReward(DateDifference);
		}
    	
    	SaveAppLaunchDate();
	}
	
	/// <summary>
	/// Returns text for achievement AchievementID, worded as a goal when not done and as a past
	/// statement when done; an ID outside 0 to 43 gives an empty string.
	/// </summary>
	public string GetAchievementDescription(int AchievementID, bool HasCompleted)
	{
		string Desc = string.Empty;
		
		switch(AchievementID)
		{
		case 0:
			Desc = HasCompleted ? "Completed a chase mission in less than 2 minutes!" :
				"Complete a chase mission in less than 2 minutes";
			break;
		case 1:
			Desc = HasCompleted ? "Collected a total of 15 bonus coins!" :
				"Collect a total of 15 bonus coins";
			break;
		case 2:
			Desc = HasCompleted ? "Drifted for a total of 15 seconds!" :
				"Drift for a total of 15 seconds";
			break;
		case 3:
			Desc = HasCompleted ? "Played for a total of 10 minutes!" :
				"Play for a total of 10 minutes";
			break;
		case 4:
			Desc = HasCompleted ? "Completed a total of 10 Emergency Call (Green Marker) missions!" :
				"Complete a total of 10 Emergency Call (Green Marker) missions";
			break;
		case 5:
			Desc = HasCompleted ? "Completed a chase mission in less than 1 minute 30 seconds!" :
				"Complete a chase mission in less than 1 minute 30 seconds";
			break;
		case 6:
			Desc = HasCompleted ? "Collected a total of 30 bonus coins!" :
				"Collect a total of 30 bonus coins";
			break;
		case 7:
			Desc = HasCompleted ? "Drifted for a total of 30 seconds!" :
				"Drift for a total of 30 seconds";
			break;
		case 8:
			Desc = HasCompleted ? "Spent a total of 15 seconds mid-air doing jumps!" :
				"Spend a total of 15 seconds mid-air doing jumps";
			break;
		case 9:
			Desc = HasCompleted ? "Played for a total of 30 minutes!" :
				"Play for a total of 30 minutes";
			break;
		
		case 10:
			Desc = HasCompleted ? "Completed a chase mission in less than 1 minute!" :
				"Complete a chase mission in less than 1 minute";
			break;
		case 11:
			Desc = HasCompleted ? "Completed a total of 10 Police Chase (Orange Marker) missions!" :
				"Complete a total of 10 Police Chase (Orange Marker) missions";
			break;
		case 12:
			Desc = HasCompleted ? "Collected a total of 100 bonus coins!" :
				"Collect a total of 100 bonus coins";
			break;
		case 13:
			Desc = HasCompleted ? "Completed a chase mission in less than 45 seconds!" :
				"Complete a chase mission in less than 45 seconds";
			break;
		case 14:
			Desc = HasCompleted ? "Played for a total of 1 hour!" :
				"Play for a total of 1 hour";
			break;
		
		case 15:
			Desc = HasCompleted ? "Spent a total of 30 seconds mid-air doing jumps!" :
				"Spend a total of 30 seconds mid-air doing jumps";
			break;
		case 16:
			Desc = HasCompleted ? "Completed a total of 50 Emergency Call (Green Marker) missions!" :
				"Complete a total of 50 Emergency Call (Green Marker) missions";
			break;
		case 17:
			Desc = HasCompleted ? "Held a single drift for 10 seconds!" :
				"Hold a single drift for 10 seconds";
			break;
		case 18:
			Desc = HasCompleted ? "Drifted for a total of 100 seconds!" :
				"Drift for a total of 100 seconds";
			break;
		case 19:
			Desc = HasCompleted ? "Collected a total of 200 bonus coins!" :
				"Collect a total of 200 bonus coins";
			break;
		
		case 20:
			Desc = HasCompleted ? "Played for a total of 5 hours!" :
				"Play for a total of 5 hours";
			break;
		case 21:
			Desc = HasCompleted ? "Completed a total of 100 Emergency Call (Green Marker) missions!" :
				"Complete a total of 100 Emergency Call (Green Marker) missions";
			break;
		case 22:
			Desc = HasCompleted ? "Completed a chase mission in less than 30 seconds!" :
				"Complete a chase mission in less than 30 seconds";
			break;
		case 23:
			Desc = HasCompleted ? "Spent a total of 100 seconds mid-air doing jumps!" :
				"Spend a total of 100 seconds mid-air doing jumps";
			break;
		
		case 24:
			Desc = HasCompleted ? "Played for a total of 12 hours!" :
				"Play for a total of 12 hours";
			break;
		case 25:
			Desc = HasCompleted ? "Drifted for a total of 200 seconds!" :
				"Drift for a total of 200 seconds";
			break;
		
		case 26:
			Desc = HasCompleted ? "Completed 20 missions in a row without failure!" :
				"Complete 20 missions in a row without failure";
			break;
		case 27:
			Desc = HasCompleted ? "Completed a total of 50 Police Chase (Orange Marker) missions!" :
				"Complete a total of 50 Police Chase (Orange Marker) missions";
			break;
		
		case 28:
			Desc = HasCompleted ? "Held your car on 2 wheels for 5 seconds!" :
				"Hold your car on 2 wheels for 5 seconds";
			break;
		
		case 29:
			Desc = HasCompleted ? "Played for a total of 24 hours!" :
				"Play for a total of 24 hours";
			break;
		
		case 30:
			Desc = HasCompleted ? "Purchased all vehicles!" :
				"Purchase all vehicles";
			break;
		
		case 31:
			Desc = HasCompleted ? "Collected a total of 500 bonus coins!" :
				"Collect a total of 500 bonus coins";
			break;
		
		case 32:
			Desc = HasCompleted ? "Completed a total of 250 Emergency Call (Green Marker) missions!" :
				"Complete a total of 250 Emergency Call (Green Marker) missions";
			break;
		
		case 33:
			Desc = HasCompleted ? "Drifted for a total of 500 seconds!" :
				"Drift for a total of 500 seconds";
			break;
		
		case 34:
			Desc = HasCompleted ? "Spent a total of 200 seconds mid-air doing jumps!" :
				"Spend a total of 200 seconds mid-air doing jumps";
			break;
		
		case 35:
			Desc = HasCompleted ? "Completed a total of 100 Police Chase (Orange Marker) missions!" :
				"Complete a total of 100 Police Chase (Orange Marker) missions";
			break;
		
		case 36:
			Desc = HasCompleted ? "Completed a total of 500 Emergency Call (Green Marker) missions!" :
				"Complete a total of 500 Emergency Call (Green Marker) missions";
			break;
		
		case 37:
			Desc = HasCompleted ? "Drifted for a total of 1000 seconds!" :
				"Drift for a total of 1000 seconds";
			break;
		
		case 38:
			Desc = HasCompleted ? "Spent a total of 500 seconds mid-air doing jumps!" :
				"Spend a total of 500 seconds mid-air doing jumps";
			break;
		
		case 39:
			Desc = HasCompleted ? "Collected a total of 1000 bonus coins!" :
				"Collect a total of 1000 bonus coins";
			break;
		
		case 40:
			Desc = HasCompleted ? "Completed a total of 250 Police Chase (Orange Marker) missions!" :
				"Complete a total of 250 Police Chase (Orange Marker) missions";
			break;
		
		case 41:
			Desc = HasCompleted ? "Spent a total of 1000 seconds mid-air doing jumps!" :
				"Spend a total of 1000 seconds mid-air doing jumps";
			break;
		
		case 42:
			Desc = HasCompleted ? "Completed a total of 500 Police Chase (Orange Marker) missions!" :
				"Complete a total of 500 Police Chase (Orange Marker) missions";
			break;
		
		case 43:
			Desc = HasCompleted ? "Purchased all upgrades for all vehicles! (Congratulations!)" :
				"Purchase all upgrades for all vehicles";
			break;
		}
		
		return Desc;
	}
	
	/// <summary>
	/// Request must be exactly "title" or "reward" (case-sensitive); any other value returns an
	/// empty string. An unknown AchID falls through the switch, giving an empty title and the
	/// reward "0".
	/// </summary>
	public string GetAchievementOther(int AchID, string Request)
	{
		string Title = string.Empty;
		int Reward = 0;
		
		switch(AchID)
		{
		case 0:
			Title = "Got 'em";
			Reward = 500;
			break;
		
		case 1:
			Title = "Coin Grabber";
			Reward = 500;
			break;
			
		case 2:
			Title = "Slip n' Slide";
			Reward = 500;
			break;
		
		case 3:
			Title = "10 Minutes!";
			Reward = 1000;
			break;
			
		case 4:
			Title = "Reporting for Duty";
			Reward = 1000;
			break;
		
		case 5:
			Title = "The Chase";
			Reward = 1500;
			break;
		
		case 6:
			Title = "Money money money";
			Reward = 1500;
			break;
			
		case 7:
			Title = "Drifter";
			Reward = 2000;
			break;
		
		case 8:
			Title = "Bunny Hop";
			Reward = 2000;
			break;
		
		case 9:
			Title = "Half Hour Hero";
			Reward = 3000;
			break;
		
		case 10:
			Title = "Prepared Patrol";
			Reward = 3000;
			break;
			
		case 11:
			Title = "Pull Over!";
			Reward = 5000;
			break;
		
		case 12:
			Title = "1UP";
			Reward = 5000;
			break;
		
		case 13:
			Title = "Halt!";
			Reward = 6000;
			break;
		
		case 14:
			Title = "Experienced Driver";
			Reward = 7500;
			break;
		
		case 15:
			Title = "Pogo Car";
			Reward = 8000;
			break;
		
		case 16:
			Title = "Emergency Response";
			Reward = 8000;
			break;
		
		case 17:
			Title = "Road Skater";
			Reward = 10000;
			break;
			
		case 18:
			Title = "Burn Rubber";
			Reward = 10000;
			break;
		
		case 19:
			Title = "Bling";
			Reward = 15000;
			break;
			
		case 20:
			Title = "Expert Driver";
			Reward = 15000;
			break;
		
		case 21:
			Title = "Feeling Green";
			Reward = 20000;
			break;
		
		case 22:
			Title = "Fast Lane";
			Reward = 25000;
			break;
		
		case 23:
			Title = "Frog Hopper";
			Reward = 25000;
			break;
		
		case 24:
			Title = "Professional Driver";
			Reward = 25000;
			break;
		
		case 25:
			Title = "Donutter";
			Reward = 30000;
			break;
			
		case 26:
			Title = "Winning Link";
			Reward = 35000;
			break;
			
		case 27:
			Title = "Traffic Cop";
			Reward = 40000;
			break;
		
		case 28:
			Title = "Sidewinder";
			Reward = 50000;
			break;
		
		case 29:
			Title = "Master Driver";
			Reward = 50000;
			break;
		
		case 30:
			Title = "The Collector";
			Reward = 50000;
			break;
			
		case 31:
			Title = "Car Dispenser";
			Reward = 50000;
			break;
			
		case 32:
			Title = "It's an Emergency!";
			Reward = 50000;
			break;
		
		case 33:
			Title = "DRIIIFT!";
			Reward = 80000;
			break;
		
		case 34:
			Title = "Take Flight";
			Reward = 80000;
			break;
		
		case 35:
			Title = "Police Chief";
			Reward = 80000;
			break;
		
		case 36:
			Title = "EMERGENCY!!!";
			Reward = 100000;
			break;
		
		case 37:
			Title = "Drift King";
			Reward = 150000;
			break;
		
		case 38:
			Title = "Wooly Jumper";
			Reward = 150000;
			break;
		
		case 39:
			Title = "Money Shower";
			Reward = 150000;
			break;
		
		case 40:
			Title = "Speedy Wheels";
			Reward = 200000;
			break;
		
		case 41:
			Title = "Mid-air Master";
			Reward = 350000;
			break;
		
		case 42:
			Title = "Under Arrest";
			Reward = 500000;
			break;
		
		case 43:
			Title = "Completionist";
			Reward = 1000000;
			break;
		}
		
		// The reward comes back as text, so UnlockAchievement has to parse it with int.Parse.
		if (Request == "title"){
			return Title;
		}else if (Request == "reward"){
			return Reward.ToString();
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Logs each analytics milestone at most once across launches. The flag is set and saved before
	/// the event is sent, so repeated threshold checks in Update and IncTotalMissionsCompleted
	/// return early. An ID of 14 or more throws at the flag lookup.
	/// </summary>
	public void OneTimeAnalyticsRecord(int ID)
	{
		if (HasRecordedAnalytics[ID]){
			return;
		}
		
		HasRecordedAnalytics[ID] = true;
		
		SaveHackCheck.Instance.SaveInt("HasAnalytics" + ID, 1);
		
		switch (ID)
		{
		case 0:
			GoogleAnalytics.Instance.LogEvent("Total Levels Played", "40+", string.Empty, 0);
			break;
		case 1:
			GoogleAnalytics.Instance.LogEvent("Total Levels Played", "100+", string.Empty, 0);
			break;
		case 2:
			GoogleAnalytics.Instance.LogEvent("Total Levels Played", "500+", string.Empty, 0);
			break;
		case 3:
			GoogleAnalytics.Instance.LogEvent("Total Levels Played", "1000+", string.Empty, 0);
			break;
		case 4:
			GoogleAnalytics.Instance.LogEvent("Total Levels Played", "2000+", string.Empty, 0);
			break;
		case 5:
			GoogleAnalytics.Instance.LogEvent("Total Levels Played", "3000+", string.Empty, 0);
			break;
		case 6:
			GoogleAnalytics.Instance.LogEvent("Total Levels Played", "4000+", string.Empty, 0);
			break;
		case 7:
			GoogleAnalytics.Instance.LogEvent("Total Levels Played", "5000+", string.Empty, 0);
			break;
		case 8:
			GoogleAnalytics.Instance.LogEvent("Play Time Without Upgrades", "10m+", string.Empty, 0);
			break;
		case 9:
			GoogleAnalytics.Instance.LogEvent("Play Time Without Upgrades", "20m+", string.Empty, 0);
			break;
		case 10:
			GoogleAnalytics.Instance.LogEvent("Play Time Without Upgrades", "30m+", string.Empty, 0);
			break;
		case 11:
			GoogleAnalytics.Instance.LogEvent("Play Time Without Upgrades", "40m+", string.Empty, 0);
			break;
		case 12:
			GoogleAnalytics.Instance.LogEvent("Play Time Without Upgrades", "50m+", string.Empty, 0);
			break;
		case 13:
			GoogleAnalytics.Instance.LogEvent("Play Time Without Upgrades", "60m+", string.Empty, 0);
			break;
		}
	}
	
	/// <summary>
	/// Does nothing for an achievement that is already done, so the threshold callers can call it
	/// on every increment. Otherwise it marks and saves the flag, then adds the reward from
	/// GetAchievementOther and shows a popup. For example, ID 6 gives the title "Money money money"
	/// and adds 1500 credits.
	/// </summary>
	public void UnlockAchievement(int AchID)
	{
		if (HasCompletedAchievement[AchID]){
			return;
		}
		
		GoogleAnalytics.Instance.LogEvent("Achievements Unlocked", "Achievement " + AchID, string.Empty, 0);
		
		// The flag is set before credits are added, so a repeated call during the same frame or
		// later returns at the check above and cannot pay twice.
		HasCompletedAchievement[AchID] = true;
		
		SaveHackCheck.Instance.SaveInt("HasAchievement" + AchID, 1);
		
		string Title = GetAchievementOther(AchID, "title");
		int Reward = int.Parse(GetAchievementOther(AchID, "reward"));
		
		CreditsManager.Instance.AddCredits(Reward);
		
		// "n0" formats with group separators and no decimals, so 1500000 would show as 1,500,000
		// under a culture that uses commas.
		HelpScreenManager.Instance.SetAfterAdvert(true, "Achievement Unlocked!",
			"\"" + Title + "\" achievement unlocked!\n\n" + Reward.ToString("n0") + " CR rewarded!", false);
	}
	
	/// <summary>
	/// Counts vehicles that ItemManager reports as fully upgraded. As a side effect it unlocks
	/// achievement 43 when every vehicle qualifies, so that achievement is checked only when this
	/// method is called.
	/// </summary>
	public int GetFullyUpgradedVehicleCount()
	{	int Total = 0;
		for (int i = 0; i < VehicleManager.Instance.TotalVehicles; i++){
			if (ItemManager.Instance.CheckHasAllUpgrades(i)){
				Total++;
			}
		}
		
		if (Total >= VehicleManager.Instance.TotalVehicles){
			UnlockAchievement(43);
		}
		
		return Total;
	}
	
	public int GetTotalOwnedUpgrades()
	{
		return ItemManager.Instance.GetTotalUpgradesPurchased();
	}
	
	public int GetTotalOwnedVehicles()
	{
		return VehicleManager.Instance.GetTotalOwnedVehicles();
	}
	
	/// <summary>
	/// Unlike the other counters, this one has no achievement thresholds here; it is only counted
	/// and saved.
	/// </summary>
	public void IncTotalCarWrecks()
	{
		TotalCarWrecks++;
		SaveHackCheck.Instance.SaveInt("TotalCarWrecks", TotalCarWrecks);
	}
	
	/// <summary>
	/// All thresholds are checked on each call; those already unlocked return early in
	/// UnlockAchievement. For example, going from 29 to 30 coins leaves achievement 1 unchanged and
	/// unlocks achievement 6.
	/// </summary>
	public void IncTotalBonusCoins()
	{
		TotalBonusCoinsCollected++;
		SaveHackCheck.Instance.SaveInt("TotalBonusCoinsCollected", TotalBonusCoinsCollected);
		if (TotalBonusCoinsCollected >= 15){
			UnlockAchievement(1);
		}
		if (TotalBonusCoinsCollected >= 30){
			UnlockAchievement(6);
		}
		if (TotalBonusCoinsCollected >= 100){
			UnlockAchievement(12);
		}
		if (TotalBonusCoinsCollected >= 200){
			UnlockAchievement(19);
		}
		if (TotalBonusCoinsCollected >= 500){
			UnlockAchievement(31);
		}
		if (TotalBonusCoinsCollected >= 1000){
			UnlockAchievement(39);
		}
	}
	
	/// <summary>
	/// Adds the drift time passed in and saves the running total. If one call jumps past several
	/// thresholds, for example from 10 to 120 seconds, achievements 2, 7 and 18 all unlock in that
	/// call, each with its own popup.
	/// </summary>
	public void IncTotalDriftTime(float DriftTime)
	{
		TotalDriftTime += DriftTime;
		SaveHackCheck.Instance.SaveFloat("TotalDriftTime", TotalDriftTime);
		
		if (TotalDriftTime >= 15.0f){
			UnlockAchievement(2);
		}
		if (TotalDriftTime >= 30.0f){
			UnlockAchievement(7);
		}
		if (TotalDriftTime >= 100.0f){
			UnlockAchievement(18);
		}
		if (TotalDriftTime >= 200.0f){
			UnlockAchievement(25);
		}
		if (TotalDriftTime >= 500.0f){
			UnlockAchievement(33);
		}
		if (TotalDriftTime >= 1000.0f){
			UnlockAchievement(37);
		}
	}
	
	/// <summary>
	/// Works the same way as IncTotalDriftTime, with its own thresholds for the jump achievements.
	/// </summary>
	public void IncTotalJumpTime(float JumpTime)
	{
		TotalJumpTime += JumpTime;
		SaveHackCheck.Instance.SaveFloat("TotalJumpTime", TotalJumpTime);
		
		if (TotalJumpTime >= 15.0f){
			UnlockAchievement(8);
		}
		if (TotalJumpTime >= 30.0f){
			UnlockAchievement(15);
		}
		if (TotalJumpTime >= 100.0f){
			UnlockAchievement(23);
		}
		if (TotalJumpTime >= 200.0f){
			UnlockAchievement(34);
		}
		if (TotalJumpTime >= 500.0f){
			UnlockAchievement(38);
		}
		if (TotalJumpTime > 1000.0f){
			UnlockAchievement(41);
		}
	}
	
	/// <summary>
	/// Achievement 26 unlocks once the streak reaches 20; any later increments only save the larger
	/// count.
	/// </summary>
	public void IncMissionsPassedWithoutFail()
	{
		MissionsPassedSinceFail++;
		SaveHackCheck.Instance.SaveInt("MissionsPassedSinceFail", MissionsPassedSinceFail);
		
		if (MissionsPassedSinceFail >= 20){
			UnlockAchievement(26);
		}
	}
	
	public void ResetMissionsPassedWithoutFail()
	{
		MissionsPassedSinceFail = 0;
		SaveHackCheck.Instance.SaveInt("MissionsPassedSinceFail", MissionsPassedSinceFail);
	}
	
	/// <summary>
	/// Only counted and saved; no achievement or analytics check depends on it here.
	/// </summary>
	public void IncTotalMissionsAttempted()
	{
		TotalMissionsAttempted++;
		SaveHackCheck.Instance.SaveInt("TotalMissionsAttempted", TotalMissionsAttempted);
	}
	
	/// <summary>
	/// Crossing each completed-mission milestone sends one analytics event, using IDs 0 to 7. The
	/// flags keep each one from firing again.
	/// </summary>
	public void IncTotalMissionsCompleted()
	{
		TotalMissionsCompleted++;
		SaveHackCheck.Instance.SaveInt("TotalMissionsCompleted", TotalMissionsCompleted);
		
		if (TotalMissionsCompleted >= 40){
			OneTimeAnalyticsRecord(0);
		}
		if (TotalMissionsCompleted >= 100){
			OneTimeAnalyticsRecord(1);
		}
		if (TotalMissionsCompleted >= 500){
			OneTimeAnalyticsRecord(2);
		}
		if (TotalMissionsCompleted >= 1000){
			OneTimeAnalyticsRecord(3);
		}
		if (TotalMissionsCompleted >= 2000){
			OneTimeAnalyticsRecord(4);
		}
		if (TotalMissionsCompleted >= 3000){
			OneTimeAnalyticsRecord(5);
		}
		if (TotalMissionsCompleted >= 4000){
			OneTimeAnalyticsRecord(6);
		}
		if (TotalMissionsCompleted >= 5000){
			OneTimeAnalyticsRecord(7);
		}
	}
	
	/// <summary>
	/// Thresholds 10, 50, 100, 250 and 500 map to achievements 4, 16, 21, 32 and 36.
	/// </summary>
	public void IncTotalGreenMissionsCompleted()
	{
		TotalGreenMissionsCompleted++;
		SaveHackCheck.Instance.SaveInt("TotalGreenMissionsCompleted", TotalGreenMissionsCompleted);
		
		if (TotalGreenMissionsCompleted >= 10){
			UnlockAchievement(4);
		}
		if (TotalGreenMissionsCompleted >= 50){
			UnlockAchievement(16);
		}
		if (TotalGreenMissionsCompleted >= 100){
			UnlockAchievement(21);
		}
		if (TotalGreenMissionsCompleted >= 250){
			UnlockAchievement(32);
		}
		if (TotalGreenMissionsCompleted >= 500){
			UnlockAchievement(36);
		}
	}
	
	/// <summary>
	/// Thresholds 10, 50, 100, 250 and 500 map to achievements 11, 27, 35, 40 and 42.
	/// </summary>
	public void IncTotalOrangeMissionsCompleted()
	{
		TotalOrangeMissionsCompleted++;
		SaveHackCheck.Instance.SaveInt("TotalOrangeMissionsCompleted", TotalOrangeMissionsCompleted);
		
		if (TotalOrangeMissionsCompleted >= 10){
			UnlockAchievement(11);
		}
		if (TotalOrangeMissionsCompleted >= 50){
			UnlockAchievement(27);
		}
		if (TotalOrangeMissionsCompleted >= 100){
			UnlockAchievement(35);
		}
		if (TotalOrangeMissionsCompleted >= 250){
			UnlockAchievement(40);
		}
		if (TotalOrangeMissionsCompleted >= 500){
			UnlockAchievement(42);
		}
	}
	
	/// <summary>
	/// Saves a new best time when it is lower, or when no time is stored yet (the -1 sentinel). A
	/// completion time of 0 would always become the best.
	/// </summary>
	public void TrySetNewLowMissionTime(float CompletionTime)
	{
		if (CompletionTime < FastestMissionCompletion || FastestMissionCompletion < 0.0f){
			FastestMissionCompletion = CompletionTime;
			SaveHackCheck.Instance.SaveFloat("FastestMissionCompletion", FastestMissionCompletion);
		}
	}
	
	/// <summary>
	/// Called every driving frame from Update, so a save happens only on frames that set a new
	/// maximum.
	/// </summary>
	public void TrySetNewFastestSpeed(float Speed)
	{
		if (Speed > FastestSpeedDriven){
			FastestSpeedDriven = Speed;
			SaveHackCheck.Instance.SaveFloat("FastestSpeedDriven", FastestSpeedDriven);
		}
	}
	
	/// <summary>
	/// Reads the Hour, Minute and Second fields of an offset from the Unix epoch; for example, 3725
	/// seconds gives "1h 2m 5s".
	/// </summary>
	public string TextFriendlyDuration(int InSeconds)
	{
		System.DateTime end = new System.DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc);
		end = end.AddSeconds(InSeconds);
		
		return (end.Hour != 1 ? 	"" + end.Hour+"h"	: "" + end.Hour +"h") + " "
			+ (end.Minute != 1 ? 	"" + end.Minute+"m" : "" + end.Minute +"m") + " "
			+ (end.Second != 1 ? 	"" + end.Second+"s"	: "" + end.Second +"s");
	}
	
	/// <summary>
	/// Distance and play time change every frame and are saved only here or when SaveStatData is
	/// called, so a crash loses progress since the last save.
	/// </summary>
	private void OnApplicationQuit()
	{
		SaveStatData();
	}
	
	/// <summary>
	/// Writes the two per-frame counters that the Inc methods do not save as they change.
	/// </summary>
	public void SaveStatData()
	{
		SaveHackCheck.Instance.SaveFloat("TotalMetersDriven", TotalMetersDriven);
		SaveHackCheck.Instance.SaveFloat("TotalPlayTime", TotalPlayTime);
	}
	
	/// <summary>
	/// Time.deltaTime is scaled by Time.timeScale, so while PauseGame holds the scale at 0, no play
	/// time or distance is added.
	/// </summary>
	private void Update()
	{
		TotalPlayTime += Time.deltaTime;
		
		if (TotalPlayTime >= 600.0f){
			UnlockAchievement(3);
		}
		// The play-time analytics events 8 to 13 are logged only while TutorialManager's
		// Tutorials[10] is false, at 10-minute steps from 600 to 3600 seconds.
		if (TotalPlayTime >= 600.0f && !TutorialManager.Instance.Tutorials[10]){
			OneTimeAnalyticsRecord(8);
		}
		if (TotalPlayTime >= 1200.0f && !TutorialManager.Instance.Tutorials[10]){
			OneTimeAnalyticsRecord(9);
		}
		// Achievement 9 is checked regardless of the tutorial flag; only the analytics call inside
		// depends on it.
		if (TotalPlayTime >= 1800.0f){
			UnlockAchievement(9);
			if (!TutorialManager.Instance.Tutorials[10]){
				OneTimeAnalyticsRecord(10);
			}
		}
		if (TotalPlayTime >= 2400.0f && !TutorialManager.Instance.Tutorials[10]){
			OneTimeAnalyticsRecord(11);
		}
		if (TotalPlayTime >= 3000.0f && !TutorialManager.Instance.Tutorials[10]){
			OneTimeAnalyticsRecord(12);
		}
		if (TotalPlayTime >= 3600.0f){
			UnlockAchievement(14);
			if (!TutorialManager.Instance.Tutorials[10]){
				OneTimeAnalyticsRecord(13);
			}
		}
		// 18000, 43200 and 86400 seconds are 5, 12 and 24 hours of play, matching the descriptions
		// of achievements 20, 24 and 29.
		if (TotalPlayTime >= 18000.0f){
			UnlockAchievement(20);
		}
		if (TotalPlayTime >= 43200.0f){
			UnlockAchievement(24);
		}
		if (TotalPlayTime >= 86400.0f){
			UnlockAchievement(29);
		}
		
		if (VehicleSetupManager.Instance.IsDrivingVehicle){
			// The speed is divided by 2.5 and by 2.237, then scaled by the frame time. For
			// example, a speed of 56 adds about 10 units per second (56 / 2.5 / 2.237 ≈ 10.01).
			TotalMetersDriven += VehicleSetupManager.Instance.GetVehicleSpeed() / 2.5f / 2.237f * Time.deltaTime;
			TrySetNewFastestSpeed(VehicleSetupManager.Instance.GetVehicleSpeed());
		}
		
		// Escape opens the pause screen only while driving with no pass/fail or end screen
		// showing. Otherwise it opens the pre-close screen; Escape never closes it again, so that
		// must be done through the toggle methods.
		if (Input.GetKeyDown(KeyCode.Escape)){
			if (VehicleSetupManager.Instance.IsDrivingVehicle &&
					!MissionManager.Instance.PassFailScreen.activeInHierarchy &&
					!HelpScreenManager.Instance.EndScreen.activeInHierarchy){
				HelpScreenManager.Instance.SetPauseScreen();
			}else if (!PrecloseState){
				TogglePrecloseScreen();
			}
		}
	}
	
	public void TogglePrecloseScreen()
	{
		TogglePrecloseScreen(!PrecloseState);
	}
	
	/// <summary>
	/// Pauses as a secondary pause so that closing the screen restores whatever pause state was in
	/// place before. The banner is hidden while the screen is open, and it is shown again and the
	/// back-screen banners are reset when it closes.
	/// </summary>
	public void TogglePrecloseScreen(bool force)
	{
		PauseGame(force, true, true);
		if (force){
			AdMob_Manager.Instance.hideBanner(true);
		}else{
			AdMob_Manager.Instance.showBanner(true, false);
			IAS_Manager.Instance.ResetBackscreenBanners();
		}
		PreCloseScreen.SetActive(force);
		PrecloseState = force;
	}
	
	
	/// <summary>
	/// Pause state saved when a secondary pause starts, and restored when that secondary pause
	/// ends.
	/// </summary>
	private bool StoredPauseState;
	private bool PrecloseState = false;
	
	private bool _IsPaused = false;
	
	public bool IsPaused { get { return _IsPaused; } set { _IsPaused = value; } }
	
	/// <summary>
	/// A primary call sets IsPaused directly. A secondary call to pause first saves the current
	/// state, and a secondary call to unpause restores it. For example, unpaused → secondary pause
	/// saves false and sets the time scale to 0 → secondary unpause sets IsPaused back to false and
	/// the time scale to 1. A call asking for the current state changes nothing.
	/// </summary>
	public void PauseGame(bool DoPause, bool IsSecondary=false, bool PauseAudio=true)
	{
		if (IsSecondary && DoPause){ //Secondary pause requires saving
			StoredPauseState = IsPaused;
		}
		
		if (IsPaused == DoPause){ //No need to apply
			return;
		}
		
		if (!IsSecondary){ //Primary toggle
			IsPaused = DoPause;
		}else if (DoPause){ //Secondary asking to pause
			IsPaused = true;
		}else{ //Secondary asking to unpause
			IsPaused = StoredPauseState;
		}
		
		// The time scale follows DoPause, not the final IsPaused value, and the audio mute follows
		// the same flag when PauseAudio is true.
		Time.timeScale = DoPause ? 0.0f : 1.0f;
		if (PauseAudio){
			SoundManager.Instance.ToggleMuteAudio(true, DoPause);
		}
	}
	
	//Play of day Rewards
	public int PlayOfDayReward = 3000;
	
	/// <summary>
	/// Picks the first threshold that DateDifference does not exceed, with each bound inclusive.
	/// For example, 100000 seconds is above 86400 and at most 172800, so it gets the "missed
	/// yesterday" text; anything above 2592000 gets the final message.
	/// </summary>
	private void GivePlayOfDayReward(int DateDifference)
	{
		int[] Thresholds = new int[8];
		Thresholds[0] = 3600; 		//1hr
		Thresholds[1] = 43200;		//12hr
		Thresholds[2] = 86400;		//24hr
		Thresholds[3] = 172800;	//2 days
		Thresholds[4] = 432000;	//5 days
		Thresholds[5] = 604800;	//1 week
		Thresholds[6] = 1209600;	//2 weeks
		Thresholds[7] = 2592000;	//1 month
		
		string Body = string.Empty;
		
		if (DateDifference <= Thresholds[0]){ //1h
			// The bracketed hex codes and "[-]" are color tags inside the body text, so they must
			// stay balanced when a message is edited.
			Body = "[62B34E]You're back so soon!\n\nYou've been given [00FF00]" + PlayOfDayReward +
				"[-] cr for playing today![-]";
		}else if (DateDifference <= Thresholds[1]){ //12h
			Body = "[62B34E]Hey you're back!\n\nYou've been given [00FF00]" + PlayOfDayReward +
				"[-] cr for playing today![-]";
		}else if (DateDifference <= Thresholds[2]){ //24h
			Body = "[62B34E]Welcome back!\n\nYou've been given [00FF00]" + PlayOfDayReward +
				"[-] cr for playing today![-]";
		}else if (DateDifference <= Thresholds[3]){ //2d
			Body = "[62B34E]You missed your play of the day bonus yesterday!\n\nYou've been given [00FF00]" + PlayOfDayReward +
				"[-] cr for playing today![-]";
		}else if (DateDifference <= Thresholds[4]){ //5d
			Body = "[62B34E]You've missed a few play of the day bonuses!\n\nYou've been given [00FF00]" + PlayOfDayReward +
				"[-] cr for playing today![-]";
		}else if (DateDifference <= Thresholds[5]){ //1w
			Body = "[62B34E]Aww you haven't played since last week!\n\nYou've been given [00FF00]" + PlayOfDayReward +
				"[-] cr for playing today![-]";
		}else if (DateDifference <= Thresholds[6]){ //2w
			Body = "[62B34E]You're back, you haven't played for a while!\n\nYou've been given [00FF00]" + PlayOfDayReward +
				"[-] cr for playing today![-]";
		}else if (DateDifference <= Thresholds[7]){ //1m
			Body = "[62B34E]Wow you haven't played in a long time!\n\nYou've been given [00FF00]" + PlayOfDayReward +
				"[-] cr for playing today![-]";
		}else{ //More than a month
			Body = "[62B34E]Welcome back! You haven't played in a long time and have missed a lot of rewards!" +
				"\n\nYou've been given [00FF00]" + PlayOfDayReward + "[-] cr for playing today![-]";
		}
		
		CreditsManager.Instance.AddCredits(PlayOfDayReward);
		
		HelpScreenManager.Instance.SetAfterAdvert(true,
			"Welcome back!",
			Body, false);
	}
	
	/// <summary>
	/// Seconds since the Unix epoch in UTC, converted through float and rounded to an int.
	/// </summary>
	public int GetNowTimestamp()
	{
		System.DateTime UnixEpoch = new System.DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc);
		return Mathf.RoundToInt((float)(System.DateTime.UtcNow - UnixEpoch).TotalSeconds);
	}
	
	/// <summary>
	/// Same conversion as GetNowTimestamp but for a given DateTime, so both sides of the difference
	/// in Start are rounded the same way.
	/// </summary>
	public int GetInputTimestamp(System.DateTime TimeInput)
	{
		System.DateTime UnixEpoch = new System.DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc);
		return Mathf.RoundToInt((float)(TimeInput - UnixEpoch).TotalSeconds);
	}
	
	/// <summary>
	/// Falls back to the current time when no launch has been saved, which Start relies on to skip
	/// the bonus on a first launch.
	/// </summary>
	private int LoadLastAppLaunchDate()
	{
		return PlayerPrefs.GetInt("LastLaunchTimestamp", GetNowTimestamp());
	}
	
	/// <summary>
	/// Called at the end of Start after the bonus check, so the next launch compares against this
	/// one.
	/// </summary>
	private void SaveAppLaunchDate()
	{
		SaveHackCheck.Instance.SaveInt("LastLaunchTimestamp", GetNowTimestamp());
	}
	
	/// <summary>
	/// The underlying int values 0 and 1 are fixed explicitly; StoreBuild is compared against them
	/// in Awake and IsGPlay.
	/// </summary>
	public enum StoreType : int
	{
		Google_Play = 0,
		Amazon = 1,
	}
}
