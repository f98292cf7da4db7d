/*
 * Drives one icon in the upgrades list. The manager stores a command string on it and sets its
 * sprite, price label, insufficient-funds marker and slot sprites. A click on an Open command
 * moves the menu camera and regenerates the list for that category. A Select command is split into
 * a name part and a number, which together become an item UID for the right dock.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradesTableHandler : MonoBehaviour {
	string StoredCommand;
	public UISprite SpriteIcon;
	public UILabel PriceLabel;
	public UISprite InsufficientFundsSprite;
	public UISprite SlotBG;
	public List<UISprite> Slots = new List<UISprite>();

	public void SetProperties(string Command, int Price = -1) {
		// OnClick parses this string on every click, so it must be set before the icon is clicked.
		StoredCommand = Command;
	}

	void OnClick() {
		if (StoredCommand == "OpenWheels")
		{
			CameraMenuMovement.Instance.SetNewDestination(4);
			UpgradesTableManager.Instance.GenerateIcons(1);
		}
		else if (StoredCommand == "OpenEngine")
		{
			CameraMenuMovement.Instance.SetNewDestination(7);
			UpgradesTableManager.Instance.GenerateIcons(2);
		}
		else if (StoredCommand == "OpenAcceleration")
		{
			CameraMenuMovement.Instance.SetNewDestination(8);
			UpgradesTableManager.Instance.GenerateIcons(3);
		}
		else if (StoredCommand == "OpenLights")
		{
			CameraMenuMovement.Instance.SetNewDestination(6);
			UpgradesTableManager.Instance.GenerateIcons(4);
			TutorialManager.Instance.HideTutorial();
			TutorialManager.Instance.ShowTutorial(7);
		}
		else if (StoredCommand == "OpenWindows")
		{
			CameraMenuMovement.Instance.SetNewDestination(5);
			UpgradesTableManager.Instance.GenerateIcons(5);
		}
		else if (StoredCommand == "OpenSteering")
		{
			CameraMenuMovement.Instance.SetNewDestination(9);
			UpgradesTableManager.Instance.GenerateIcons(6);
		}
		int ReferencedCategoryID = 0;

		int ItemID = 0;
		// The first run of digits becomes ItemID and the first run of non-digits becomes the
		// command, so "SelectEngine3" gives 3 and "SelectEngine". With no digits TryParse fails
		// and ItemID stays 0. Open commands match no case below and leave the category at 0.
		int.TryParse(System.Text.RegularExpressions.Regex.Match(StoredCommand, @"\d+").Value, out ItemID);
		string CommandString = System.Text.RegularExpressions.Regex.Match(StoredCommand, @"[^0-9]+").Value;
		switch (CommandString)
		{
		case "SelectWheels":
			ReferencedCategoryID = 1;
			break;
		case "SelectEngine":
			ReferencedCategoryID = 2;
			break;
		case "SelectAcceleration":
			ReferencedCategoryID = 3;
			break;
		case "SelectLights":
			ReferencedCategoryID = 4;
			break;
		case "SelectWindows":
			ReferencedCategoryID = 5;
			break;
		case "SelectSteering":
			ReferencedCategoryID = 6;
			break;
		}
		if(ReferencedCategoryID > 0)
		{
			// The category and the index within it are turned into the flat UID that the manager's
			// lookups use; for example, category 2, item 3 gives 3 plus the sizes of categories 0
			// and 1.
			RightDockManager.Instance.Upgrades_DisplayItem(UpgradesTableManager.Instance.GetItemUID(ReferencedCategoryID, ItemID), false);
			TutorialManager.Instance.HideTutorial();
			TutorialManager.Instance.ShowTutorial(8);
		}
	}

	public void SetSpriteIcon(string SpriteName)
	{
		SpriteIcon.spriteName = SpriteName;
	}

	public void SetPriceLabel(string LabelText, Color TopGradient, Color BottomGradient)
	{
		PriceLabel.gradientTop = TopGradient;
		PriceLabel.gradientBottom = BottomGradient;
		PriceLabel.text = LabelText;
	}

	public void SetPriceLabel(bool SetActive)
	{
		PriceLabel.enabled = SetActive;
	}

	public void SetInsufficientFundsIcon(bool IsActive)
	{
		InsufficientFundsSprite.enabled = IsActive;
	}

	/// <summary>
	/// IsActive needs an entry for every slot; the manager passes owned and equipped, in that
	/// order.
	/// </summary>
	public void SetSlotIcons(List<bool> IsActive)
	{
		for (int i = 0; i < Slots.Count; i++)
		{
			Slots[i].alpha = (IsActive[i]) ? 1f : 0.2f;
			Slots[i].enabled = true;
		}
	}

	public void SetSlotIcons(bool IsActive)
	{
		for (int i = 0; i < Slots.Count; i++)
		{
			Slots[i].enabled = IsActive;
		}
	}

	/// <summary>
	/// Hides the slot background along with every slot sprite, unlike the bool overload, which
	/// leaves the background alone.
	/// </summary>
	public void HideSlotArea()
	{
		SlotBG.enabled = false;
		for (int i = 0; i < Slots.Count; i++)
		{
			Slots[i].enabled = false;
		}
	}
}
