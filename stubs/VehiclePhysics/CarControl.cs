// Stand-in for the vehicle-physics asset's CarControl: hands the driver's inputs to the CarWheel components and moves the rigidbody by a simple driving motion.
using UnityEngine;

public class CarControl : MonoBehaviour
{
	/// <summary>0 is neutral (the pedal only brakes), any other gear drives.</summary>
	public int GearInput = 1;
	/// <summary>-1..1: positive drives forward, negative brakes and then reverses.</summary>
	public float MotorInput = 0f;
	public float SteerInput = 0f;
	public float HandbrakeInput = 0f;

	public float TopSpeed = 30f;		// m/s
	public float ReverseSpeed = 8f;
	public float Acceleration = 6f;		// m/s per second
	public float BrakeDeceleration = 15f;
	public float HandbrakeDeceleration = 20f;
	public float CoastDeceleration = 1.5f;
	public float TurnPerMeter = 8f;		// degrees of heading per metre at full steering
	public float MaxTurnRate = 90f;		// degrees per second

	CarWheel[] Wheels = new CarWheel[0];
	WheelCollider[] Colliders = new WheelCollider[0];

	void Start()
	{
		Wheels = GetComponentsInChildren<CarWheel>(true);
		Colliders = new WheelCollider[Wheels.Length];
		for(int i = 0; i < Wheels.Length; i++)
			Colliders[i] = Wheels[i].GetComponent<WheelCollider>();
	}

	static float Toward(float Cur, float Target, float MaxDelta)
	{
		return (Mathf.Abs(Target - Cur) <= MaxDelta) ? Target : Cur + ((Target > Cur) ? MaxDelta : -MaxDelta);
	}

	void FixedUpdate()
	{
		Rigidbody rb = rigidbody;
		float dt = Time.deltaTime;
		if(rb == null || rb.isKinematic || dt <= 0f)
			return;

		Vector3 v = rb.velocity;
		float speed = Vector3.Dot(v, transform.forward);
		bool braking = (MotorInput > 0f && speed < -0.5f) || (MotorInput < 0f && speed > 0.5f);

		// The game's own friction code (CarWheel) runs on these in its FixedUpdate.
		foreach(CarWheel W in Wheels)
		{
			W.motorInput = (braking || GearInput == 0) ? 0f : MotorInput;
			W.brakeInput = Mathf.Max(braking ? Mathf.Abs(MotorInput) : 0f, HandbrakeInput);
		}

		int grounded = 0;
		foreach(WheelCollider C in Colliders)
			if(C != null && C.isGrounded)
				grounded++;
		// Off the ground the car keeps the motion it has; on its roof it scrapes to a halt.
		if(Colliders.Length > 0 && grounded == 0)
			return;
		if(transform.up.y <= 0f)
		{
			float s = v.magnitude;
			if(s > 0f)
				rb.velocity = v * (Toward(s, 0f, BrakeDeceleration * dt) / s);
			return;
		}

		if(braking)
			speed = Toward(speed, 0f, BrakeDeceleration * Mathf.Abs(MotorInput) * dt);
		else if(GearInput != 0 && MotorInput != 0f)
			speed = Toward(speed, MotorInput * (MotorInput > 0f ? TopSpeed : ReverseSpeed), Acceleration * Mathf.Abs(MotorInput) * dt);
		else
			speed = Toward(speed, 0f, CoastDeceleration * dt);
		speed = Toward(speed, 0f, HandbrakeDeceleration * HandbrakeInput * dt);

		Vector3 euler = transform.eulerAngles;
		euler.y += SteerInput * Mathf.Clamp(speed * TurnPerMeter, -MaxTurnRate, MaxTurnRate) * dt;
		// With every wheel down the car is held level on the ground; on one side it keeps its tilt.
		bool allDown = grounded == Colliders.Length;
		transform.rotation = allDown ? Quaternion.Euler(0f, euler.y, 0f) : Quaternion.Euler(euler);

		Vector3 forward = Quaternion.Euler(0f, euler.y, 0f) * Vector3.forward;
		rb.velocity = forward * speed + Vector3.up * (allDown ? 0f : v.y);
	}
}
