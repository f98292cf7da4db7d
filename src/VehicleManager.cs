/*
 * Keeps an owned flag and an equipped flag for each vehicle, indexed by vehicle ID, and stores
 * them in PlayerPrefs as Base64 of BinaryFormatter output. It also turns the arrow keys and Space
 * into driving input. Start reads the saved current vehicle, takes the vehicle count from
 * VehicleTableManager, then loads and at once saves, so the stored list matches that count.
 * Purchase and equip change the flags, refresh the docks and the icon table, and save again. The
 * binder limits what the loader will rebuild to the vehicle record and its array and list forms.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;

[System.Serializable]
public class VehicleDataStore
{
	public bool IsOwned;
	public bool IsEquiped;
	
	public VehicleDataStore(bool OwnedState, bool EquipedState)
	{
		IsOwned = OwnedState;
		IsEquiped = EquipedState;
	}
}

sealed class VehicleDataBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		if(typeName == typeof(VehicleDataStore).FullName) return typeof(VehicleDataStore);
		if(typeName == typeof(VehicleDataStore[]).FullName) return typeof(VehicleDataStore[]);
		// Generic list type names embed the element's assembly after a comma, so only the prefix
		// up to the element type name is compared.
		if(typeName.StartsWith("System.Collections.Generic.List`1[[" + typeof(VehicleDataStore).FullName + ",")) return typeof(List<VehicleDataStore>);
		// Any other type name aborts loading; LoadVehicles logs the exception and rethrows it.
		throw new SerializationException("Unexpected type in saved vehicle data: " + typeName);
	}
}

public class VehicleManager : MonoBehaviour {
	public static VehicleManager Instance;

	int _TotalVehicles;
	public int TotalVehicles {
		get { return _TotalVehicles; }
		set { _TotalVehicles = value; }
	}

	int _CurrentVehicle;
	public int CurrentVehicle {
		get { return _CurrentVehicle; }
		set { _CurrentVehicle = value; }
	}

	public List<VehicleDataStore> VehicleInfo;
	/// <summary>
	/// One flag per control, in the order Up, Down, Space, Left, Right, recording which keys were
	/// held last frame.
	/// </summary>
	List<bool> KeyWasDown = new List<bool>(){false, false, false, false, false};

	public VehicleManager() {
		// Starts empty so LoadVehicles still has a list to resize when nothing was saved.
		VehicleInfo = new List<VehicleDataStore>();
	}

	void Awake()
	{
		Instance = this;
	}

	void Start () {
		// -1 means no vehicle, and TopDockManager shows its no-vehicle text for it.
		CurrentVehicle = PlayerPrefs.GetInt("CurrentVehicle", -1);

		// TotalVehicles must be set before LoadVehicles runs, because it resizes the list to this
		// count.
		TotalVehicles = VehicleTableManager.Instance.VehicleIcons.Count;
		LoadVehicles();
		SaveVehicles();
	}
	
	// Update is called once per frame
	void Update () {
		if (!VehicleSetupManager.Instance.IsDrivingVehicle) 
		{
			return;
		}

		// Controls held last frame are released before the keys are read again. A held key is
		// therefore switched off and back on within the same frame, and a key that was let go
		// stays off.
		if(KeyWasDown[0] || KeyWasDown[1])
		{
			KeyWasDown[0] = false;
			KeyWasDown[1] = false;
			VehicleSetupManager.Instance.SetCarAcceleration(false);
		}

		if(KeyWasDown[2])
		{
			KeyWasDown[2] = false;
			VehicleSetupManager.Instance.SetCarHandbrake(false);
		}

		if(KeyWasDown[3] || KeyWasDown[4])
		{
			KeyWasDown[3] = false;
			KeyWasDown[4] = false;
			VehicleSetupManager.Instance.SetCarSteering(false);
		}


		if (Input.GetKey(KeyCode.UpArrow))
		{
			VehicleSetupManager.Instance.SetCarAcceleration(1);
			KeyWasDown[0] = true;
		}
		if (Input.GetKey(KeyCode.DownArrow))
		{
			VehicleSetupManager.Instance.SetCarAcceleration(-1);
			KeyWasDown[1] = true;
		}

		if (Input.GetKey(KeyCode.Space))
		{
			VehicleSetupManager.Instance.SetCarHandbrake(1);
			KeyWasDown[2] = true;
		}

		if (Input.GetKey(KeyCode.LeftArrow))
		{
			VehicleSetupManager.Instance.SetCarSteering(-1);
			KeyWasDown[3] = true;
		}
		if (Input.GetKey(KeyCode.RightArrow))
		{
			VehicleSetupManager.Instance.SetCarSteering(1);
			KeyWasDown[4] = true;
		}
	}

	public void LoadVehicles()
	{
		try
		{
			string LoadedData = PlayerPrefs.GetString("SavedVehicles");
			// A missing key returns the empty default, which skips deserialising and keeps the
			// current list.
			if(LoadedData != string.Empty)
			{
				try
				{
					BinaryFormatter binF = new BinaryFormatter();
					binF.Binder = new VehicleDataBinder();
					MemoryStream memoryS = null;
					try 
					{
						memoryS = new MemoryStream(Convert.FromBase64String(LoadedData));
					}
					catch (FormatException e)
					{
						Debug.Log("Load data serialization failed! Reason: " + e.Message);
						// Bad Base64 is rethrown as a FormatException, which neither outer catch
						// handles, so it leaves LoadVehicles.
						throw;
					}
					
					VehicleInfo = (List<VehicleDataStore>) binF.Deserialize(memoryS);
				}
				catch (SerializationException e)
				{
					Debug.Log("Load data serialization failed! Reason: " + e.Message);
					throw;
				}
			}
		}
		catch(PlayerPrefsException e)
		{
			Debug.Log("Failed to load PlayerPrefs! Reason: " + e.Message);
			throw;
		}

		List<VehicleDataStore> ReProcessed = new List<VehicleDataStore>();
		// The list is padded or cut to TotalVehicles, keeping saved flags by position. With 3
		// saved entries and 5 vehicles, 2 unowned entries are added; with 6 saved, the first 5 are
		// kept.
		if(VehicleInfo.Count != TotalVehicles)
		{
			for(int i = 0; i < TotalVehicles; i++)
			{
				if(VehicleInfo.Count >= i+1)
				{
					ReProcessed.Add(new VehicleDataStore(VehicleInfo[i].IsOwned, VehicleInfo[i].IsEquiped));
				}
				else
				{
					ReProcessed.Add(new VehicleDataStore(false, false));
				}
			}
			VehicleInfo = ReProcessed;
		}
		else
		{

		}
	}

	public void SaveVehicles()
	{
		BinaryFormatter BFormatter = new BinaryFormatter();
		MemoryStream TheStream = new MemoryStream();
		
		try
		{
			BFormatter.Serialize(TheStream, VehicleInfo);
			// The Base64 text is stored through SaveHackCheck under the same key that LoadVehicles
			// reads.
			SaveHackCheck.Instance.SaveString("SavedVehicles", Convert.ToBase64String(TheStream.GetBuffer()));
		}
		catch (SerializationException e)
		{
			Debug.Log("Save data serialization failed! Reason: " + e.Message);
			throw;
		}
	}

	public bool CheckPlayerOwnsVehicle(int VehicleID)
	{
		return VehicleInfo[VehicleID].IsOwned;
	}

	public bool CheckPlayerHasEquiped(int VehicleID)
	{
		return VehicleInfo[VehicleID].IsEquiped;
	}

	public int GetTotalOwnedVehicles()
	{
		int w = 0;
		for(int i = 0; i < TotalVehicles; i++)
		{
			if(CheckPlayerOwnsVehicle(i) == true)
			{
				w++;
			}
		}
		return w;
	}

	/// <summary>
	/// Does nothing for a vehicle that is already owned; with too few credits it only shows the
	/// message.
	/// </summary>
	public void PurchaseVehicle(int VehicleID)
	{
		if(CheckPlayerOwnsVehicle(VehicleID) == false)
		{
			int VehiclePrice = VehicleTableManager.Instance.GetVehiclePrice(VehicleID);
			if(CreditsManager.Instance.CheckHasEnoughCredits(VehiclePrice))
			{
				CreditsManager.Instance.DeductCredits(VehiclePrice);
				VehicleInfo[VehicleID].IsOwned = true;
				HelpScreenManager.Instance.PopSmallMessage("Purchased!", "[44AAFF]"+VehicleTableManager.Instance.GetVehicleLabel(VehicleID)+"[-]\n[FFCE00]"+VehiclePrice.ToString()+" cr![-]");
				RightDockManager.Instance.Vehicles_DisplayItem(VehicleID, true); //Force regeneration of the right dock because the data has changed
				VehicleTableManager.Instance.GenerateIcons();
				TopDockManager.Instance.UpdateDockData();
				GoogleAnalytics.Instance.LogEvent("Purchase Vehicle", "Purchased Vehicle "+VehicleID, "", 0);
				// Achievement 30 is unlocked once PropertyManager's owned count reaches the
				// vehicle total.
				if(PropertyManager.Instance.GetTotalOwnedVehicles() >= Instance.TotalVehicles)
				{
					PropertyManager.Instance.UnlockAchievement(30);
				}
				SaveVehicles();
			}
			else
			{
				HelpScreenManager.Instance.SetAfterAdvert(true, "Not enough credits!", "Sorry you don't have enough credits for that vehicle!", false);
			}
		}
		else {}
	}

	public void EquipVehicle(int VehicleID)
	{
		if(CheckPlayerOwnsVehicle(VehicleID) == true)
		{
			if(CheckPlayerHasEquiped(VehicleID) == false)
			{
				// Clearing every flag first leaves only the chosen vehicle equipped.
				UnequipAllVehicles();
				VehicleInfo[VehicleID].IsEquiped = true;
				CurrentVehicle = VehicleID;
				HelpScreenManager.Instance.PopSmallMessage("Equipped!", "[44AAFF]"+VehicleTableManager.Instance.GetVehicleLabel(VehicleID)+"[-]");
				RightDockManager.Instance.Vehicles_DisplayItem(VehicleID, false);
				VehicleTableManager.Instance.GenerateIcons();
				TopDockManager.Instance.UpdateDockData();
				// Start reads this key back, with -1 as the default.
				SaveHackCheck.Instance.SaveInt("CurrentVehicle", VehicleID);
				SaveVehicles();
			}
			else {}
		}
		else {}
	}

	public void UnequipAllVehicles()
	{
		for (int i = 0; i < TotalVehicles; i++) {
			VehicleInfo[i].IsEquiped = false;
		}
	}

	public int GetEquipedAcceleration()
	{
		// Each GetEquiped method returns the stat of the first equipped vehicle, or 0 when none is
		// equipped.
		for (int i = 0; i < TotalVehicles; i++) {
			if(VehicleInfo[i].IsEquiped == true)
			{
				return VehicleTableManager.Instance.GetVehicleAcceleration(i);
			}
		}
		return 0;
	}

	public int GetEquipedMaxSpeed()
	{
		for (int i = 0; i < TotalVehicles; i++) {
			if(VehicleInfo[i].IsEquiped == true)
			{
				return VehicleTableManager.Instance.GetVehicleMaxSpeed(i);
			}
		}
		return 0;
	}

	public int GetEquipedHandling()
	{
		for (int i = 0; i < TotalVehicles; i++) {
			if(VehicleInfo[i].IsEquiped == true)
			{
				return VehicleTableManager.Instance.GetVehicleHandling(i);
			}
		}
		return 0;
	}

	public int GetEquipedStrength()
	{
		for (int i = 0; i < TotalVehicles; i++) {
			if(VehicleInfo[i].IsEquiped == true)
			{
				return VehicleTableManager.Instance.GetVehicleStrength(i);
			}
		}
		return 0;
	}
}
