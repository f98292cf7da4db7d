/*
 * Per-vehicle component that holds one vehicle's wheels, siren objects, brake-light flares and
 * driving scripts, and turns stored input values into CarControl inputs. Awake records the parked
 * pose, applies the shared wheel texture and freezes the rigidbody. StartDriving and StopDriving
 * switch between that frozen state and a physics-driven one. The input setters store clamped
 * values and adjust brake-light brightness, and UpdateCarController, called each frame by
 * VehicleSetupManager while driving, pushes them into CarControl with smoothed steering. The siren
 * toggles look up the equipped siren item for the current vehicle and show a help message when
 * there is none.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleSetupHandler : MonoBehaviour
{
	//Reference
	public List<GameObject> Wheels = new List<GameObject>();
	public List<GameObject> SirenLights = new List<GameObject>();
	public GameObject SelfVehicle;
	public Transform MirrorCamTransform;
	public GameObject DriveCamera;
	/// <summary>
	/// Read in Awake from the first child of DriveCamera; stays null when DriveCamera is
	/// unassigned.
	/// </summary>
	private VehCameraControl _CameraController;
	public CarControl CarControlScript;
	public CarDamage CarDamageScript;
	public CarVisuals CarVisualsScript;
	/// <summary>
	/// Captured once in Awake and restored by ResetPosition when leaving drive mode.
	/// </summary>
	private Vector3 _InitialPosition;
	private Quaternion _InitialRotation;
	
	//Sirens
	public AudioSource SirenAudio;
	public List<LensFlare> BrakelightLensFlares = new List<LensFlare>();
	public List<Siren_Handler> SirenHandlers = new List<Siren_Handler>();
	private bool _IsSirenLightsActive = false;
	private bool _IsSirenAudioActive = false;
	
	//Stuff
	public Material WindowMat;
		
	//Local
	private float AccelerationVal;
	private float HandbrakeVal;
	/// <summary>
	/// Starts at 1; SetGear keeps it in the range 0 to 5.
	/// </summary>
	private int GearVal = 1;
	/// <summary>
	/// Target steering value; UpdateCarController eases CarControl toward it rather than applying
	/// it directly.
	/// </summary>
	private float CurSteerVal;
	
	public VehCameraControl CameraController
	{
		get
		{
			return _CameraController;
		}
		set
		{
			_CameraController = value;
		}
	}
		
	public Vector3 InitialPosition
	{
		get
		{
			return _InitialPosition;
		}
		private set
		{
			_InitialPosition = value;
		}
	}
	
	public Quaternion InitialRotation
	{
		get
		{
			return _InitialRotation;
		}
		private set
		{
			_InitialRotation = value;
		}
	}
	
	void Awake()
	{
		if(DriveCamera != null)
		{
			// DriveCamera must have at least one child for this lookup.
			CameraController = DriveCamera.transform.GetChild(0).GetComponent<VehCameraControl>();
		}
		
		// Relies on VehicleSetupManager.Instance, which that manager assigns in its own Awake.
		UpdateWheelSkin();
		
		InitialPosition = transform.position;
		InitialRotation = transform.rotation;
		
		// Freezing all axes keeps the parked vehicle still until StartDriving releases the
		// constraints.
		if(rigidbody)
		{
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
	}
	
	public bool IsSirenLightsActive
	{
		get
		{
			return _IsSirenLightsActive;
		}
		private set
		{
			_IsSirenLightsActive = value;
		}
	}
	
	public bool IsSirenAudioActive
	{
		get
		{
			return _IsSirenAudioActive;
		}
		private set
		{
			_IsSirenAudioActive = value;
		}
	}
	
	public void ToggleSirenLights(bool ForceDisable = false)
	{
		// A negative result means no siren is equipped; otherwise the result is used as the index
		// into SirenHandlers.
		if(ItemManager.Instance.GetEquippedFromCat((int)ItemManager.Category.Sirens, VehicleManager.Instance.CurrentVehicle) >= 0)
		{
			// ForceDisable always turns the lights off; otherwise the state flips.
			IsSirenLightsActive = ForceDisable ? false : !IsSirenLightsActive;
			SirenHandlers[ItemManager.Instance.GetEquippedFromCat((int)ItemManager.Category.Sirens, VehicleManager.Instance.CurrentVehicle)].SetSirenState(IsSirenLightsActive);
		}
		else if(ForceDisable == false)
		{
			// Only a user toggle shows this message; a forced disable with no siren does nothing.
			HelpScreenManager.Instance.SetAfterAdvert(true, "No siren equipped!", "You need to equip a siren before you can turn them on!" +
			"\nYou can purchase and equip sirens from the garage!", true);
		}
	}
	
	public void ToggleSirenAudio(bool ForceDisable = false)
	{
		if(ItemManager.Instance.GetEquippedFromCat((int)ItemManager.Category.Sirens, VehicleManager.Instance.CurrentVehicle) >= 0)
		{
			// Same rule as the lights: forced calls switch off, normal calls flip, and the
			// AudioSource follows the new state.
			IsSirenAudioActive = ForceDisable ? false : !IsSirenAudioActive;
			
			if(IsSirenAudioActive)
			{
				SirenAudio.Play();
			}
			else
			{
				SirenAudio.Stop();
			}
		}
		else if(ForceDisable == false)
		{
			HelpScreenManager.Instance.SetAfterAdvert(true, "No siren equipped!", "You need to equip a siren before you can turn them on!" +
			"\nYou can purchase and equip sirens from the garage!", true);
		}
	}
	
	public void ResetPosition()
	{
		transform.position = InitialPosition;
		transform.rotation = InitialRotation;
	}
	
	public void SetPosition(Vector3 InPosition, Quaternion InRotation)
	{
		transform.position = InPosition;
		transform.rotation = InRotation;
		
		// Clearing velocity stops the car keeping its old motion after being teleported.
		if(!rigidbody.isKinematic)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
	}
	
	private void UpdateWheelSkin()
	{
		// The material is shared, so every wheel in the list gets the same texture.
		VehicleSetupManager.Instance.UpdateWheelMaterial();
		foreach(GameObject W in Wheels)
		{
			W.renderer.material = VehicleSetupManager.Instance.WheelMaterial;
		}
	}
	
	public void UpdateSelectedSiren(int SirenID = -1)
	{
		for(int i = 0; i < SirenLights.Count; i++)
		{
			// Only the object at SirenID is shown; the default -1 hides all of them.
			SirenLights[i].SetActive(i == SirenID ? true : false);
		}
	}
	
	public void UpdateSelectedWindows(int WindowID = -1)
	{
		// Dividing by count minus one spreads window IDs over alpha 0 to 1, e.g. 5 items gives
		// MaxWindows 4, so ID 2 sets 0.5; with one or no items the alpha is left unchanged.
		int MaxWindows = UpgradesTableManager.Instance.GetCategoryItemCount((int)ItemManager.Category.Windows) - 1;
		if(MaxWindows > 0)
		{
			WindowMat.SetFloat("_Alpha", (float)WindowID / (float)MaxWindows);
		}
	}
	
	public void StartDriving()
	{
		// Without a drive camera the rigidbody stays frozen and health is not initialised.
		if(DriveCamera == null)
		{
			Debug.Log("Sorry! That vehicle is not yet setup to be driven!");
			return;
		}
		DriveCamera.SetActive(true);
		
		if(rigidbody)
		{
			rigidbody.isKinematic = false;
			rigidbody.constraints = RigidbodyConstraints.None;
		}
		
		CarDamageScript.SetInitHealth();
	}
		
	public void StopDriving()
	{
		if(DriveCamera != null)
			DriveCamera.SetActive(false);
		if(rigidbody)
		{
			rigidbody.isKinematic = true;
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
	}
		
	public void UpdateCarController()
	{
		CarControlScript.GearInput = GearVal;
		CarControlScript.MotorInput = AccelerationVal;
		// The easing rate is 20 per second when steering is released and 1 per second while
		// steering; at 60 fps that closes about a third of the gap per frame versus about 1.7
		// percent.
		CarControlScript.SteerInput = Mathf.Lerp(CarControlScript.SteerInput, CurSteerVal, (CurSteerVal == 0 ? 20f : 1f) * Time.deltaTime);
				
		// Lerp only approaches zero, so values within plus or minus 0.01 are snapped to exactly
		// zero once the target is zero.
		if(CarControlScript.SteerInput <= 0.01f && CarControlScript.SteerInput >= -0.01f && CurSteerVal == 0)
		{
			CarControlScript.SteerInput = 0;
		}
		
		CarControlScript.HandbrakeInput = HandbrakeVal;
	}
	
	public float GetVehicleSpeed()
	{
		// Projects velocity onto the car's forward and right axes, so vertical motion is left out
		// of the speed.
		Vector2 CurLocalVelocity = new Vector2(Vector3.Dot(rigidbody.velocity, transform.forward), Vector3.Dot(rigidbody.velocity, transform.right));
		// 3.6 converts metres per second to km/h after scaling; e.g. 10 m/s with a multiplier of
		// 1.5 gives 10 * 1.5 * 1.2 * 3.6 = 64.8.
		return (CurLocalVelocity.magnitude * VehicleSetupManager.Instance.GetMaxSpeedMultiplier() * 1.2f) * 3.6f;
	}
	
	public int GetGear()
	{
		return GearVal;
	}
	
	public void SetGear(int InputVal)
	{
		// InputVal is a step added to the current gear, so +1 and -1 shift up and down, held
		// between 0 and 5.
		GearVal = Mathf.Clamp(GearVal + InputVal, 0, 5);
	}
	
	public void SetCarAcceleration(float InputVal)
	{
		// The brake-light test below uses the raw input, so only exactly -1 lights them, at
		// brightness 0.4; any other value turns them off.
		AccelerationVal = Mathf.Clamp(InputVal, -1f, 1f);
		
		//Update Brakelights
		if(BrakelightLensFlares.Count > 0)
		{
			for(int i = 0; i < BrakelightLensFlares.Count; i++)
			{
				// With four flares only indices 0 and 3 react to acceleration input; with any
				// other count every flare does.
				if(BrakelightLensFlares.Count == 4)
				{
					if(i == 0 || i == 3)
					{
						BrakelightLensFlares[i].brightness = (InputVal == -1f ? 1f : 0f) * 0.4f;
					}
				}
				else
				{
					BrakelightLensFlares[i].brightness = (InputVal == -1f ? 1f : 0f) * 0.4f;
				}
			}
		}
	}
	
	public void SetCarHandbrake(float InputVal)
	{
		HandbrakeVal = Mathf.Clamp(InputVal, 0f, 1f);
		
		//Update Brakelights
		if(BrakelightLensFlares.Count > 0)
		{
			for(int i = 0; i < BrakelightLensFlares.Count; i++)
			{
				if(BrakelightLensFlares.Count == 4)
				{
					// Brightness scales with handbrake input: 0.4 per unit with four flares, 0.5
					// otherwise, e.g. 1 gives 0.4 or 0.5. Acceleration and handbrake both write
					// these flares, so the last call wins.
					BrakelightLensFlares[i].brightness = InputVal * 0.4f;
				}
				else
				{
					BrakelightLensFlares[i].brightness = InputVal * 0.5f;
				}
			}
		}
	}
		
	public void SetCarSteering(float InputVal)
	{
		// Stored only; takes effect on the next UpdateCarController.
		CurSteerVal = Mathf.Clamp(InputVal, -1f, 1f);
	}
	
}
