/*
 * Holds the upgrade catalogue as a list of categories, each a list of IconInfo entries, and builds
 * the clickable icon grid for one category at a time. An item's UID is its position when all
 * categories are laid end to end. GetItemUID sums the sizes of earlier categories, and the UID
 * lookups walk the same order back. GenerateIcons sets the screen title, creates or reuses icons
 * under the table, and fills each handler with price and ownership data. It then repositions the
 * table now and again after the frame ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class IconIDs {
    public List<IconInfo> get = new List<IconInfo>();
}

[System.Serializable]
public class IconInfo {
	public string SpriteName;
	public string Label;
	public string Command;
	public int Price;

	public int AccelStat;
	public int MaxSpStat;
	public int HandlStat;
	public int StrenStat;
}

public class UpgradesTableManager : MonoBehaviour {
	public static UpgradesTableManager Instance;
	public List<IconIDs> UpgradeIcons = new List<IconIDs>();

	/// <summary>
	/// Starts at -1 so the first GenerateIcons call always clears and rebuilds the table.
	/// </summary>
	private int _CurrentCategory = -1;
	public int CurrentCategory {
		get { return _CurrentCategory; }
		set { _CurrentCategory = value; }
	}

	public UITable SelfTable;
	public UIAtlas MainAtlas;
	public UIDraggableCamera ViewportCam;
	public UIFont LabelFont;
	public GameObject IconTemplate;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// With categories of 4 and 6 items, category 2, item 3 gives 3 + 4 + 6 = 13.
	/// </summary>
	public int GetItemUID(int CatID, int ItemID)
	{
		int w = ItemID;
		for(int i = 0; i < CatID; i++)
		{
			w += UpgradeIcons[i].get.Count;
		}
		return w;
	}

	/// <summary>
	/// Counts items in flattened order until the count equals UID, and returns null when UID is
	/// past the last item.
	/// </summary>
	IconInfo GetUIDItem(int UID)
	{
		int w = 0;
		foreach (IconIDs TheList in UpgradeIcons) {
			foreach (IconInfo TheIcon in TheList.get) {
				if (w == UID)
				{
					return TheIcon;
				}
				w++;
			}
		}
		return null;
	}

	public int GetItemCategory(int UID)
	{
		int w = 0;
		foreach (IconIDs TheList in UpgradeIcons) {
			foreach (IconInfo TheIcon in TheList.get) {
				if (w == UID)
				{
					return UpgradeIcons.IndexOf(TheList);
				}
				w++;
			}
		}
		return -1;
	}

	public int GetCategoryItemCount(int CatID)
	{
		return UpgradeIcons[CatID].get.Count;
	}

	public int GetItemID(int UID)
	{
		int w = 0;
		foreach (IconIDs TheList in UpgradeIcons) {
			foreach (IconInfo TheIcon in TheList.get) {
				if (w == UID)
				{
					return TheList.get.IndexOf(TheIcon);
				}
				w++;
			}
		}
		return -1;
	}

	public string GetItemSpriteName(int UID)
	{
		return GetUIDItem(UID).SpriteName;
	}

	public int GetItemPrice(int UID)
	{
		// A star rating r scales the price by 1 + (r - 1) / 2. One star keeps the price, and three
		// stars double it, so 500 becomes 1000.
		float PriceMod = 1f + (VehicleTableManager.Instance.GetVehicleStarRating(VehicleManager.Instance.CurrentVehicle) - 1f)/2f;
		return Mathf.RoundToInt(GetUIDItem(UID).Price * PriceMod);
	}

	public string GetItemLabel(int UID)
	{
		return GetUIDItem(UID).Label;
	}

	public int GetItemAcceleration(int UID)
	{
		return GetUIDItem(UID).AccelStat;
	}

	public int GetItemMaxSpeed(int UID)
	{
		return GetUIDItem(UID).MaxSpStat;
	}

	public int GetItemHandling(int UID)
	{
		return GetUIDItem(UID).HandlStat;
	}

	public int GetItemStrength(int UID)
	{
		return GetUIDItem(UID).StrenStat;
	}

	public void GenerateIcons(int ScreenID, bool ForceRegenIcons = false) {
		switch(ScreenID)
		{
		case 0:
			ScreenManager.Instance.CurrentScreenName = "Vehicle Upgrading";
			break;
		case 1:
			ScreenManager.Instance.CurrentScreenName = "Wheels";
			break;
		case 2:
			ScreenManager.Instance.CurrentScreenName = "Engine";
			break;
		case 3:
			ScreenManager.Instance.CurrentScreenName = "Exhaust";
			break;
		case 4:
			ScreenManager.Instance.CurrentScreenName = "Sirens";
			break;
		case 5:
			ScreenManager.Instance.CurrentScreenName = "Window Tint";
			break;
		case 6:
			ScreenManager.Instance.CurrentScreenName = "Steering";
			break;
		}

		// A new category, the first call or a forced call rebuilds the table from scratch.
		if(ScreenID != CurrentCategory || CurrentCategory == -1 || ForceRegenIcons)
		{
			// Unity defers Destroy to the end of the frame, so the old children still count here.
			// Forcing the flag makes the loop add new icons instead of reusing ones about to
			// vanish.
			ForceRegenIcons = true;	
			for (int i = 0; i < SelfTable.transform.childCount; i++) {
				Destroy(SelfTable.transform.GetChild(i).gameObject);
			}
		}
		
		CurrentCategory = ScreenID;
		LeftDockManager.Instance.UpdateDockButton();

		for (int i = 0; i < UpgradeIcons[ScreenID].get.Count; i++) {
			int UIDItem = GetItemUID(ScreenID, i);
			bool OwnsPart = ItemManager.Instance.CheckPlayerOwnsItem(VehicleManager.Instance.CurrentVehicle, UIDItem);
			bool EquipedPart = ItemManager.Instance.CheckPlayerHasEquiped(VehicleManager.Instance.CurrentVehicle, UIDItem);
			bool PlayerHasMoney = CreditsManager.Instance.CheckHasEnoughCredits(GetItemPrice(UIDItem));

			GameObject GeneratedIcon;
			if(SelfTable.transform.childCount > i && !ForceRegenIcons)
			{
				GeneratedIcon = SelfTable.transform.GetChild(i).gameObject;
			}
			else
			{
				GeneratedIcon = NGUITools.AddChild(SelfTable.gameObject, IconTemplate);
				NGUITools.AddWidgetCollider(GeneratedIcon);
				// Indexes below 10 get a leading zero, so item 7 is named "Upgrade Icon 07" and
				// item 12 is "Upgrade Icon 12".
				GeneratedIcon.name = "Upgrade Icon "+((i < 10) ? "0"+i.ToString() : i.ToString());
				GeneratedIcon.GetComponent<UIDragCamera>().draggableCamera = ViewportCam;
			}
			UpgradesTableHandler ItemHandler = GeneratedIcon.GetComponent<UpgradesTableHandler>();
			ItemHandler.SetProperties(UpgradeIcons[ScreenID].get[i].Command, -1);
			ItemHandler.SetSpriteIcon(UpgradeIcons[ScreenID].get[i].SpriteName);
			int PartPrice = GetItemPrice(UIDItem);
			// Category 0 never shows prices. Otherwise an unowned part shows "Free" at a price of
			// 0 or less, or the grouped price in light gold when affordable and red when not.
			if(OwnsPart == false && CurrentCategory != 0)
			{
				ItemHandler.SetPriceLabel((PartPrice <= 0) ? "Free" : PartPrice.ToString("n0")+" cr", (PlayerHasMoney) ? new Color(0.85f, 0.85f, 0.57f) : new Color(0.94f, 0.16f, 0.16f), (PlayerHasMoney) ? new Color(0.85f, 0.8f, 0.4f) : new Color(0.52f, 0.085f, 0.085f));
			}
			else
			{
				ItemHandler.SetPriceLabel(false);
			}

			ItemHandler.SetInsufficientFundsIcon((OwnsPart == false && PlayerHasMoney == false && CurrentCategory != 0) ? true : false);
			
			if(CurrentCategory != 0)
			{
				ItemHandler.SetSlotIcons(new List<bool>(){OwnsPart, EquipedPart});
			}
			else
			{
				ItemHandler.SetSlotIcons(false);
			}
		}

		if(ForceRegenIcons)
		{
			SelfTable.Reposition();
			SelfTable.transform.parent.GetComponentInChildren<UIDraggableCamera>().transform.localPosition = new Vector3(372.4179f, -51.73828f, 0f);
			// The second Reposition runs after the destroyed icons have left the hierarchy.
			StartCoroutine(NextFrameReposition());
		}
		else
		{
			// The reuse path ends by calling itself with forcing on, so the table is rebuilt for
			// the same category anyway.
			GenerateIcons(CurrentCategory, true);
		}
	}

	IEnumerator NextFrameReposition()
	{
		yield return new WaitForEndOfFrame();
		SelfTable.Reposition();
	}
}
