/*
 * Switches which top-bar panel is visible as the menu screen changes, and fills the shared labels
 * with the current vehicle, its star rating, the credit balance and the screen title. ShowDock
 * maps a screen name to a panel and its tweener. When another panel is already open, it first
 * plays that panel's tween in reverse. The finish callback then deactivates the old panel, clears
 * the current panel and calls ShowDock again, and that second call activates the new one.
 * CurrentDock and CurrentDockTween are the state these methods share, and null in them means no
 * panel is up.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopDockManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake; other scripts reach UpdateDockData and the show and hide methods through
	/// it.
	/// </summary>
	public static TopDockManager Instance;

	public GameObject TopDock_Root;
	public GameObject TopDock_Menu;
	public GameObject TopDock_VehiclePurchase;
	public GameObject TopDock_VehicleUpgrades;
	public GameObject TopDock_Options;
	public GameObject TopDock_Stats;
	public GameObject TopDock_MainGame;
	public GameObject TopDock_DeveloperCheat;

	public UITweener TopDock_Root_Tween;
	public UITweener TopDock_Menu_Tween;
	public UITweener TopDock_VehiclePurchase_Tween;
	public UITweener TopDock_VehicleUpgrades_Tween;
	public UITweener TopDock_Options_Tween;
	public UITweener TopDock_Stats_Tween;
	public UITweener TopDock_MainGame_Tween;
	public UITweener TopDock_DeveloperCheat_Tween;

	public UILabel GameNameLN1;
	public UILabel GameNameLN2;
	public UILabel CreditsAmount;
	public UILabel ScreenName;
	public UILabel CurrentVehicle;
	public List<UISprite> Stars = new List<UISprite>();

	/// <summary>
	/// Callback that HideDock attaches to the tween's finish event; SetDockState detaches it again.
	/// </summary>
	EventDelegate RemoveOnFinish;
	GameObject CurrentDock;
	UITweener CurrentDockTween;

	void Awake()
	{
		Instance = this;
	}

	public void ShowDock(string ScreenName) {
		GameObject OldDock = CurrentDock;
		UITweener OldDockTween = CurrentDockTween;

		UpdateDockData();

		switch (ScreenName)
		{
		case "RootMenu":
			CurrentDock = TopDock_Root;
			CurrentDockTween = TopDock_Root_Tween;
			break;
		case "MainMenu":
			CurrentDock = TopDock_Menu;
			CurrentDockTween = TopDock_Menu_Tween;
			break;
		case "VehiclePurchase":
			CurrentDock = TopDock_VehiclePurchase;
			CurrentDockTween = TopDock_VehiclePurchase_Tween;
			break;
		case "VehicleUpgrades":
			CurrentDock = TopDock_VehicleUpgrades;
			CurrentDockTween = TopDock_VehicleUpgrades_Tween;
			break;
		case "Options":
			CurrentDock = TopDock_Options;
			CurrentDockTween = TopDock_Options_Tween;
			break;
		case "Stats":
			CurrentDock = TopDock_Stats;
			CurrentDockTween = TopDock_Stats_Tween;
			break;
		case "Developer":
			CurrentDock = TopDock_DeveloperCheat;
			CurrentDockTween = TopDock_DeveloperCheat_Tween;
			break;
        case "MainGame":
            CurrentDock = TopDock_MainGame;
            CurrentDockTween = TopDock_MainGame_Tween;
            break;
		}

		// An unrecognised screen name leaves CurrentDock equal to OldDock, so it also ends here
		// and nothing changes.
		if (CurrentDock == OldDock) return;

		// Put the old panel back as current so HideDock reverses its tween; the requested panel is
		// shown later by the finish callback.
		if(OldDock != null)
		{
			CurrentDock = OldDock;
			CurrentDockTween = OldDockTween;
			HideDock(ScreenName);
		}
		else
		{
			if(CurrentDock == null) return;
			SetDockState(true);
		}
	}

	public void HideDock(string ScreenName = null) {
		RemoveOnFinish = new EventDelegate(delegate(){SetDockState(false, ScreenName);});
		CurrentDockTween.SetOnFinished(RemoveOnFinish);
		CurrentDockTween.PlayReverse();
	}

	public void UpdateDockData()
	{
		if(VehicleManager.Instance.CurrentVehicle >= 0)
		{
			CurrentVehicle.text = VehicleTableManager.Instance.GetVehicleLabel(VehicleManager.Instance.CurrentVehicle);
			for(int i = 0; i < Stars.Count; i++)
			{
				// Star i is lit when the rating reaches i+1, so a rating of 3 lights the first
				// three stars and dims the rest to 0.2.
				Stars[i].alpha = (VehicleTableManager.Instance.GetVehicleStarRating(VehicleManager.Instance.CurrentVehicle) >= i+1) ? 1f : 0.2f;
			}
		}
		else
		{
			CurrentVehicle.text = "You aren't in a vehicle!";
			for(int i = 0; i < Stars.Count; i++)
			{
				Stars[i].alpha = 0f;
			}
		}
		CreditsAmount.text = CreditsManager.Instance.GetCreditBalance().ToString("n0") + " CR";
		ScreenName.text = ScreenManager.Instance.CurrentScreenName;
	}

	public void SetDockState(bool IsActive, string ScreenName = null) {
		CurrentDock.SetActive(IsActive);

		if(CurrentDockTween.onFinished.Count > 0)
		{
			CurrentDockTween.RemoveOnFinished(RemoveOnFinish);
		}

		if(!IsActive)
		{
			CurrentDock = null;
			CurrentDockTween = null;
			// On this second ShowDock pass OldDock is null, so the requested panel is activated.
			if(ScreenName != null) ShowDock(ScreenName);
		}
	}
}
