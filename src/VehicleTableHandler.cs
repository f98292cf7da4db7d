/*
 * Drives one icon in the vehicle list. It holds a command string and sets the icon's sprite, price
 * label, insufficient-funds marker, slot sprites and star sprites. A click parses the command, and
 * a SelectCar command shows the numbered vehicle in the right dock.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleTableHandler : MonoBehaviour {
	string StoredCommand;
	public UISprite SpriteIcon;
	public UILabel PriceLabel;
	public UISprite InsufficientFundsSprite;
	public List<UISprite> Slots = new List<UISprite>();
	public List<UISprite> Stars = new List<UISprite>();

	public void SetProperties(string Command) {
		StoredCommand = Command;
	}

	void OnClick() {
		int ItemID = 0;
		int.TryParse(System.Text.RegularExpressions.Regex.Match(StoredCommand, @"\d+").Value, out ItemID);
		// "SelectCar7" splits into 7 and "SelectCar"; any other command name is ignored.
		string CommandString = System.Text.RegularExpressions.Regex.Match(StoredCommand, @"[^0-9]+").Value;
		switch (CommandString)
		{
		case "SelectCar":
			RightDockManager.Instance.Vehicles_DisplayItem(ItemID, false);
			TutorialManager.Instance.HideTutorial();
			TutorialManager.Instance.ShowTutorial(2);
			break;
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

	public void SetSlotIcons(List<bool> IsActive)
	{
		for (int i = 0; i < Slots.Count; i++)
		{
			Slots[i].alpha = (IsActive[i]) ? 1f : 0.2f;
		}
	}

	public void SetStarIcons(float StarVal)
	{
		// Every star is enabled first. Star i is then lit while i < StarVal, so 2.5 lights three
		// stars and 2 lights two.
		SetStarIcons(true);
		for (int i = 0; i < Stars.Count; i++)
		{
			Stars[i].alpha = (i < StarVal) ? 1f : 0.2f;
		}
	}

	public void SetStarIcons(bool SetActive)
	{
		for (int i = 0; i < Stars.Count; i++)
		{
			Stars[i].enabled = SetActive;
		}
	}
}
