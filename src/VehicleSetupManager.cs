/*
 * Scene-wide singleton for driving: it picks which object in Vehicles is active, caches its
 * VehicleSetupHandler as CurrentCarHandler, switches between the garage and the open map, and
 * forwards input bindings to that handler. While IsDrivingVehicle is set, Update drives the
 * handler every frame and sends the car back to the start point if it falls below y = -10. Most
 * methods dereference CurrentCarHandler, so SetCurrentVehicleActive must have chosen a vehicle
 * first. It also sets up the mirror camera and computes speed, strength and AI speed multipliers
 * from vehicle stats, equipped items and mission difficulty.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleSetupManager : MonoBehaviour
{
	//Consts
	public static VehicleSetupManager Instance;
	
	//Reference
	public GameObject GarageInside;
	public Transform DriveStartTransform;
	public Camera MirrorCamera;
	public Material WheelMaterial;
	public List<GameObject> Vehicles = new List<GameObject>();
	public List<Texture2D> WheelTextures = new List<Texture2D>();
	/// <summary>
	/// Set by SetCurrentVehicleActive; null until a vehicle has been chosen.
	/// </summary>
	private VehicleSetupHandler _CurrentCarHandler;
	/// <summary>
	/// Gates the per-frame control update and the fall check in Update.
	/// </summary>
	private bool _IsDrivingVehicle = false;
	
	//CI
	public LayerMask PlayerLayers;
	
	//UI
	public DamageBarHandler DamageBar;
	
	//AI
	public bool isAIEnabled = true;
	
	//Skybox
	public RealSky SkyboxMain;
	public RealSky SkyboxMirror;
	
	public VehicleSetupHandler CurrentCarHandler
	{
		get
		{
			return _CurrentCarHandler;
		}
		set
		{
			_CurrentCarHandler = value;
		}
	}
	
	public bool IsDrivingVehicle
	{
		get
		{
			return _IsDrivingVehicle;
		}
		set
		{
			_IsDrivingVehicle = value;
		}
	}
	
	void Awake()
	{
		// The mirror starts at quality level 1 and disabled.
		Instance = this;
		SetMirrorQuality(1);
		SetMirrorCamera(false);
	}
	
	void Update()
	{
		if(CurrentCarHandler != null && IsDrivingVehicle)
		{
			CurrentCarHandler.UpdateCarController();
			
			if(CurrentCarHandler.transform.position.y <= -10f)
			{
				// Passing true sends the car to DriveStartTransform and shows the out-of-bounds
				// message.
				Instance.RecoverVehicle(true);
			}
		}
	}
	
	public void ToggleAI()
	{
		isAIEnabled =! isAIEnabled;
	}
	
	public void ToggleAutoRepair()
	{
		CarDamage CD = CurrentCarHandler.gameObject.GetComponent<CarDamage>();
		CD.AutoRepair = !CD.AutoRepair;
		// Repair runs right after toggling, whatever the new AutoRepair state is.
		CD.DoRepair();
	}
	
	public void RecoverVehicle(bool Reset = false)
	{
		// Active stunts are cancelled before the car is moved.
		StuntManager.Instance.CancelActiveStunts();
		
		if(!Reset)
		{
			// A normal recovery lifts the car 2 units and sets it upright with identity rotation.
			CurrentCarHandler.SetPosition(CurrentCarHandler.transform.position + (Vector3.up * 2f), Quaternion.identity);
		}
		else
		{
			CurrentCarHandler.SetPosition(DriveStartTransform.position, DriveStartTransform.rotation);
			StuntManager.Instance.CancelActiveStunts();
		
			HelpScreenManager.Instance.SetAfterAdvert(true, "Out of bounds!", "You fell outside of the map bounds! Your vehicle has been reset!", false);
		}
	}
	
	public Vector3 GetVehiclePosition()
	{
		return CurrentCarHandler.transform.position;
	}
	
	public Vector3 GetVehicleRotationEuler()
	{
		return CurrentCarHandler.transform.rotation.eulerAngles;
	}
	
	public Quaternion GetVehicleRotation()
	{
		return CurrentCarHandler.transform.rotation;
	}
	
	public float GetVehicleSpeed()
	{
		return CurrentCarHandler.GetVehicleSpeed();
	}
	
	private void DisableAllVehicles()
	{
		foreach(GameObject GO in Vehicles)
		{
			GO.SetActive(false);
		}
	}
	
	public void SetCurrentVehicleActive(bool SetActive, int PreviewOverride = -1)
	{
		// Every vehicle is disabled first, so at most one stays active afterwards.
		DisableAllVehicles();
		// With no preview and no selected vehicle, all vehicles stay hidden and CurrentCarHandler
		// keeps its previous value.
		if(PreviewOverride < 0 && VehicleManager.Instance.CurrentVehicle < 0)
		{
			return;
		}
		
		// An out-of-range index resets the saved vehicle to 0 and forces preview index 0; e.g.
		// with 3 vehicles and CurrentVehicle 5, vehicle 0 is shown.
		if(VehicleManager.Instance.CurrentVehicle >= Vehicles.Count || PreviewOverride >= Vehicles.Count)
		{
			Debug.Log("The current active vehicle doesn't exist! Resetting current vehicle to default!!");
			VehicleManager.Instance.CurrentVehicle = 0;
			SaveHackCheck.Instance.SaveInt("CurrentVehicle", 0);
			PreviewOverride = 0;
		}
		
		if(PreviewOverride < 0)
		{
			// When SetActive is false the handler is still cached, though the object stays hidden.
			Vehicles[VehicleManager.Instance.CurrentVehicle].SetActive(SetActive);
			CurrentCarHandler = Vehicles[VehicleManager.Instance.CurrentVehicle].GetComponent<VehicleSetupHandler>();
		}
		else
		{
			Vehicles[PreviewOverride].SetActive(SetActive);
			CurrentCarHandler = Vehicles[PreviewOverride].GetComponent<VehicleSetupHandler>();
		}
				
		// Sirens and windows are refreshed on the newly cached handler.
		UpdateSirenID();
		UpdateWindowID();
	}
	
	public void SetMirrorQuality(int Level)
	{
		//Level 0 renders world only, close clip falloff
		//Level 1 renders world w/o close clip falloff
		//Level 2 renders world and player
		//Level 3 renders world, player, water and collectables
		int World = LayerMask.NameToLayer("World");
		int Player = LayerMask.NameToLayer("Player");
		int Default = LayerMask.NameToLayer("Default");
		int Water = LayerMask.NameToLayer("Water");
		int Collectables = LayerMask.NameToLayer("Collectables");
		
		// A level outside 0 to 3 leaves the mask and clip distance unchanged; level 0 differs from
		// 1 only in its shorter 100-unit far plane.
		switch(Level)
		{
			case 0:
			MirrorCamera.cullingMask = 1 << World;
			MirrorCamera.farClipPlane = 100f;
			break;
			
			case 1:
			MirrorCamera.cullingMask = 1 << World;
			MirrorCamera.farClipPlane = 500f;
			break;
			
			case 2:
			MirrorCamera.cullingMask = (1 << World) | (1 << Player) | (1 << Default);
			MirrorCamera.farClipPlane = 500f;
			break;
			
			case 3:
			MirrorCamera.cullingMask = (1 << World) | (1 << Player) | (1 << Default) | (1 << Water) | (1 << Collectables);
			MirrorCamera.farClipPlane = 500f;
			break;
		}
	}
	
	public void SetMirrorCamera(Transform Parent)
	{
		MirrorCamera.enabled = true;
		// Parenting to the vehicle anchor with a zero local offset makes the mirror follow the
		// car.
		MirrorCamera.transform.parent = Parent;
		MirrorCamera.transform.localPosition = Vector3.zero;
		MirrorCamera.transform.localRotation = Quaternion.Euler(Vector3.zero);
		MirrorCamera.transform.localScale = Vector3.zero;
	}
	
	public void SetMirrorCamera(bool ForceState)
	{
		MirrorCamera.enabled = ForceState;
	}
	
	public void UpdateWheelMaterial(int ForcePreview = -1)
	{
		if(ForcePreview < 0)
		{
			// The equipped wheel item index is used directly as the index into WheelTextures.
			WheelMaterial.mainTexture = WheelTextures[ItemManager.Instance.GetEquippedFromCat((int)ItemManager.Category.Wheels, VehicleManager.Instance.CurrentVehicle)];
		}
		else
		{
			WheelMaterial.mainTexture = WheelTextures[ForcePreview];
		}
	}
	
	public void StartDrivingVehicle()
	{
		// The interstitial is shown once, and only when one is ready; the flag is set only after
		// it has been shown.
		if(!PropertyManager.Instance.HasPoppedInitialInterstitial && AdMob_Manager.Instance.isInterstitialReady)
		{
			AdMob_Manager.Instance.showInterstitial();
			PropertyManager.Instance.HasPoppedInitialInterstitial = true;
		}
		
	    SkyboxMain.SetDriveCam();
		SkyboxMirror.SetDriveCam();
		
		CurrentCarHandler.SetPosition(DriveStartTransform.position, DriveStartTransform.rotation);
		SetCurrentVehicleActive(true);
		if(!CurrentCarHandler)
		{
			Debug.Log("Couldn't get current car handler in time!");
		}
		IsDrivingVehicle = true;
		CurrentCarHandler.StartDriving();
		// The mirror is parented to the car, which enables it, then switched off straight away;
		// the parenting stays in place.
		SetMirrorCamera(CurrentCarHandler.MirrorCamTransform.transform);
		SetMirrorCamera(false);
				
		OutsideMapHandler.Instance.Map.SetActive(true);
		GarageInside.SetActive(false);
		
		MissionManager.Instance.ShowMissionZones();
		TrafficManager.Instance.SpawnCollectables();
				
		PropertyManager.Instance.SaveStatData();
	}
	
	public void StopDrivingVehicle()
	{
		StuntManager.Instance.CancelActiveStunts();
		
		// Forced disables switch the sirens off without the no-siren message.
		CurrentCarHandler.ToggleSirenLights(true);
		CurrentCarHandler.ToggleSirenAudio(true);
		
		SetMirrorCamera(false);
		
		GarageInside.SetActive(true);
		OutsideMapHandler.Instance.Map.SetActive(false);
		// The rigidbody is made kinematic and frozen again before the car returns to its parked
		// pose from Awake.
		CurrentCarHandler.StopDriving();
		IsDrivingVehicle = false;
		CurrentCarHandler.ResetPosition();
		CurrentCarHandler.CarDamageScript.DoRepair();
		
		PropertyManager.Instance.SaveStatData();
	}
	
	/// <summary>
	/// A negative value applies the equipped item for the current vehicle; a non-negative value
	/// shows that index instead.
	/// </summary>
	public void UpdateSirenID(int ForcePreview = -1)
	{
		if(ForcePreview < 0)
		{
			CurrentCarHandler.UpdateSelectedSiren(ItemManager.Instance.GetEquippedFromCat((int)ItemManager.Category.Sirens, VehicleManager.Instance.CurrentVehicle));
		}
		else
		{
			CurrentCarHandler.UpdateSelectedSiren(ForcePreview);
		}
	}
	
	public void UpdateWindowID(int ForcePreview = -1)
	{
		if(ForcePreview < 0)
		{
			CurrentCarHandler.UpdateSelectedWindows(ItemManager.Instance.GetEquippedFromCat((int)ItemManager.Category.Windows, VehicleManager.Instance.CurrentVehicle));
		}
		else
		{
			CurrentCarHandler.UpdateSelectedWindows(ForcePreview);
		}
	}
	
	//Damage
	public void OnDamageTaken()
	{
		DamageBar.UpdateValues(GetDamagePercentage());	
	}
	
	public float GetDamagePercentage()
	{
		// Returns current health as a fraction of maximum health, so 1 means full health.
		return CurrentCarHandler.CarDamageScript.GetCurHealth() / CurrentCarHandler.CarDamageScript.GetMaxHealth();
	}
	
	//Bindings
	public void SetCarGear(int InputVal)
	{
		CurrentCarHandler.SetGear(InputVal);
	}
	
	public int GetCurrentGear()
	{
		return CurrentCarHandler.GetGear();
	}
	
	public void SetCarAcceleration(float InputVal)
	{
		CurrentCarHandler.SetCarAcceleration(InputVal);
	}
	
	/// <summary>
	/// The bool overloads only act on release: false zeroes the input and true does nothing, so the
	/// actual value has to come through the float overload.
	/// </summary>
	public void SetCarAcceleration(bool IsActive)
	{
		if(!IsActive)
		{
			CurrentCarHandler.SetCarAcceleration(0f);
		}
	}
	
	public void SetCarHandbrake(float InputVal)
	{
		CurrentCarHandler.SetCarHandbrake(InputVal);
	}
	
	public void SetCarHandbrake(bool IsActive)
	{
		if(!IsActive)
		{
			CurrentCarHandler.SetCarHandbrake(0f);
		}
	}
		
	public void SetCarSteering(float InputVal)
	{
		CurrentCarHandler.SetCarSteering(InputVal);
	}
	
	public void SetCarSteering(bool IsActive)
	{
		if(!IsActive)
		{
			CurrentCarHandler.SetCarSteering(0f);
		}
	}
		
	/// <summary>
	/// Outside a mission the multiplier is 0.4; star requirements 1 to 5 map to 0.4, 0.8, 1.5, 1.75
	/// and 2, and any other value falls back to 0.4.
	/// </summary>
	public float GetAIMaxSpeedMultiplier()
	{
		if(!MissionManager.Instance.PlayerInMission)
		{
			return 0.4f;
		}
		
		switch(MissionManager.Instance.CM_CurMissionStarReq)
		{
			case 1:
			return 0.4f;
			
			case 2:
			return 0.8f;
			
			case 3:
			return 1.5f;
			
			case 4:
			return 1.75f;
			
			case 5:
			return 2f;
		}
		
		return 0.4f;
	}
	
	public float GetMaxSpeedMultiplier()
	{
		int CurVehID = VehicleManager.Instance.CurrentVehicle;
		// The base stat plus the equipped bonus is clamped to 0 to 100, then mapped to 1 to 2;
		// e.g. 60 + 25 = 85 gives 1.85, and 130 is capped at 2.
		float Val = Mathf.Clamp(VehicleTableManager.Instance.GetVehicleMaxSpeed(CurVehID) + ItemManager.Instance.GetEquipedMaxSpeed(CurVehID), 0f, 100f);
		return (Val / 100f) + 1f;
	}
	
	public float GetStrengthMultiplier()
	{
		int CurVehID = VehicleManager.Instance.CurrentVehicle;
		// Strength uses the same 1 to 2 scale as max speed.
		float Val = Mathf.Clamp(VehicleTableManager.Instance.GetVehicleStrength(CurVehID) + ItemManager.Instance.GetEquipedStrength(CurVehID), 0f, 100f);
		return (Val / 100f) + 1f;
	}
}
