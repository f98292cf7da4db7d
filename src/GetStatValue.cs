using UnityEngine;

/// <summary>
/// Simple little script to get player statistic values
/// Simply apply to a label and enter the required stat
/// in the inspector, and choose whether it
/// uses OnEnable or OnUpdate
/// </summary>
public class GetStatValue : MonoBehaviour
{
	public UILabel SelfLabel;	//Text label to replace text with
	public enum DoUpdate{OnEnable, OnUpdate}	//Type of update to use
	public DoUpdate UpdateCheck;
	public string StatRequest;	//Statistic to get (type as a string)
	
	PropertyManager PM;
	
	void OnEnable ()
	{
		PM = PropertyManager.Instance;
		
		switch (UpdateCheck)
		{
		case DoUpdate.OnUpdate :	//If set to update, let Update() handle it
			return;
		}
		
		switch (StatRequest)
		{
		case "TotalPlayTime" :		//Get total playtime of the player in seconds, formatted
			SelfLabel.text = PM.TextFriendlyDuration(Mathf.RoundToInt(PM.TotalPlayTime));
			break;
		
		case "TotalLaunches" :		//Get the total number of times player has launched game
			SelfLabel.text = PM.TotalAppLaunches.ToString();
			break;
		
		case "TotalMilesDriven" :	//Get total meters driven by player, converted to miles
			SelfLabel.text = (PM.TotalMetersDriven/1609.344f).ToString("F2")+" miles";
			break;
		
		case "FullUpgradedVehicles" :	//Count up the amount of fully-upgraded vehicles the player owns
			SelfLabel.text = PM.GetFullyUpgradedVehicleCount().ToString();
			break;
		
		case "UpgradesPurchased" :		//Get the total amount of upgrades a player owns
			SelfLabel.text = PM.GetTotalOwnedUpgrades().ToString();
			break;
		
		case "CarsPurchased" :			//Get the total amount of vehicles a player owns
			SelfLabel.text = PM.GetTotalOwnedVehicles().ToString();
			break;
		
		case "TotalCarWrecks" :			//Get the total amount of times a player has wrecked their car
			SelfLabel.text = PM.TotalCarWrecks.ToString();
			break;
		
		case "FastestMissionCompletion" :	//Get the shortest total time a mission has been completed within
			SelfLabel.text = (PM.FastestMissionCompletion < 0) ? "???" : PM.FastestMissionCompletion.ToString("F2");
			break;
		
		case "MissionsCompleted" :			//Get the total missions completed by the player
			SelfLabel.text = PM.TotalMissionsCompleted.ToString();
			break;
		
		case "FastestSpeedDriven" :			//Get the fastest speed driven/reached by player
			SelfLabel.text = PM.FastestSpeedDriven.ToString("F2") + " KM/H";
			break;
		
		case "TotalCreditsEarned" :			//Get the total number of credits banked, but not spent
			SelfLabel.text = CreditsManager.Instance.GetCreditsEarned().ToString("n0");
			break;
		
		case "MissionsPassedFailed" :		//Get total missions passed over the total number of missions attempted
			string MissionsText = string.Empty;
			MissionsText += "[99EEFF]"+PM.TotalMissionsCompleted+"[-]";
			MissionsText += "/";
			MissionsText += "[44DDFF]"+PM.TotalMissionsAttempted+"[-]";
			SelfLabel.text = MissionsText;
			break;
		}
	}
	
	void Update ()
	{
		if (UpdateCheck != DoUpdate.OnUpdate)
			return;
		
		switch (StatRequest)
		{
		case "TotalPlayTime" :		//Get total playtime of the player in seconds, formatted
			SelfLabel.text = PM.TextFriendlyDuration(Mathf.RoundToInt(PM.TotalPlayTime));
			break;
		
		case "TotalLaunches" :		//Get the total number of times player has launched game
			SelfLabel.text = PM.TotalAppLaunches.ToString();
			break;
		
		case "TotalMilesDriven" :	//Get total meters driven by player, converted to miles
			SelfLabel.text = (PM.TotalMetersDriven/1609.344f).ToString("F2")+" miles";
			break;
		
		case "FullUpgradedVehicles" :	//Count up the amount of fully-upgraded vehicles the player owns
			SelfLabel.text = PM.GetFullyUpgradedVehicleCount().ToString();
			break;
		
		case "UpgradesPurchased" :		//Get the total amount of upgrades a player owns
			SelfLabel.text = PM.GetTotalOwnedUpgrades().ToString();
			break;
		
		case "CarsPurchased" :			//Get the total amount of vehicles a player owns
			SelfLabel.text = PM.GetTotalOwnedVehicles().ToString();
			break;
		
		case "TotalCarWrecks" :			//Get the total amount of times a player has wrecked their car
			SelfLabel.text = PM.TotalCarWrecks.ToString();
			break;
		
		case "FastestMissionCompletion" :	//Get the shortest total time a mission has been completed within
			SelfLabel.text = (PM.FastestMissionCompletion < 0) ? "???" : PM.FastestMissionCompletion.ToString("F2");
			break;
		
		case "MissionsCompleted" :			//Get the total missions completed by the player
			SelfLabel.text = PM.TotalMissionsCompleted.ToString();
			break;
		
		case "FastestSpeedDriven" :			//Get the fastest speed driven/reached by player
			SelfLabel.text = PM.FastestSpeedDriven.ToString("F2") + " KM/H";
			break;
		
		case "TotalCreditsEarned" :			//Get the total number of credits banked, but not spent
			SelfLabel.text = CreditsManager.Instance.GetCreditsEarned().ToString("n0");
			break;
		
		case "MissionsPassedFailed" :		//Get total missions passed over the total number of missions attempted
			string MissionsText = string.Empty;
			MissionsText += "[99EEFF]"+PM.TotalMissionsCompleted+"[-]";
			MissionsText += "/";
			MissionsText += "[44DDFF]"+PM.TotalMissionsAttempted+"[-]";
			SelfLabel.text = MissionsText;
			break;
		}
	}
}
