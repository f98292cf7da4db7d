using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;

public class SaveHackCheck : MonoBehaviour
{
	/// <summary>
	/// This is a check which ensures the consistency of the user's data is as expected. 
	/// If something seems off, it shows the reset screen
	/// </summary>
	
	#region Singleton
	public static SaveHackCheck Instance;
	private void Awake()
	{
		Instance = this;

		SetDataCache();

		if (CheckMD5())
		{
			IsSaveDataValid = true;
		}
		else
		{
			SaveHackScreen.SetActive(true);
			IsSaveDataValid = false;
		}

	}
	#endregion

	//all of the "save" data that needs to be handled securely.
	List<string> CachedSaveData = new List<string>();

	//this is false when savehack is detected
	bool IsSaveDataValid;

	static Dictionary<string, int> HashLookup;

	//this is the reset screen in the mainmenu which kicks in when the md5 check fails (someone fiddled with the save data out of the game)
	public GameObject SaveHackScreen;


	//delete all prefs!
	public void ResetGameData()
	{
		PlayerPrefs.DeleteAll();

		//we need to manually flag data as valid, because reinitalizing the managers would cause the game to get confused
		IsSaveDataValid = true;

		ItemManager.Instance.ItemInfo.Clear();
		VehicleManager.Instance.VehicleInfo.Clear();
		VehicleManager.Instance.CurrentVehicle = -1;
		ItemManager.Instance.LoadItems();
		VehicleManager.Instance.LoadVehicles();

		CreditsManager.Instance.LoadCreditData();
		SetDataCache();
		//save reset game data.
		ItemManager.Instance.SaveItems();
		VehicleManager.Instance.SaveVehicles();

		ScreenManager.Instance.SetScreen("RootMenu");

		TutorialManager.Instance.LoadTutorialStateData();



		//properties
		PropertyManager.Instance.TotalAppLaunches = 1; //count this launch
		PropertyManager.Instance.TotalPlayTime = 0f;
		PropertyManager.Instance.TotalMetersDriven = 0f;
		PropertyManager.Instance.TotalCarWrecks = 0;
		PropertyManager.Instance.FastestMissionCompletion = -1f;
		PropertyManager.Instance.TotalMissionsCompleted = 0;
		PropertyManager.Instance.TotalMissionsAttempted = 0;
		PropertyManager.Instance.TotalGreenMissionsCompleted = 0;
		PropertyManager.Instance.TotalOrangeMissionsCompleted = 0;
		PropertyManager.Instance.TotalBonusCoinsCollected = 0;
		PropertyManager.Instance.TotalDriftTime = 0f;
		PropertyManager.Instance.TotalJumpTime = 0f;
		PropertyManager.Instance.ResetMissionsPassedWithoutFail();
		PropertyManager.Instance.FastestSpeedDriven = 0f;

		//reset achievements
		for (int i = 0; i < PropertyManager.Instance.TotalAchievements; i++)
		{
			PropertyManager.Instance.HasCompletedAchievement[i] = false;
		}


		UpdateMD5();
		
		//we dont need this screen anymore
		if(SaveHackScreen.activeInHierarchy)
			SaveHackScreen.SetActive(false);
		
	}


	#region public save functions
	
	//saves an int securely
	public void SaveInt(string Key, int InValue)
	{
		if (!IsSaveDataValid)
			return;

		PlayerPrefs.SetInt(Key, InValue);

		UpdateDataCache(Key, InValue.ToString());
	}

	//saves a string securely
	public void SaveString(string Key, string InValue)
	{
		if (!IsSaveDataValid)
			return;

		PlayerPrefs.SetString(Key, InValue);
		
		UpdateDataCache(Key, InValue);
	}

	//saves a float securely
	public void SaveFloat(string Key, float InValue)
	{
		if (!IsSaveDataValid)
			return;

		PlayerPrefs.SetFloat(Key, InValue);

		UpdateDataCache(Key, InValue.ToString());
	}

	#endregion

	//returns true if we have a safe token, or we'll automatically go and gen a new one.
	public bool CheckMD5()
	{	
		string CheckToken = PlayerPrefs.GetString("SecurityToken", string.Empty);
		
		if (string.IsNullOrEmpty(CheckToken))
		{
			//generate new securitytoken
			ResetGameData();
			return true;		
		}
		
		if (GetMD5() == CheckToken)
		{
			return true;
		}
		
		//something's amiss
		
		return false;
		
	}


	//updates md5 without performing any checks. Used for in-game writes
	public void UpdateMD5()
	{
		PlayerPrefs.SetString("SecurityToken", GetMD5());
		PlayerPrefs.Save();
	}


	void SetDataCache()
	{
		//repopulate cache
		CachedSaveData.Clear();
		//populate cache
		CachedSaveData.Add(PlayerPrefs.GetInt("Credits", 0).ToString());
		CachedSaveData.Add(PlayerPrefs.GetInt("TotalCredits", 0).ToString());
		CachedSaveData.Add(PlayerPrefs.GetInt("TotalIABCredits", 0).ToString());
		CachedSaveData.Add(PlayerPrefs.GetString("SavedInventory", string.Empty));
		CachedSaveData.Add(PlayerPrefs.GetString("SavedVehicles", string.Empty));
		CachedSaveData.Add(PlayerPrefs.GetInt("CurrentVehicle", -1).ToString());
	}

	void UpdateDataCache(string PrefName, string NewValue)
	{
		bool IsValidCheck = true;

		switch(PrefName)
		{
		case "Credits":
			CachedSaveData[0] = NewValue; break;
		case "TotalCredits":
			CachedSaveData[1] = NewValue; break;
		case "TotalIABCredits":
			CachedSaveData[2] = NewValue; break;
		case "SavedInventory":
			CachedSaveData[3] = NewValue; break;
		case "SavedVehicles":
			CachedSaveData[4] = NewValue; break;
		case "CurrentVehicle":
			CachedSaveData[5] = NewValue; break;
		default:
			IsValidCheck = false; break;
		};

		if (IsValidCheck)
		{
			UpdateMD5();
		}
	}

	//gets an MD5 hash
	string GetMD5()
	{
		string iStr = string.Empty;

		//concatenate our cached data
		foreach(string i in CachedSaveData)
		{
			iStr += i;			
		}

		byte[] buffer = System.Text.Encoding.ASCII.GetBytes(iStr);
		byte[] hash = MD5.Create().ComputeHash(buffer);
		string md5 = BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
		
		return md5;
	}

}
