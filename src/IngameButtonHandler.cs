/*
 * Turns input on on-screen buttons into driving, camera, minimap and mission actions, chosen by
 * each button's Command string. Pressing and releasing drives the held controls: acceleration,
 * brake, handbrake and steering are set while down and cleared on release. A finger dragged from
 * one button onto its partner (accelerator/brake or left/right turn) presses the partner on
 * drag-over and releases it on drag-out, so input can slide between them. Clicks fire one-off
 * actions such as gear changes, toggles and paid vehicle recovery.
 */
using UnityEngine;

public class IngameButtonHandler : MonoBehaviour
{
	/// <summary>
	/// Must match a case string below exactly; any other value makes every handler here do nothing.
	/// </summary>
	public string	Command;
	
	void OnDragOver (GameObject DragObj)
	{
		IngameButtonHandler DraggedButton = DragObj.GetComponent<IngameButtonHandler>();
		// Drags that start on an object without this component are ignored.
		if (DraggedButton == null)
			return;
		
		// Sliding only counts within a pair, so dragging from Accelerator onto LeftTurn, or
		// anything involving Handbrake, does nothing.
		switch (DraggedButton.Command)
		{
			case "Accelerator":
			case "Brake":
			
				switch (Command)
				{
					case "Accelerator":
					case "Brake":
				
					OnPress(true);
				
					break;
				}
			
				break;
		
			case "LeftTurn":
			case "RightTurn":
			
				switch (Command)
				{
					case "LeftTurn":
					case "RightTurn":
					
					OnPress(true);
					
					break;
				}
			
				break;
		}
	}
	
	/// <summary>
	/// Mirror of OnDragOver: leaving a paired button releases its control.
	/// </summary>
	void OnDragOut (GameObject DragObj)
	{
		IngameButtonHandler DraggedButton = DragObj.GetComponent<IngameButtonHandler>();
		if (DraggedButton == null)
			return;
		
		switch (DraggedButton.Command)
		{
			case "Accelerator":
			case "Brake":
			
				switch (Command)
				{
					case "Accelerator":
					case "Brake":
				
					OnPress(false);
				
					break;
				}
			
				break;
		
			case "LeftTurn":
			case "RightTurn":
			
				switch (Command)
				{
					case "LeftTurn":
					case "RightTurn":
					
					OnPress(false);
					
					break;
				}
			
				break;
		}
	}
	
	/// <summary>
	/// Handbrake responds only to direct presses, since the drag handlers never pass it through.
	/// </summary>
	void OnPress (bool IsDown)
	{
		if (IsDown)
		{
			switch (Command)
			{
				case "Accelerator":
					VehicleSetupManager.Instance.SetCarAcceleration(1.0f);
				break;
			
				case "Brake":
					// Brake is negative acceleration on the same axis as Accelerator, so releasing
					// either clears it.
					VehicleSetupManager.Instance.SetCarAcceleration(-1.0f);
				break;
			
				case "Handbrake":
					VehicleSetupManager.Instance.SetCarHandbrake(1.0f);
				break;
			
				case "LeftTurn":
					// Steering input is -1 for left and +1 for right.
					VehicleSetupManager.Instance.SetCarSteering(-1);
				break;
			
				case "RightTurn":
					VehicleSetupManager.Instance.SetCarSteering(1);
				break;
			}
		}
		else
		{
			switch (Command)
			{
				case "Accelerator":
					VehicleSetupManager.Instance.SetCarAcceleration(false);
				break;
			
				case "Brake":
					VehicleSetupManager.Instance.SetCarAcceleration(false);
				break;
			
				case "Handbrake":
					VehicleSetupManager.Instance.SetCarHandbrake(false);
				break;
			
				case "LeftTurn":
					VehicleSetupManager.Instance.SetCarSteering(false);
				break;
			
				case "RightTurn":
					VehicleSetupManager.Instance.SetCarSteering(false);
				break;
			}
		}
	}
	
	void OnClick ()
	{
		switch (Command)
		{
			case "GearUp":
			
			VehicleSetupManager.Instance.SetCarGear(1);
			
			break;
		
			case "GearDown":
		
			VehicleSetupManager.Instance.SetCarGear(-1);
			
			break;
			
			case "ToggleAICam":
		
			ScreenManager.Instance.ToggleAICam();
			
			break;
			
			case "ToggleAI":
			
			VehicleSetupManager.Instance.ToggleAI();
			
			break;
			
			case "ToggleSkid":
			
			// Flips the skidmark object's state based on whether it is currently active in the
			// hierarchy.
			Skidmarks.Instance.gameObject.SetActive(!Skidmarks.Instance.gameObject.activeInHierarchy);
			
			break;
			
			case "ToggleAutoRepair":
			
			VehicleSetupManager.Instance.ToggleAutoRepair();
			
			break;
			
			case "StartSelectedMission" :
			
			MissionManager.Instance.PlayerStartsMission(-1);
			
			break;
			
			case "ClosePassFail" :
			
			MissionManager.Instance.ClosePassFail();
			
			break;
			
			case "MinimapZoomIn" :
			
			MinimapManager.Instance.ZoomIn();
			
			break;
			
			case "MinimapZoomOut" :
			
			MinimapManager.Instance.ZoomOut();
			
			break;
			
			case "NextCamera" :
			
			VehicleSetupManager.Instance.CurrentCarHandler.CameraController.NextPosition();
			
			break;
			
			case "ToggleSirenLights" :
			
			VehicleSetupManager.Instance.CurrentCarHandler.ToggleSirenLights(false);
			
			break;
			
			case "ToggleSirenAudio" :
			
			VehicleSetupManager.Instance.CurrentCarHandler.ToggleSirenAudio(false);
			
			break;
			
			case "RecoverVehicle" :
			
			// Recovery costs 800 credits; checking before deducting means a short balance shows a
			// message and nothing is spent.
			if (CreditsManager.Instance.CheckHasEnoughCredits(800))
			{
				CreditsManager.Instance.DeductCredits(800);
			
				VehicleSetupManager.Instance.RecoverVehicle(false);
				HelpScreenManager.Instance.SetVehicleFlipped(false);
			}
			else
			{
				HelpScreenManager.Instance.SetAfterAdvert(true,"Not enough credits!","Sorry but you don't have enough credits for vehicle recovery!", false);
			}
			
			break;
		}
	}
}
