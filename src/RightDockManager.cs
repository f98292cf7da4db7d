/*
 * Drives the right-hand UI panel, where each screen name maps to one dock object and its tween.
 * Swapping docks is a chain of calls: ShowDock calls HideDock, which puts a finish callback on the
 * old tween; when the reverse slide ends, SetDockState deactivates the old dock and calls ShowDock
 * again to activate the new one. The Stats screen also waits, through a coroutine, for the left
 * dock's tween to finish. The two display methods fill the upgrade or vehicle pane, sliding it out
 * and back in first when it is already visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RightDockManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and used by other managers, for example ScreenManager calling ShowDock for each
	/// screen.
	/// </summary>
	public static RightDockManager Instance;
	/// <summary>
	/// Reset to -1 by Awake, SetDockState and FakeHideDock, and set to the shown UID only on the
	/// pass of a display method that fills the labels.
	/// </summary>
	public int CurrentDisplayedUID { get; set; } // UID of the displayed upgrade/vehicle (Used to prevent re-populating the pane if nothing has changed)

#region Root Components
	/// <summary>
	/// Each dock object here is paired by ShowDock with the tween of the same name in the next
	/// region.
	/// </summary>
	public GameObject RightDock_Root;
	public GameObject RightDock_Menu;
	public GameObject RightDock_VehiclePurchase;
	public GameObject RightDock_VehicleUpgrades;
	public GameObject RightDock_Options;
	public GameObject RightDock_Stats;
	public GameObject RightDock_MainGame;
	public GameObject RightDock_DeveloperCheats;
#endregion
	
#region Animation Components
	public UITweener RightDock_Root_Tween;
	public UITweener RightDock_Menu_Tween;
	public UITweener RightDock_VehiclePurchase_Tween;
	public UITweener RightDock_VehicleUpgrades_Tween;
	public UITweener RightDock_Options_Tween;
	public UITweener RightDock_Stats_Tween;
	public UITweener RightDock_MainGame_Tween;
	public UITweener RightDock_DeveloperCheats_Tween;
#endregion
	
#region Upgrades Components
	public UILabel Upgrades_ItemTitle;
	public UISprite Upgrades_TopSprite;
	public UILabel Upgrades_TopLabel;
	public UILabel Upgrades_AccelerationLabel;
	public UILabel Upgrades_TopSpeedLabel;
	public UILabel Upgrades_HandlingLabel;
	public UILabel Upgrades_StrengthLabel;
	public GameObject Upgrades_UnlockButton;
	public GameObject Upgrades_EquipButton;
#endregion
	
#region Vehicles Components
	public UILabel Vehicles_ItemTitle;
	public UILabel Vehicles_TopLabel;
	public UISprite Vehicles_TopSprite;
	public List<UISprite> Vehicles_Stars = new List<UISprite>();
	public GameObject Vehicles_UnlockButton;
	public GameObject Vehicles_EquipButton;
#endregion

#region Menu Components
	public GameObject Menu_UpgradesLock;
	public GameObject Menu_PlayLock;
#endregion

#region Colors
	/// <summary>
	/// Each list is read at index 0 for gradientTop, 1 for gradientBottom and 2 for effectColor, so
	/// each needs at least three entries; green marks a gain, red a loss and gray no change.
	/// </summary>
	public List<Color> GreenColorData = new List<Color>();
	public List<Color> RedColorData = new List<Color>();
	public List<Color> GrayColorData = new List<Color>();
#endregion

#region Private Variables
	// Event Delegate Variables
	private EventDelegate RemoveOnFinish;
	
	// References to the Current Dock
	private GameObject CurrentDock;
	/// <summary>
	/// CurrentDock and CurrentDockTween are always changed together and are both null between a
	/// hide finishing and the next show; RemoveOnFinish holds the callback last attached to a tween
	/// so it can be removed later.
	/// </summary>
	private UITweener CurrentDockTween;
#endregion

	void Awake()
	{
		Instance = this;
		CurrentDisplayedUID = -1; // Init as this means the item won't be displayed
	}

	/// <summary>
	/// HasWaitedForOther is passed as true only by WaitForTweenEnd, and it skips the same-dock and
	/// hide-previous checks so the pending show goes straight through.
	/// </summary>
	public void ShowDock(string ScreenName, bool HasWaitedForOther = false)
	{
		// Set a cache of the current dock
		GameObject CachedDock = CurrentDock;
		UITweener CachedTween = CurrentDockTween;
		// Set only by the Stats case, and only on the first pass.
		UITweener WaitForOther = null;
		
		// Set current dock
		switch(ScreenName)
		{
		// A name that matches no case leaves CurrentDock equal to the cached dock, so the
		// same-dock check returns and nothing changes.
		case "RootMenu":
			CurrentDock = RightDock_Root;
			CurrentDockTween = RightDock_Root_Tween;
			break;
			
		case "MainMenu":
			CurrentDock = RightDock_Menu;
			CurrentDockTween = RightDock_Menu_Tween;
			
			// Toggle Menu Lock States
			if(VehicleManager.Instance.CurrentVehicle < 0)
			{
				// These lock toggles run before the same-dock check, so they refresh even when the
				// Main Menu dock is already showing.
				Menu_UpgradesLock.SetActive(true);
				Menu_PlayLock.SetActive(true);
			}
			else
			{
				Menu_UpgradesLock.SetActive(false);
				Menu_PlayLock.SetActive(false);
			}
			break;
			
		case "VehiclePurchase":
			CurrentDock = RightDock_VehiclePurchase;
			CurrentDockTween = RightDock_VehiclePurchase_Tween;
			break;
			
		case "VehicleUpgrades":
			CurrentDock = RightDock_VehicleUpgrades;
			CurrentDockTween = RightDock_VehicleUpgrades_Tween;
			break;
			
		case "Options":
			CurrentDock = RightDock_Options;
			CurrentDockTween = RightDock_Options_Tween;
			break;
		
		case "Stats":
			if(!HasWaitedForOther)
			{
				// The right stats dock slides in only after the left stats dock's tween reports
				// completion; this wait starts after any previous right dock has been hidden,
				// because the hide path returns first.
				WaitForOther = LeftDockManager.Instance.LeftDock_Stats_Tween;
			}
			CurrentDock = RightDock_Stats;
			CurrentDockTween = RightDock_Stats_Tween;
			break;
			
		case "Developer":
			CurrentDock = RightDock_DeveloperCheats;
			CurrentDockTween = RightDock_DeveloperCheats_Tween;
			break;
			
		case "MainGame":
			CurrentDock = RightDock_MainGame;
			CurrentDockTween = RightDock_MainGame_Tween;
			break;
		}
		
		// Check if we can process
		if(CurrentDock == CachedDock && !HasWaitedForOther)
		{
			// Dock Is Active, Return
			return;
		}
		
		// Hide previous dock (If Any)
		if(CachedDock != null && !HasWaitedForOther)
		{
			// There was a dock before, so hide it
			CurrentDock = CachedDock;
			// Restoring the old dock lets HideDock reverse it; its finish callback calls
			// SetDockState(false, ScreenName), which clears the current dock and calls ShowDock
			// again, now with no cached dock.
			CurrentDockTween = CachedTween;
			HideDock(ScreenName);
			return;
		}
		
		if(CurrentDock == null) return; // No valid dock to assign
		
		// Check if we need to wait for another dock to go ahead
		if(WaitForOther != null && !HasWaitedForOther)
		{
			// ShowDock returns now; the coroutine calls it again with HasWaitedForOther true.
			StartCoroutine(WaitForTweenEnd(ScreenName, WaitForOther));
			return;
		}
		
		// Show new dock
		SetDockState(true);
	}
	
	/// <summary>
	/// Checks the target's SetPositionTween once per frame; if the flag is already true, ShowDock
	/// runs on the first check without yielding. The target must carry a SetPositionTween
	/// component.
	/// </summary>
	public IEnumerator WaitForTweenEnd(string PendingScreen, UITweener TargetDock)
	{
		while (!TargetDock.GetComponent<SetPositionTween>().HasTweenCompleted)
		{			
			yield return null;
		}
		ShowDock(PendingScreen, true);
	}
	
	/// <summary>
	/// SetOnFinished replaces the tween's finish callbacks with this one. With ScreenName null the
	/// dock is only deactivated, and no other dock is shown afterward.
	/// </summary>
	public void HideDock(string ScreenName = null)
	{
		RemoveOnFinish = new EventDelegate(() =>
		{
			SetDockState(false, ScreenName);
		});
		//Call it like so
		CurrentDockTween.SetOnFinished(RemoveOnFinish);
		CurrentDockTween.PlayReverse();
	}
	
	/// <summary>
	/// Slides the dock out but leaves it active and still current, so the display methods still
	/// pass their active-dock check; no finish callback is set here.
	/// </summary>
	public void FakeHideDock()
	{
		CurrentDockTween.PlayReverse();
		CurrentDisplayedUID = -1;
	}
	
	/// <summary>
	/// Sets the Dock Active/Inactive
	/// </summary>
	/// <param name="IsActive">If set to <c>true</c> is active.</param>
	/// <param name="ScreenName">Optional Screen Name to Show When Hidden Finished</param>
	public void SetDockState(bool IsActive, string ScreenName = null)
	{
		// Enable/Disable Dock
		CurrentDock.SetActive(IsActive);
		// Then removes RemoveOnFinish, so a later run of this tween does not repeat the hide or
		// display step that led here.
		CurrentDisplayedUID = -1;
		
		// Remove On Finish Event Delegate
		if(CurrentDockTween.onFinished.Count > 0) CurrentDockTween.RemoveOnFinished(RemoveOnFinish);
		
		// Reset if the Dock is Inactive
		if(!IsActive)
		{
			// Clearing these makes the ShowDock call below see no previous dock, so it shows the
			// requested one instead of hiding again.
			CurrentDock = null;
			CurrentDockTween = null;
			
			if(ScreenName != null) ShowDock(ScreenName);
		}
	}
	
	/// <summary>
	/// Used by Upgrades_DisplayItem for its slide-in; waiting until the end of the frame puts the
	/// removal after the finish callback that led here has returned.
	/// </summary>
	private IEnumerator PlayCurEndOfFrame()
	{
		yield return new WaitForEndOfFrame();
		// Removes the first finish callback, which is the one SetOnFinished installed before the
		// slide-out.
		if(CurrentDockTween.onFinished.Count > 0) CurrentDockTween.onFinished.RemoveAt(0);
		CurrentDockTween.PlayForward();
		// Alpha 1 makes a dock visible that SetPositionTween hid at start, and it sends later
		// display calls down the slide-out path.
		CurrentDock.GetComponent<UIWidget>().alpha = 1;
	}

	/// <summary>
	/// Works in two passes when the pane is already visible: it slides the pane out, re-enters with
	/// isRetweening true when that ends, then slides back in and fills it. A pane still at alpha 0
	/// is filled on the first pass.
	/// </summary>
	public void Upgrades_DisplayItem(int UID, bool isRetweening = false)
	{
		// Abort if the dock is disabled
		if(!CurrentDock || !CurrentDock.activeSelf)
		{
			Debug.Log("You cannot display an item while the RightDock is disabled!");
			return;
		}
		
		// Slide On/Off
		if(CurrentDock.GetComponent<UIWidget>().alpha == 0 || isRetweening)
		{
			StartCoroutine(PlayCurEndOfFrame());
		}
		else
		{
			RemoveOnFinish = new EventDelegate(() =>
			{
				// For example, showing UID 7 while another item is shown reverses the tween, and
				// only this callback's call fills the labels for 7.
				Upgrades_DisplayItem(UID, true);
			});
			//Call it like so
			CurrentDockTween.SetOnFinished(RemoveOnFinish);
			CurrentDockTween.PlayReverse();
			
			// Returning here means none of the labels below change until the second pass.
			return;
		}
		
		// Update items and vehicle with new item visual
		CurrentDisplayedUID = UID;
		LeftDockManager.Instance.UpdateStats();
		
		int Category = UpgradesTableManager.Instance.GetItemCategory(UID);
		int ItemID = UpgradesTableManager.Instance.GetItemID(UID);
		
		// Only wheels, sirens and windows change the vehicle preview; other categories update
		// labels only.
		switch(Category)
		{
		case (int)ItemManager.Category.Wheels:
			VehicleSetupManager.Instance.UpdateWheelMaterial(ItemID);
			break;
		case (int)ItemManager.Category.Sirens:
			VehicleSetupManager.Instance.UpdateSirenID(ItemID);
			break;
		case (int)ItemManager.Category.Windows:
			VehicleSetupManager.Instance.UpdateWindowID(ItemID);
			break;
		}
		
		// Updates title
		Upgrades_ItemTitle.text = UpgradesTableManager.Instance.GetItemLabel(UID);
			
		int Item_Acceleration = UpgradesTableManager.Instance.GetItemAcceleration(UID);
		int Item_MaxSpeed = UpgradesTableManager.Instance.GetItemMaxSpeed(UID);
		int Item_Handling = UpgradesTableManager.Instance.GetItemHandling(UID);
		int Item_Strength = UpgradesTableManager.Instance.GetItemStrength(UID);
			
		int Equip_Acceleration = ItemManager.Instance.GetEquipedAcceleration(VehicleManager.Instance.CurrentVehicle, Category);
		int Equip_MaxSpeed = ItemManager.Instance.GetEquipedMaxSpeed(VehicleManager.Instance.CurrentVehicle, Category);
		int Equip_Handling = ItemManager.Instance.GetEquipedHandling(VehicleManager.Instance.CurrentVehicle, Category);
		int Equip_Strength = ItemManager.Instance.GetEquipedStrength(VehicleManager.Instance.CurrentVehicle, Category);
			
		int Compare_Acceleration = 0;
		int Compare_MaxSpeed = 0;
		int Compare_Handling = 0;
		int Compare_Strength = 0;
			
		// Each value is the item's stat minus the equipped item's stat in the same category, for
		// example 12 against an equipped 15 gives -3.
		Compare_Acceleration = Item_Acceleration - Equip_Acceleration;
		Compare_MaxSpeed = Item_MaxSpeed - Equip_MaxSpeed;
		Compare_Handling = Item_Handling - Equip_Handling;
		Compare_Strength = Item_Strength - Equip_Strength;
		
		// Updates Attribute Labels
		Upgrades_AccelerationLabel.text = (Compare_Acceleration >= 0 ? "+" : "-") + Mathf.Abs(Compare_Acceleration) + "%";
		// -3 becomes "-3%", 4 becomes "+4%", and 0 becomes "+0%".
		Upgrades_TopSpeedLabel.text = (Compare_MaxSpeed >= 0 ? "+" : "-") + Mathf.Abs(Compare_MaxSpeed) + "%";
		Upgrades_HandlingLabel.text = (Compare_Handling >= 0 ? "+" : "-") + Mathf.Abs(Compare_Handling) + "%";
		Upgrades_StrengthLabel.text = (Compare_Strength >= 0 ? "+" : "-") + Mathf.Abs(Compare_Strength) + "%";
		
		// Update Attribute Label Colors
		Upgrades_AccelerationLabel.gradientTop = Compare_Acceleration > 0 ? GreenColorData[0] : Compare_Acceleration < 0 ? RedColorData[0] : GrayColorData[0];
		// Positive differences pick green, negative ones pick red, and exactly zero picks gray.
		Upgrades_TopSpeedLabel.gradientTop = Compare_MaxSpeed > 0 ? GreenColorData[0] : Compare_MaxSpeed < 0 ? RedColorData[0] : GrayColorData[0];
		Upgrades_HandlingLabel.gradientTop = Compare_Handling > 0 ? GreenColorData[0] : Compare_Handling < 0 ? RedColorData[0] : GrayColorData[0];
		Upgrades_StrengthLabel.gradientTop = Compare_Strength > 0 ? GreenColorData[0] : Compare_Strength < 0 ? RedColorData[0] : GrayColorData[0];
		
		Upgrades_AccelerationLabel.gradientBottom = Compare_Acceleration > 0 ? GreenColorData[1] : Compare_Acceleration < 0 ? RedColorData[1] : GrayColorData[1];
		Upgrades_TopSpeedLabel.gradientBottom = Compare_MaxSpeed > 0 ? GreenColorData[1] : Compare_MaxSpeed < 0 ? RedColorData[1] : GrayColorData[1];
		Upgrades_HandlingLabel.gradientBottom = Compare_Handling > 0 ? GreenColorData[1] : Compare_Handling < 0 ? RedColorData[1] : GrayColorData[1];
		Upgrades_StrengthLabel.gradientBottom = Compare_Strength > 0 ? GreenColorData[1] : Compare_Strength < 0 ? RedColorData[1] : GrayColorData[1];
		
		Upgrades_AccelerationLabel.effectColor = Compare_Acceleration > 0 ? GreenColorData[2] : Compare_Acceleration < 0 ? RedColorData[2] : GrayColorData[2];
		Upgrades_TopSpeedLabel.effectColor = Compare_MaxSpeed > 0 ? GreenColorData[2] : Compare_MaxSpeed < 0 ? RedColorData[2] : GrayColorData[2];
		Upgrades_HandlingLabel.effectColor = Compare_Handling > 0 ? GreenColorData[2] : Compare_Handling < 0 ? RedColorData[2] : GrayColorData[2];
		Upgrades_StrengthLabel.effectColor = Compare_Strength > 0 ? GreenColorData[2] : Compare_Strength < 0 ? RedColorData[2] : GrayColorData[2];	
		
		// Updates Unlock/Equip Status
		if(!ItemManager.Instance.CheckPlayerOwnsItem(VehicleManager.Instance.CurrentVehicle, UID))
		{
			// Not Unlocked
			Upgrades_TopLabel.text = UpgradesTableManager.Instance.GetItemPrice(UID).ToString();
			// An item that is not owned shows its price and the unlock button and hides the equip
			// button.
			Upgrades_TopSprite.spriteName = "coinpile";
			Upgrades_UnlockButton.SetActive(true);
			Upgrades_EquipButton.SetActive(false);
		}
		else
		{
			// Unlocked
			Upgrades_TopSprite.spriteName = "checkmark";
			Upgrades_TopLabel.text = "Owned!";
			Upgrades_UnlockButton.SetActive(false);
			
			// The equip button appears only for an owned item that is not currently equipped.
			if(!ItemManager.Instance.CheckPlayerHasEquiped(VehicleManager.Instance.CurrentVehicle, UID))
			{
				// Not Equiped, Show Equip Button
				Upgrades_EquipButton.SetActive(true);
			}
			else
			{
				// Equiped, Don't Show Equip Button
				Upgrades_EquipButton.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Uses the same two-pass slide as Upgrades_DisplayItem, but on the second pass it removes the
	/// callback and plays forward at once, without waiting for the end of the frame.
	/// </summary>
	public void Vehicles_DisplayItem(int UID, bool isRetweening = false)
	{
		// Abort if the dock is disabled
		if(!CurrentDock || !CurrentDock.activeSelf)
		{
			Debug.Log("You cannot display a vehicle while the RightDock is disabled!");
			return;
		}
		
		// Slide On/Off
		if(CurrentDock.GetComponent<UIWidget>().alpha == 0 || isRetweening)
		{
			// RemoveOnFinish here is the callback that called this method, so removing it stops
			// the forward slide from calling this method again.
			if(CurrentDockTween.onFinished.Count > 0) CurrentDockTween.RemoveOnFinished(RemoveOnFinish);
			CurrentDockTween.PlayForward();
			CurrentDock.GetComponent<UIWidget>().alpha = 1;
		}
		else
		{
			RemoveOnFinish = new EventDelegate(() =>
			{
				Vehicles_DisplayItem(UID, true);
			});
			//Call it like so
			CurrentDockTween.SetOnFinished(RemoveOnFinish);
			CurrentDockTween.PlayReverse();
			
			return;
		}
		
		// Update items and vehicle with new item visual
		CurrentDisplayedUID = UID;
		LeftDockManager.Instance.UpdateStats();
		LeftDockManager.Instance.DisplayVehicleStats(UID);
		// Swaps the preview to this vehicle before the labels are filled.
		VehicleSetupManager.Instance.SetCurrentVehicleActive(true, UID);
		
		// Updates title
		Vehicles_ItemTitle.text = VehicleTableManager.Instance.GetVehicleLabel(UID);
		
		int Item_Acceleration = VehicleTableManager.Instance.GetVehicleAcceleration(UID);
		int Item_MaxSpeed = VehicleTableManager.Instance.GetVehicleMaxSpeed(UID);
		int Item_Handling = VehicleTableManager.Instance.GetVehicleHandling(UID);
		int Item_Strength = VehicleTableManager.Instance.GetVehicleStrength(UID);
		float Item_StarRating = VehicleTableManager.Instance.GetVehicleStarRating(UID);
		
		// Updates Star Rating
		for(int i = 0; i < Vehicles_Stars.Count; i++)
		{
			// Star i is opaque only when the rating is at least i + 1; a rating of 2.5 with five
			// stars lights two of them and dims three to 0.2.
			Vehicles_Stars[i].alpha = Item_StarRating >= i + 1 ? 1 : .2f;
		}
		
		// Updates Unlock/Equip Status
		if(!VehicleManager.Instance.CheckPlayerOwnsVehicle(UID))
		{
			// Not Unlocked
			Vehicles_TopLabel.text = VehicleTableManager.Instance.GetVehiclePrice(UID).ToString();
			Vehicles_TopSprite.spriteName = "coinpile";
			Vehicles_UnlockButton.SetActive(true);
			Vehicles_EquipButton.SetActive(false);
		}
		else
		{
			// Unlocked
			Vehicles_TopSprite.spriteName = "checkmark";
			Vehicles_TopLabel.text = "Owned!";
			Vehicles_UnlockButton.SetActive(false);
			
			// The equip button appears only for an owned vehicle that is not currently equipped.
			if(!VehicleManager.Instance.CheckPlayerHasEquiped(UID))
			{
				// Not Equiped, Show Equip Button
				Vehicles_EquipButton.SetActive(true);
			}
			else
			{
				// Equiped, Don't Show Equip Button
				Vehicles_EquipButton.SetActive(false);
			}
		}
	}
}
