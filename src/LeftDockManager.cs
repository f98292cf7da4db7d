/*
 * Drives the left-hand menu panel. It keeps one dock panel showing at a time and fills four
 * vehicle stat bars. A swap between panels plays the old panel's tween in reverse and only then
 * activates the new one. ShowDock, HideDock and SetDockState share CurrentDock, CurrentDockTween
 * and RemoveOnFinish, and a swap runs ShowDock, then HideDock, then, when the reverse tween
 * finishes, SetDockState(false), which calls ShowDock again with no dock open. Stats are the
 * vehicle table's values plus fitted items, optionally with a previewed item swapped in; ShowStats
 * draws the difference as a flashing bar and a coloured number.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeftDockManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other scripts reach.
	/// </summary>
	public static LeftDockManager Instance;

	/// <summary>
	/// ShowDock maps each screen name to one of these and to the tween of the same name below.
	/// </summary>
	public GameObject LeftDock_Root;
	public GameObject LeftDock_Menu;
	public GameObject LeftDock_VehiclePurchase;
	public GameObject LeftDock_VehicleUpgrades;
	public GameObject LeftDock_Options;
	public GameObject LeftDock_Stats;
	public GameObject LeftDock_MainGame;
	public GameObject LeftDock_DeveloperCheats;

	/// <summary>
	/// A dock is closed by playing its tween in reverse, and the finish of that tween is what opens
	/// the next dock.
	/// </summary>
	public UITweener LeftDock_Root_Tween;
	public UITweener LeftDock_Menu_Tween;
	public UITweener LeftDock_VehiclePurchase_Tween;
	public UITweener LeftDock_VehicleUpgrades_Tween;
	public UITweener LeftDock_Options_Tween;
	public UITweener LeftDock_Stats_Tween;
	public UITweener LeftDock_MainGame_Tween;
	public UITweener LeftDock_DeveloperCheats_Tween;

	// Vehicle stat bars, in the order Acceleration, Top Speed, Handling, Strength
	public List<UISprite> StatBars = new List<UISprite>();			// Scaled along x to the stat (0-100)
	public List<UISprite> StatChangeBars = new List<UISprite>();	// Behind StatBars: the previewed change, flashing green (rise) or red (fall)
	public List<UILabel> StatLabels = new List<UILabel>();			// The stat and its change as text
	/// <summary>
	/// Only the change bars use these colours; the label's +/- text uses its own fixed hex colours
	/// in ShowStats.
	/// </summary>
	public Color IncreaseColor = new Color(0.38f, 0.7f, 0.3f);
	public Color DecreaseColor = new Color(0.94f, 0.16f, 0.16f);

	// The main menu button, which turns into a back button while an upgrade category is open
	public ButtonHandler DockButton;
	public UILabel DockButtonLabel;

	/// <summary>
	/// The close callback made by the last HideDock, kept so SetDockState can take it off the tween
	/// again after it has run.
	/// </summary>
	EventDelegate RemoveOnFinish;
	/// <summary>
	/// The dock showing or closing, with its tween; both are null when no dock is open.
	/// </summary>
	GameObject CurrentDock;
	UITweener CurrentDockTween;
	/// <summary>
	/// Set as soon as ShowDock is called, even while the old dock is still closing;
	/// UpdateDockButton and UpdateStats read it.
	/// </summary>
	string CurrentScreen;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		// Real time keeps the flash running while the game is paused; alpha swings between 0.2 and
		// 1.0 about once a second (2π/6 ≈ 1.05 s).
		float Flash = 0.6f + 0.4f * Mathf.Sin(Time.realtimeSinceStartup * 6f);
		for(int i = 0; i < StatChangeBars.Count; i++)
		{
			if(StatChangeBars[i].enabled) StatChangeBars[i].alpha = Flash;
		}
	}

	public void ShowDock(string ScreenName) {
		GameObject OldDock = CurrentDock;
		UITweener OldDockTween = CurrentDockTween;

		CurrentScreen = ScreenName;
		// Opening a vehicle screen first shows the current vehicle's stats with no preview.
		if(ScreenName == "VehiclePurchase" || ScreenName == "VehicleUpgrades") UpdateStats(-1);

		switch (ScreenName)
		{
		case "RootMenu":
			CurrentDock = LeftDock_Root;
			CurrentDockTween = LeftDock_Root_Tween;
			break;
		case "MainMenu":
			CurrentDock = LeftDock_Menu;
			CurrentDockTween = LeftDock_Menu_Tween;
			break;
		case "VehiclePurchase":
			CurrentDock = LeftDock_VehiclePurchase;
			CurrentDockTween = LeftDock_VehiclePurchase_Tween;
			break;
		case "VehicleUpgrades":
			CurrentDock = LeftDock_VehicleUpgrades;
			CurrentDockTween = LeftDock_VehicleUpgrades_Tween;
			break;
		case "Options":
			CurrentDock = LeftDock_Options;
			CurrentDockTween = LeftDock_Options_Tween;
			break;
		case "Stats":
			CurrentDock = LeftDock_Stats;
			CurrentDockTween = LeftDock_Stats_Tween;
			break;
		case "Developer":
			CurrentDock = LeftDock_DeveloperCheats;
			CurrentDockTween = LeftDock_DeveloperCheats_Tween;
			break;
		case "MainGame":
			CurrentDock = LeftDock_MainGame;
			CurrentDockTween = LeftDock_MainGame_Tween;
			break;
		}

		// Covers the same dock again and an unknown name, which leaves CurrentDock as it was.
		if (CurrentDock == OldDock) return;

		if(OldDock != null)
		{
			// Point back at the old dock so HideDock reverses its tween; the new dock is opened by
			// ShowDock again once that tween finishes.
			CurrentDock = OldDock;
			CurrentDockTween = OldDockTween;
			HideDock(ScreenName);
		}
		else
		{
			if(CurrentDock == null) return;
			// With nothing to close, the new dock is activated at once.
			SetDockState(true);
		}
	}

	public void HideDock(string ScreenName = null) {
		// The closure captures ScreenName, so the finish callback knows which screen to open next;
		// with null it only closes.
		RemoveOnFinish = new EventDelegate(delegate(){SetDockState(false, ScreenName);});
		// SetOnFinished drops any other finish callbacks. A dock must be open, as CurrentDockTween
		// is used without a null check.
		CurrentDockTween.SetOnFinished(RemoveOnFinish);
		CurrentDockTween.PlayReverse();
	}

	public void SetDockState(bool IsActive, string ScreenName = null) {
		CurrentDock.SetActive(IsActive);

		if(CurrentDockTween.onFinished.Count > 0)
		{
			// Stops the close callback from firing again the next time this tween finishes.
			CurrentDockTween.RemoveOnFinished(RemoveOnFinish);
		}

		if(!IsActive)
		{
			// Cleared before calling ShowDock, so that call finds no old dock and opens the new
			// one instead of closing again.
			CurrentDock = null;
			CurrentDockTween = null;
			if(ScreenName != null) ShowDock(ScreenName);
		}
	}

	public void UpdateDockButton()
	{
		// Category 0 counts as not being inside a category.
		bool InCategory = CurrentScreen == "VehicleUpgrades" && UpgradesTableManager.Instance.CurrentCategory > 0;
		DockButton.Command = InCategory ? "ReturnUpgrades" : "GoMainMenu";
		DockButtonLabel.text = InCategory ? "Back" : "Main Menu";
	}

	// The current vehicle with its fitted items, and on the upgrades screen the change the previewed item would make
	public void UpdateStats()
	{
		UpdateStats(CurrentScreen == "VehicleUpgrades" ? RightDockManager.Instance.CurrentDisplayedUID : -1);
	}

	void UpdateStats(int PreviewUID)
	{
		int VehicleID = VehicleManager.Instance.CurrentVehicle;
		if(VehicleID < 0)
		{
			// No vehicle: both sides are zero, so the bars are empty, the labels read "0" and no
			// change bar shows.
			ShowStats(new int[4], new int[4]);
			return;
		}

		int[] Current = GetVehicleStats(VehicleID);
		// Each call builds a new array, so changing Preview leaves Current intact.
		int[] Preview = GetVehicleStats(VehicleID);
		// Items in category 0, or no item (-1), preview no change.
		int Category = (PreviewUID >= 0) ? UpgradesTableManager.Instance.GetItemCategory(PreviewUID) : -1;
		if(Category > 0)
		{
			ItemManager IM = ItemManager.Instance;
			UpgradesTableManager UTM = UpgradesTableManager.Instance;
			// The previewed item replaces the one fitted in its category, e.g. acceleration 40
			// with a fitted +5 and a previewed +12 gives 40 + 12 - 5 = 47.
			Preview[0] += UTM.GetItemAcceleration(PreviewUID) - IM.GetEquipedAcceleration(VehicleID, Category);
			Preview[1] += UTM.GetItemMaxSpeed(PreviewUID) - IM.GetEquipedMaxSpeed(VehicleID, Category);
			Preview[2] += UTM.GetItemHandling(PreviewUID) - IM.GetEquipedHandling(VehicleID, Category);
			Preview[3] += UTM.GetItemStrength(PreviewUID) - IM.GetEquipedStrength(VehicleID, Category);
		}
		ShowStats(Current, Preview);
	}

	// A browsed vehicle, compared with the current one
	public void DisplayVehicleStats(int UID)
	{
		int[] Browsed = GetVehicleStats(UID);
		// With no current vehicle, the browsed one is compared with itself, so no change shows.
		ShowStats(VehicleManager.Instance.CurrentVehicle >= 0 ? GetVehicleStats(VehicleManager.Instance.CurrentVehicle) : Browsed, Browsed);
	}

	int[] GetVehicleStats(int VehicleID)
	{
		VehicleTableManager VTM = VehicleTableManager.Instance;
		// Same order as StatBars: acceleration, top speed, handling, strength.
		int[] Stats = new int[]{VTM.GetVehicleAcceleration(VehicleID), VTM.GetVehicleMaxSpeed(VehicleID), VTM.GetVehicleHandling(VehicleID), VTM.GetVehicleStrength(VehicleID)};
		// Category 0 is skipped here too, matching the preview in UpdateStats.
		for(int c = 1; c < UpgradesTableManager.Instance.UpgradeIcons.Count; c++)
		{
			Stats[0] += ItemManager.Instance.GetEquipedAcceleration(VehicleID, c);
			Stats[1] += ItemManager.Instance.GetEquipedMaxSpeed(VehicleID, c);
			Stats[2] += ItemManager.Instance.GetEquipedHandling(VehicleID, c);
			Stats[3] += ItemManager.Instance.GetEquipedStrength(VehicleID, c);
		}
		return Stats;
	}

	void ShowStats(int[] From, int[] To)
	{
		// StatChangeBars and StatLabels need as many entries as StatBars, and From and To hold
		// four, so at most four bars are drawn.
		for(int i = 0; i < StatBars.Count; i++)
		{
			// Values outside 0..100 are clamped, e.g. 110 draws as 100.
			int Old = Mathf.Clamp(From[i], 0, 100);
			int New = Mathf.Clamp(To[i], 0, 100);
			// The main bar shows the lower value and the change bar behind it the higher, so only
			// the difference shows in colour; e.g. From 60 To 45 gives 0.45 and a red 0.60.
			StatBars[i].transform.localScale = new Vector3(Mathf.Min(Old, New) / 100f, 1f, 1f);
			StatChangeBars[i].transform.localScale = new Vector3(Mathf.Max(Old, New) / 100f, 1f, 1f);
			StatChangeBars[i].color = (New > Old) ? IncreaseColor : DecreaseColor;
			StatChangeBars[i].enabled = New != Old;
			// NGUI colour markup: 60 to 45 reads "45 [FF4040]-15[-]" and 45 to 60 reads "60
			// [62B34E]+15[-]".
			StatLabels[i].text = New.ToString() + ((New > Old) ? " [62B34E]+" + (New - Old) + "[-]" : (New < Old) ? " [FF4040]-" + (Old - New) + "[-]" : "");
		}
	}
}
