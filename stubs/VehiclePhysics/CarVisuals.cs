// Stand-in for the vehicle-physics asset's CarVisuals: the flipped notice, skid marks from wheel slip, and the stunts read from wheel contact.
using UnityEngine;

public class CarVisuals : MonoBehaviour
{
	public bool HasShownFlippedScreen = false;
	/// <summary>Seconds upside down before the flipped notice shows.</summary>
	public float FlippedDelay = 1f;
	/// <summary>A CarWheel slip ratio past this (1 = the friction peak) leaves a skid mark.</summary>
	public float SkidSlipRatio = 1f;
	public float SkidWidth = 0.3f;
	/// <summary>Degrees turned in the air about the car's forward axis (roll) or side axis (flip) that count.</summary>
	public float TurnForStunt = 300f;

	CarWheel[] Wheels = new CarWheel[0];
	WheelCollider[] Colliders = new WheelCollider[0];
	int[] LastSkid = new int[0];
	float FlippedTime;
	bool InJump, OnTwoWheels;
	float RollTurn, FlipTurn;
	Vector3 LastUp = Vector3.up;

	void Start()
	{
		Wheels = GetComponentsInChildren<CarWheel>(true);
		Colliders = new WheelCollider[Wheels.Length];
		LastSkid = new int[Wheels.Length];
		for(int i = 0; i < Wheels.Length; i++)
		{
			Colliders[i] = Wheels[i].GetComponent<WheelCollider>();
			LastSkid[i] = -1;
		}
	}

	void Update()
	{
		VehicleSetupManager VSM = VehicleSetupManager.Instance;
		if(VSM == null || !VSM.IsDrivingVehicle || VSM.CurrentCarHandler == null || VSM.CurrentCarHandler.gameObject != gameObject)
		{
			InJump = OnTwoWheels = false;
			FlippedTime = RollTurn = FlipTurn = 0f;
			LastUp = transform.up;
			return;
		}

		// Flipped notice, once until HelpScreenManager.SetVehicleFlipped resets the flag.
		FlippedTime = (transform.up.y < 0f) ? FlippedTime + Time.deltaTime : 0f;
		if(FlippedTime >= FlippedDelay && !HasShownFlippedScreen)
		{
			HelpScreenManager.Instance.SetVehicleFlipped(true);
			HasShownFlippedScreen = true;
		}

		// Wheel contact per side, and skid marks.
		int left = 0, right = 0;
		bool skidsOn = Skidmarks.Instance != null && Skidmarks.Instance.gameObject.activeInHierarchy;
		for(int i = 0; i < Wheels.Length; i++)
		{
			WheelCollider C = Colliders[i];
			if(C == null || !C.isGrounded)
			{
				LastSkid[i] = -1;
				continue;
			}
			if(Vector3.Dot(C.transform.position - transform.position, transform.right) < 0f) left++; else right++;

			float slip = Mathf.Max(Mathf.Abs(Wheels[i].getSidewaysSlipRatio()), Mathf.Abs(Wheels[i].getForwardSlipRatio()));
			if(skidsOn && slip > SkidSlipRatio)
				LastSkid[i] = Skidmarks.Instance.AddSkidMark(C.transform.position - transform.up * C.radius, transform.up, Mathf.Clamp01(slip * 0.5f), SkidWidth, LastSkid[i]);
			else
				LastSkid[i] = -1;
		}

		bool upright = transform.up.y > 0f;
		SetStunt("Jump", ref InJump, Wheels.Length > 0 && left + right == 0 && upright);
		SetStunt("2 Wheeler", ref OnTwoWheels, (left == 0) != (right == 0) && upright);

		// Turning in the air: roll-over about the forward axis, flip about the side axis.
		Vector3 up = transform.up;
		Vector3 axis = Vector3.Cross(LastUp, up);
		if(left + right < Wheels.Length && axis.magnitude > 0.00001f)
		{
			float angle = Mathf.Atan2(axis.magnitude, Vector3.Dot(LastUp, up)) * Mathf.Rad2Deg;
			axis = axis.normalized;
			RollTurn += angle * Vector3.Dot(axis, transform.forward);
			FlipTurn += angle * Vector3.Dot(axis, transform.right);
		}
		else if(left + right == Wheels.Length)
			RollTurn = FlipTurn = 0f;
		LastUp = up;

		if(Mathf.Abs(RollTurn) >= TurnForStunt)
		{
			StuntManager.Instance.InstantStunt("Roll");
			RollTurn = 0f;
		}
		if(Mathf.Abs(FlipTurn) >= TurnForStunt)
		{
			StuntManager.Instance.InstantStunt("Jump");
			FlipTurn = 0f;
		}
	}

	/// <summary>Keeps a timed stunt asked for while its state holds (StuntManager may refuse it during its cooldown) and ends it after.</summary>
	void SetStunt(string Name, ref bool Active, bool Now)
	{
		if(Now)
			StuntManager.Instance.ActiveStunt(Name);
		else if(Active)
			StuntManager.Instance.EndStunt(Name);
		Active = Now;
	}
}
