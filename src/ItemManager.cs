/*
 * Keeps each vehicle's owned and fitted upgrades as a grid of flags, indexed by vehicle and then
 * by item UID. It saves the grid as Base64 text of a BinaryFormatter graph under the
 * "SavedInventory" key. Start sizes the grid from the vehicle and upgrade tables, so those
 * managers must have set their Instance before it runs. It then loads the saved data, reshapes it
 * to the current catalogue and saves it straight back. Purchases and fitting change the flags,
 * refresh the docks and icons, and save again, while the stat getters sum the table values of the
 * fitted items.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;

[System.Serializable]
public class ItemDataStore
{
	public bool IsOwned;
	public bool IsEquiped;
	
	public ItemDataStore(bool OwnedState, bool EquipedState)
	{
		IsOwned = OwnedState;
		IsEquiped = EquipedState;
	}
}

/// <summary>
/// Limits what the load may rebuild to ItemDataStore, its array, a list of it and a list of such
/// lists; any other type name in the data makes the Deserialize call fail with a
/// SerializationException.
/// </summary>
sealed class ItemDataBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		string ItemListPrefix = "System.Collections.Generic.List`1[[" + typeof(ItemDataStore).FullName + ",";
		if(typeName == typeof(ItemDataStore).FullName) return typeof(ItemDataStore);
		if(typeName == typeof(ItemDataStore[]).FullName) return typeof(ItemDataStore[]);
		if(typeName.StartsWith(ItemListPrefix)) return typeof(List<ItemDataStore>);
		// A nested list's type name puts the inner list's name right after the outer prefix, so
		// this test matches only List<List<ItemDataStore>>, which the test above does not match.
		if(typeName.StartsWith("System.Collections.Generic.List`1[[" + ItemListPrefix)) return typeof(List<List<ItemDataStore>>);
		throw new SerializationException("Unexpected type in saved item data: " + typeName);
	}
}

public class ItemManager : MonoBehaviour {
	public static ItemManager Instance;

	// Values are the category indices of UpgradesTableManager.UpgradeIcons (0 holds the category buttons)
	public enum Category { Wheels = 1, Sirens = 4, Windows = 5 }

	/// <summary>
	/// Grid size used by LoadItems; both stay 0 until Start, so a LoadItems call before Start
	/// leaves an empty grid.
	/// </summary>
	int TotalVehicles;
	int TotalItems;

	// Per vehicle, per item UID (UIDs as UpgradesTableManager counts them, category 0 included)
	public List<List<ItemDataStore>> ItemInfo = new List<List<ItemDataStore>>();

	void Awake()
	{
		Instance = this;
	}

	void Start () {
		TotalVehicles = VehicleTableManager.Instance.VehicleIcons.Count;
		TotalItems = UpgradesTableManager.Instance.GetItemUID(UpgradesTableManager.Instance.UpgradeIcons.Count, 0); // Sum of every category
		LoadItems();
		SaveItems();
	}

	public void LoadItems()
	{
		try
		{
			string LoadedData = PlayerPrefs.GetString("SavedInventory");
			// An empty string means nothing is saved yet, so ItemInfo keeps its current contents
			// (empty on a first run) and the reshape below fills it with defaults.
			if(LoadedData != string.Empty)
			{
				try
				{
					BinaryFormatter binF = new BinaryFormatter();
					binF.Binder = new ItemDataBinder();
					MemoryStream memoryS = null;
					try 
					{
						memoryS = new MemoryStream(Convert.FromBase64String(LoadedData));
					}
					catch (FormatException e)
					{
						Debug.Log("Load data serialization failed! Reason: " + e.Message);
						// Errors are logged and rethrown, so a corrupt save stops LoadItems before
						// the reshape, and Start never reaches SaveItems, which leaves the stored
						// text as it was.
						throw;
					}
					
					ItemInfo = (List<List<ItemDataStore>>) binF.Deserialize(memoryS);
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

		// Fit the loaded data to the catalogue: new vehicles and items start unowned, and every vehicle keeps a set of wheels (its stock wheels if none)
		List<List<ItemDataStore>> ReProcessed = new List<List<ItemDataStore>>();
		// Extra saved vehicles or items are dropped and missing ones are padded. For example,
		// saved data of 2 vehicles by 10 items against a catalogue of 3 by 12 gives rows 0 and 1
		// their 10 copied flags plus 2 false entries, and row 2 all false.
		for(int v = 0; v < TotalVehicles; v++)
		{
			List<ItemDataStore> Items = new List<ItemDataStore>();
			for(int i = 0; i < TotalItems; i++)
			{
				if(ItemInfo.Count > v && ItemInfo[v].Count > i)
				{
					Items.Add(new ItemDataStore(ItemInfo[v][i].IsOwned, ItemInfo[v][i].IsEquiped));
				}
				else
				{
					Items.Add(new ItemDataStore(false, false));
				}
			}
			ReProcessed.Add(Items);
		}
		ItemInfo = ReProcessed;
		for(int v = 0; v < TotalVehicles; v++)
		{
			// This runs after the reshape because GetEquippedFromCat reads the new rows; the UID
			// bound avoids indexing past a row that is shorter than the stock wheels UID.
			if(GetEquippedFromCat((int)Category.Wheels, v) < 0 && StockWheelsUID() < TotalItems)
			{
				ItemInfo[v][StockWheelsUID()].IsOwned = true;
				ItemInfo[v][StockWheelsUID()].IsEquiped = true;
			}
		}
	}

	/// <summary>
	/// Writes the whole grid under the same key LoadItems reads; the binder is only needed when
	/// reading.
	/// </summary>
	public void SaveItems()
	{
		BinaryFormatter BFormatter = new BinaryFormatter();
		MemoryStream TheStream = new MemoryStream();
		
		try
		{
			BFormatter.Serialize(TheStream, ItemInfo);
			SaveHackCheck.Instance.SaveString("SavedInventory", Convert.ToBase64String(TheStream.ToArray()));
		}
		catch (SerializationException e)
		{
			Debug.Log("Save data serialization failed! Reason: " + e.Message);
			throw;
		}
	}

	// The first Wheels item: every vehicle comes with it
	int StockWheelsUID()
	{
		return UpgradesTableManager.Instance.GetItemUID((int)Category.Wheels, 0);
	}

	// Saved state of one item, or null for a vehicle or item the data doesn't hold
	ItemDataStore GetItem(int VehicleID, int UID)
	{
		if(VehicleID < 0 || VehicleID >= ItemInfo.Count || UID < 0 || UID >= ItemInfo[VehicleID].Count) return null;
		return ItemInfo[VehicleID][UID];
	}

	public bool CheckPlayerOwnsItem(int VehicleID, int UID)
	{
		ItemDataStore Item = GetItem(VehicleID, UID);
		return (Item != null) ? Item.IsOwned : UID == StockWheelsUID(); // A vehicle without data answers like a new one
	}

	public bool CheckPlayerHasEquiped(int VehicleID, int UID)
	{
		ItemDataStore Item = GetItem(VehicleID, UID);
		return (Item != null) ? Item.IsEquiped : UID == StockWheelsUID();
	}

	// Index inside the category of the fitted item, -1 for none
	public int GetEquippedFromCat(int CatID, int VehicleID)
	{
		// Scans the category in order and returns the first fitted index. Through
		// CheckPlayerHasEquiped, a vehicle without data reports the stock wheels as fitted at
		// Wheels index 0.
		for(int i = 0; i < UpgradesTableManager.Instance.GetCategoryItemCount(CatID); i++)
		{
			if(CheckPlayerHasEquiped(VehicleID, UpgradesTableManager.Instance.GetItemUID(CatID, i))) return i;
		}
		return -1;
	}

	int GetEquipedUID(int VehicleID, int CatID)
	{
		int ItemID = GetEquippedFromCat(CatID, VehicleID);
		return (ItemID < 0) ? -1 : UpgradesTableManager.Instance.GetItemUID(CatID, ItemID);
	}

	public void PurchaseItem(int VehicleID, int UID)
	{
		ItemDataStore Item = GetItem(VehicleID, UID);
		// Nothing happens for an item outside the data or one already owned. Credits are checked
		// and deducted before the flag is set, and the save comes last, after the UI refresh.
		if(Item != null && Item.IsOwned == false)
		{
			int PartPrice = UpgradesTableManager.Instance.GetItemPrice(UID);
			if(CreditsManager.Instance.CheckHasEnoughCredits(PartPrice))
			{
				CreditsManager.Instance.DeductCredits(PartPrice);
				Item.IsOwned = true;
				HelpScreenManager.Instance.PopSmallMessage("Purchased!", "[44AAFF]"+UpgradesTableManager.Instance.GetItemLabel(UID)+"[-]\n[FFCE00]"+PartPrice.ToString()+" cr![-]");
				RightDockManager.Instance.Upgrades_DisplayItem(UID, true); //Force regeneration of the right dock because the data has changed
				UpgradesTableManager.Instance.GenerateIcons(UpgradesTableManager.Instance.CurrentCategory);
				TopDockManager.Instance.UpdateDockData();
				GoogleAnalytics.Instance.LogEvent("Purchase Item", "Purchased Item "+UID+" for Vehicle "+VehicleID, "", 0);
				PropertyManager.Instance.GetFullyUpgradedVehicleCount(); // Unlocks achievement 43 once every vehicle is fully upgraded
				SaveItems();
			}
			else
			{
				HelpScreenManager.Instance.SetAfterAdvert(true, "Not enough credits!", "Sorry you don't have enough credits for that upgrade!", false);
			}
		}
	}

	public void EquipItem(int VehicleID, int UID)
	{
		ItemDataStore Item = GetItem(VehicleID, UID);
		if(Item != null && Item.IsOwned && Item.IsEquiped == false)
		{
			int CatID = UpgradesTableManager.Instance.GetItemCategory(UID);
			// The category comes from the upgrade table, so the item fitted before in the same
			// category is found here and cleared before the new one is flagged.
			int OldUID = GetEquipedUID(VehicleID, CatID);
			if(OldUID >= 0) ItemInfo[VehicleID][OldUID].IsEquiped = false; // One item per category
			Item.IsEquiped = true;
			HelpScreenManager.Instance.PopSmallMessage("Equipped!", "[44AAFF]"+UpgradesTableManager.Instance.GetItemLabel(UID)+"[-]");
			RightDockManager.Instance.Upgrades_DisplayItem(UID, false);
			UpgradesTableManager.Instance.GenerateIcons(UpgradesTableManager.Instance.CurrentCategory);
			TopDockManager.Instance.UpdateDockData();
			// Only these three categories change the vehicle's look; a fitted item from any other
			// category just updates the docks and saves.
			switch(CatID)
			{
			case (int)Category.Wheels:
				VehicleSetupManager.Instance.UpdateWheelMaterial();
				break;
			case (int)Category.Sirens:
				VehicleSetupManager.Instance.UpdateSirenID();
				break;
			case (int)Category.Windows:
				VehicleSetupManager.Instance.UpdateWindowID();
				break;
			}
			SaveItems();
		}
	}

	// Stats of the item fitted in one category, 0 if none
	public int GetEquipedAcceleration(int VehicleID, int CatID)
	{
		int UID = GetEquipedUID(VehicleID, CatID);
		return (UID < 0) ? 0 : UpgradesTableManager.Instance.GetItemAcceleration(UID);
	}

	public int GetEquipedMaxSpeed(int VehicleID, int CatID)
	{
		int UID = GetEquipedUID(VehicleID, CatID);
		return (UID < 0) ? 0 : UpgradesTableManager.Instance.GetItemMaxSpeed(UID);
	}

	public int GetEquipedHandling(int VehicleID, int CatID)
	{
		int UID = GetEquipedUID(VehicleID, CatID);
		return (UID < 0) ? 0 : UpgradesTableManager.Instance.GetItemHandling(UID);
	}

	public int GetEquipedStrength(int VehicleID, int CatID)
	{
		int UID = GetEquipedUID(VehicleID, CatID);
		return (UID < 0) ? 0 : UpgradesTableManager.Instance.GetItemStrength(UID);
	}

	// Stats of all fitted items together
	public int GetEquipedMaxSpeed(int VehicleID)
	{
		int w = 0;
		// Starts at 1 because category 0 holds only the category buttons. For example, fitted
		// wheels with max speed 3 and a fitted siren with 0 give 3.
		for(int c = 1; c < UpgradesTableManager.Instance.UpgradeIcons.Count; c++)
		{
			w += GetEquipedMaxSpeed(VehicleID, c);
		}
		return w;
	}

	public int GetEquipedStrength(int VehicleID)
	{
		int w = 0;
		for(int c = 1; c < UpgradesTableManager.Instance.UpgradeIcons.Count; c++)
		{
			w += GetEquipedStrength(VehicleID, c);
		}
		return w;
	}

	public bool CheckHasAllUpgrades(int VehicleID)
	{
		for(int c = 1; c < UpgradesTableManager.Instance.UpgradeIcons.Count; c++)
		{
			for(int i = 0; i < UpgradesTableManager.Instance.GetCategoryItemCount(c); i++)
			{
				// Returns false at the first unowned item in any category past 0, and the stock
				// wheels are checked like any other item.
				if(!CheckPlayerOwnsItem(VehicleID, UpgradesTableManager.Instance.GetItemUID(c, i))) return false;
			}
		}
		return true;
	}

	// Owned items over every vehicle, the stock wheels excluded
	public int GetTotalUpgradesPurchased()
	{
		int w = 0;
		for(int v = 0; v < ItemInfo.Count; v++)
		{
			for(int i = 0; i < ItemInfo[v].Count; i++)
			{
				// The column index i is the UID, so the stock wheels column is skipped on every
				// vehicle. For example, two vehicles that own only stock wheels plus one bought
				// siren give 1.
				if(ItemInfo[v][i].IsOwned && i != StockWheelsUID()) w++;
			}
		}
		return w;
	}
}
