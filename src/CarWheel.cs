/*
 * Each physics step, rebuilds the WheelCollider's forward and sideways friction curves from the
 * tuning curves and input, turns motor and brake input into torque, and weakens sideways grip as
 * forward slip passes its peak. It then reshapes the curves from the current ground contact.
 * Player wheels scale grip and add drag from the surface's physics material or World layer, while
 * computer wheels use a fixed terrain friction. GetSlope and GetValue convert between slopes and
 * force values through the coefficient lists cached in Awake. The accessors expose the slip ratios
 * and drift factor that each step leaves behind.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarWheel : MonoBehaviour 
{
	#region Variables

	public float motorInput = 0.0f;
	public float brakeInput = 0.0f;

	public CarFrictionCurve ForwardWheelFriction;
	public CarFrictionCurve SidewaysWheelFriction;
	/// <summary>
	/// When true, the friction peaks are computed once in Start; when false, the player path
	/// recomputes them every step. The computer path never does, so it keeps the default peaks of
	/// one.
	/// </summary>
	public bool optimized = false;
	public bool IsAIVehicle = false;

	public float motorForceFactor = 1.0f;
	public float brakeForceFactor = 1.0f;
	public float sidewaysForceFactor = 1.0f;
	public float sidewaysDriftFriction = 0.35f;
	/// <summary>
	/// Both forward slip points are multiplied by performancePeak divided by the forward peak's y.
	/// </summary>
	public float performancePeak = 2.8f;
	public float staticFrictionMax = 1500f;
	/// <summary>
	/// Friction for World-layer ground without a physics material, and the only terrain friction
	/// computer wheels use.
	/// </summary>
	private float globalTerrainFriction = 0.4f;

	private WheelCollider m_Wheel;
	private Rigidbody m_Rigidbody;

	/// <summary>
	/// Filled by RecalculateStuff: x scales the extremum slip in the accessors and slip ratios, and
	/// y divides performancePeak.
	/// </summary>
	private Vector2 m_forwardFrictionPeak = Vector2.one;
	private Vector2 m_sidewaysFrictionPeak = Vector2.one;

	private float m_forwardSlipRatio = 0f;
	private float m_sidewaysSlipRatio = 0f;

	private float m_driftFactor = 1.0f;

	private bool m_grounded = false;
	private WheelHit m_WheelHit = new WheelHit();

	/// <summary>
	/// Scales curve values by the square of the fixed step: at 0.02 s it is 0.02*0.02*2500 = 1.
	/// </summary>
	private float m_DeltaTimeFactor = 0f;

	private float CachedWheelLossyScaleY;
	private float CachedWheelMass;
	private float CachedWheelRadius;

	private int CurScriptFrameDelay = 3;

	/// <summary>
	/// GetSlope's binary search needs these in ascending order; entry i stands for the value
	/// (i+1)*50.
	/// </summary>
	private List<float> CachedMCSideways = new List<float>();
	private List<float> CachedMCForward = new List<float>();

	#endregion Variables

	#region Accessors

	public float getForwardPeakSlip()
	{
		return (m_Wheel.forwardFriction.extremumSlip * m_forwardFrictionPeak.x);
	}

	public float getForwardMaxSlip()
	{
		return (m_Wheel.forwardFriction.asymptoteSlip);
	}

	public float getSidewaysPeakSlip()
	{
		return (m_Wheel.sidewaysFriction.extremumSlip * m_sidewaysFrictionPeak.x);
	}

	public float getSidewaysMaxSlip()
	{
		return (m_Wheel.sidewaysFriction.asymptoteSlip);
	}

	public Vector2 getSidewaysPeak()
	{
		return m_sidewaysFrictionPeak;
	}

	public Vector2 getSidewaysMax()
	{
		return new Vector2(m_Wheel.sidewaysFriction.asymptoteSlip, CarWheelFriction.Instance.GetValue(CachedMCSideways, m_Wheel.sidewaysFriction.asymptoteValue, m_Wheel.sidewaysFriction.asymptoteSlip));
	}

	public float getForwardSlipRatio()
	{
		return (m_forwardSlipRatio);
	}

	public float getSidewaysSlipRatio()
	{
		return (m_sidewaysSlipRatio);
	}

	public float getDriftFactor()
	{
		return m_driftFactor;
	}

	public WheelCollider getWheelCollider()
	{
		return (m_Wheel);
	}

	#endregion Accessors

	#region MonoCallbacks

	void Awake()
	{
		// Dereferences the friction singleton, so CarWheelFriction.Instance must exist before this
		// Awake runs.
		CachedMCSideways = CarWheelFriction.Instance.MCSideways;
		CachedMCForward = CarWheelFriction.Instance.MCForward;
	}

	// Use this for initialization
	void Start() 
	{
		m_Wheel = this.GetComponent<WheelCollider>();
		m_Rigidbody = m_Wheel.attachedRigidbody;

		if(optimized)
			RecalculateStuff();

		m_DeltaTimeFactor = Time.fixedDeltaTime*Time.fixedDeltaTime*2500;

		CachedWheelLossyScaleY = m_Wheel.transform.lossyScale.y;

		CachedWheelMass = m_Wheel.mass;
		CachedWheelRadius = m_Wheel.radius;
	}

	public void RecalculateStuff()
	{
		this.m_forwardFrictionPeak = CarWheelFriction.Instance.GetPeakValue(CachedMCForward, ForwardWheelFriction.grip, ForwardWheelFriction.gripRange, ForwardWheelFriction.drift);
		this.m_sidewaysFrictionPeak = CarWheelFriction.Instance.GetPeakValue(CachedMCSideways, SidewaysWheelFriction.grip, SidewaysWheelFriction.gripRange, SidewaysWheelFriction.drift);
	}

	void FixedUpdate() 
	{
		// While no vehicle is being driven, the collider keeps its last curves and torques.
		if(!VehicleSetupManager.Instance.IsDrivingVehicle)
			return;

		if(!IsAIVehicle)
			WheelCalculationsPlayer();
		else
			WheelCalculationsAI();
	}

	void WheelCalculationsAI()
	{
		// When throttle outweighs brake this is non-negative, which selects motorForceFactor as
		// the forward stiffness; it also stands in for slip when the wheel is airborne.
		float currentInput = Mathf.Abs(motorInput) - brakeInput;
		
		float slipFactor = performancePeak/m_forwardFrictionPeak.y; //Just for moar speed!
		float slipFactorTorq = (currentInput >= 0f)? motorForceFactor: brakeForceFactor;

		//Grounded
		this.m_grounded = m_Wheel.GetGroundHit(out m_WheelHit);

		//Forward Friction Curve Settings
		m_Wheel.forwardFriction = GetWheelFrictionCurve(ForwardWheelFriction, slipFactorTorq, slipFactor);

		//Engine Torque Simulation
		m_Wheel.motorTorque = SlipToTorque(motorInput);
		m_Wheel.brakeTorque = SlipToTorque(brakeInput);
		
		//Drifting Factor
		m_driftFactor = Mathf.Lerp(1.0f, sidewaysDriftFriction, Mathf.InverseLerp(m_Wheel.forwardFriction.extremumSlip*m_forwardFrictionPeak.x, m_Wheel.forwardFriction.asymptoteSlip, Mathf.Abs((m_grounded)? m_WheelHit.forwardSlip : currentInput)));

		//Sideways Friction Curve Settings
		slipFactorTorq = m_driftFactor * sidewaysForceFactor;
		// Sideways stiffness follows the drift factor just set, which blends from 1 to
		// sidewaysDriftFriction as forward slip moves from peak slip to asymptote slip. With peak
		// 1, asymptote 2, slip 1.5 and 0.35, the factor is 0.675, so wheelspin loosens lateral
		// grip.
		m_Wheel.sidewaysFriction = GetWheelFrictionCurve(SidewaysWheelFriction, slipFactorTorq, 1f);

		//Grounding Things
		if(m_grounded)
		{
			//Slip Ratio Assignments
			m_forwardSlipRatio = GetWheelSlipRatio(m_WheelHit.forwardSlip, m_Wheel.forwardFriction.extremumSlip*m_forwardFrictionPeak.x, m_Wheel.forwardFriction.asymptoteSlip);
			m_sidewaysSlipRatio = GetWheelSlipRatio(m_WheelHit.sidewaysSlip, m_Wheel.sidewaysFriction.extremumSlip*m_sidewaysFrictionPeak.x, m_Wheel.sidewaysFriction.asymptoteSlip);

			//Local Wheel Frictions
			WheelFrictionCurve SidewaysLocal = m_Wheel.sidewaysFriction;
			// WheelFrictionCurve is a struct, so these are copies that take effect only when
			// assigned back at the end of the block.
			WheelFrictionCurve ForwardLocal = m_Wheel.forwardFriction;
			
			//Fixing the long drift tail
			currentInput = Mathf.Abs(m_WheelHit.sidewaysSlip);
			// Below the extremum slip, the peak value is rebuilt from the actual sideways slip
			// with a flat slope, but only while it is under staticFrictionMax, and the result is
			// capped there.
			if (staticFrictionMax > SidewaysLocal.extremumValue && currentInput < SidewaysLocal.extremumSlip)
			{
				SidewaysLocal.extremumValue = GetFixedSlope(CachedMCSideways, currentInput, SidewaysLocal.extremumSlip, SidewaysLocal.extremumValue, 0.0f);
				if (SidewaysLocal.extremumValue > staticFrictionMax)
					SidewaysLocal.extremumValue = staticFrictionMax;
			}
			// Past the asymptote slip, the tail value grows by driftSlope per unit of extra slip.
			if (currentInput > SidewaysLocal.asymptoteSlip)
			{
				SidewaysLocal.asymptoteValue = GetFixedSlope(CachedMCSideways, currentInput, SidewaysLocal.asymptoteSlip, SidewaysLocal.asymptoteValue, this.SidewaysWheelFriction.driftSlope);
			}
			currentInput = Mathf.Abs(m_WheelHit.forwardSlip);
			if (currentInput > ForwardLocal.asymptoteSlip)
			{
				ForwardLocal.asymptoteValue = GetFixedSlope(CachedMCForward, currentInput, ForwardLocal.asymptoteSlip, ForwardLocal.asymptoteValue, this.ForwardWheelFriction.driftSlope);
			}
			ForwardLocal.stiffness *= (globalTerrainFriction+1f)*0.5f;
			SidewaysLocal.stiffness *= (globalTerrainFriction+1f)*0.5f;

			//Additional Terrain Friction
			Vector3 velocity = m_Rigidbody.GetPointVelocity(m_WheelHit.point);
			// Drag against the contact point's velocity that grows with its square and with wheel
			// load; the default terrain friction 0.4 also sets the stiffness multiplier above to
			// 0.7.
			m_Rigidbody.AddForceAtPosition((velocity*(velocity.magnitude/VehicleSetupManager.Instance.GetAIMaxSpeedMultiplier()))*-m_WheelHit.force*globalTerrainFriction*0.001f, m_WheelHit.point);

			m_Wheel.sidewaysFriction = SidewaysLocal;
			m_Wheel.forwardFriction = ForwardLocal;
		}
		else
		{
			m_forwardSlipRatio = 0f;
			m_sidewaysSlipRatio = 0f;
		}
	}

	void WheelCalculationsPlayer()
	{
		this.m_grounded = m_Wheel.GetGroundHit(out m_WheelHit);

		if(!optimized)
			RecalculateStuff();

		float currentInput = Mathf.Abs(motorInput) - brakeInput;
		
		float slipFactor = performancePeak/m_forwardFrictionPeak.y; //Just for moar speed!
		float slipFactorTorq = (currentInput >= 0f)? motorForceFactor: brakeForceFactor;
		
		//Forward Friction Curve Settings
		m_Wheel.forwardFriction = GetWheelFrictionCurve(ForwardWheelFriction, slipFactorTorq, slipFactor);
		
		//Engine Torque Simulation
		m_Wheel.motorTorque = SlipToTorque(motorInput);
		m_Wheel.brakeTorque = SlipToTorque(brakeInput);
		
		//Drifting Factor
		m_driftFactor = Mathf.Lerp(1.0f, sidewaysDriftFriction, Mathf.InverseLerp(m_Wheel.forwardFriction.extremumSlip*m_forwardFrictionPeak.x, m_Wheel.forwardFriction.asymptoteSlip, Mathf.Abs((m_grounded)? m_WheelHit.forwardSlip : currentInput)));
		
		//Sideways Friction Curve Settings
		slipFactorTorq = m_driftFactor * sidewaysForceFactor;
		m_Wheel.sidewaysFriction = GetWheelFrictionCurve(SidewaysWheelFriction, slipFactorTorq, 1f);
		
		//Grounding Things
		if(m_grounded)
		{
			//Slip Ratio Assignments
			m_forwardSlipRatio = GetWheelSlipRatio(m_WheelHit.forwardSlip, m_Wheel.forwardFriction.extremumSlip*m_forwardFrictionPeak.x, m_Wheel.forwardFriction.asymptoteSlip);
			m_sidewaysSlipRatio = GetWheelSlipRatio(m_WheelHit.sidewaysSlip, m_Wheel.sidewaysFriction.extremumSlip*m_sidewaysFrictionPeak.x, m_Wheel.sidewaysFriction.asymptoteSlip);
			
			//Local Wheel Frictions
			WheelFrictionCurve SidewaysLocal = m_Wheel.sidewaysFriction;
			WheelFrictionCurve ForwardLocal = m_Wheel.forwardFriction;
			
			//Fixing the long drift tail
			currentInput = Mathf.Abs(m_WheelHit.sidewaysSlip);
			if (staticFrictionMax > SidewaysLocal.extremumValue && currentInput < SidewaysLocal.extremumSlip)
			{
				SidewaysLocal.extremumValue = GetFixedSlope(CachedMCSideways, currentInput, SidewaysLocal.extremumSlip, SidewaysLocal.extremumValue, 0.0f);
				if (SidewaysLocal.extremumValue > staticFrictionMax)
					SidewaysLocal.extremumValue = staticFrictionMax;
			}
			if (currentInput > SidewaysLocal.asymptoteSlip)
			{
				SidewaysLocal.asymptoteValue = GetFixedSlope(CachedMCSideways, currentInput, SidewaysLocal.asymptoteSlip, SidewaysLocal.asymptoteValue, this.SidewaysWheelFriction.driftSlope);
			}

			currentInput = Mathf.Abs(m_WheelHit.forwardSlip);
			if (currentInput > ForwardLocal.asymptoteSlip)
			{
				ForwardLocal.asymptoteValue = GetFixedSlope(CachedMCForward, currentInput, ForwardLocal.asymptoteSlip, ForwardLocal.asymptoteValue, this.ForwardWheelFriction.driftSlope);
			}	

			// Additional Terrain Samples
			Collider thisCollider = m_WheelHit.collider;
			bool thisIsTerrain = thisCollider.gameObject.layer == LayerMask.NameToLayer("World");
			// Surface grip and drag apply only on a collider with a physics material or on the
			// World layer.
			if(thisCollider.sharedMaterial || thisIsTerrain)
			{
				// dynamicFriction wins over the global value; 0.6 gives a stiffness multiplier of
				// (0.6+1)*0.5 = 0.8.
				float localGlobalTerrainFriction = thisCollider.sharedMaterial? thisCollider.sharedMaterial.dynamicFriction: globalTerrainFriction;
				ForwardLocal.stiffness *= (localGlobalTerrainFriction+1f)*0.5f;
				SidewaysLocal.stiffness *= (localGlobalTerrainFriction+1f)*0.5f;

				//Additional Terrain Friction
				Vector3 velocity = m_Rigidbody.GetPointVelocity(m_WheelHit.point);
				m_Rigidbody.AddForceAtPosition((velocity*(velocity.magnitude/VehicleSetupManager.Instance.GetMaxSpeedMultiplier()))*-m_WheelHit.force*localGlobalTerrainFriction*0.001f, m_WheelHit.point);
			}

			//Apply Frictions
			m_Wheel.sidewaysFriction = SidewaysLocal;
			m_Wheel.forwardFriction = ForwardLocal;
		}
		else
		{
			m_forwardSlipRatio = 0f;
			m_sidewaysSlipRatio = 0f;
		}
	}

	#endregion MonoCallbacks

	#region MyFunctions

	/// <summary>
	/// Slip points are SlipFactor and (1+gripRange)*SlipFactor, so SlipFactor 2 with gripRange 0.5
	/// gives 2 and 3. Values are grip and drift times m_DeltaTimeFactor.
	/// </summary>
	WheelFrictionCurve GetWheelFrictionCurve(CarFrictionCurve Friction, float Stiffness, float SlipFactor)
	{
		return new WheelFrictionCurve
		{
			extremumSlip = 1f*SlipFactor,
			extremumValue = Friction.grip * m_DeltaTimeFactor,
			asymptoteSlip = (1f + Friction.gripRange)*SlipFactor,
			asymptoteValue = Friction.drift * m_DeltaTimeFactor,
			stiffness = Stiffness,
		};
	}

	/// <summary>
	/// Inside FixedUpdate, deltaTime is the fixed step: input 1, mass 20, radius 0.5, scale 1 and
	/// step 0.02 give 1*20/(0.5*1*0.02) = 2000.
	/// </summary>
	float SlipToTorque(float Slip)
	{
		return (Slip * CachedWheelMass) / (CachedWheelRadius * CachedWheelLossyScaleY * Time.deltaTime);
	}

	/// <summary>
	/// Signed piecewise ratio: 0..1 below the peak, 1..2 up to the maximum, then 2 plus the excess.
	/// With peak 0.5 and max 2, slip 0.25 gives 0.5, -1.25 gives -1.5, and 2.5 gives 2.5.
	/// </summary>
	float GetWheelSlipRatio(float Slip, float PeakSlip, float MaxSlip)
	{
		float absSlip = (Slip >= 0f)? Slip : -Slip;
		float slipRatio;

		if(absSlip < PeakSlip)
			slipRatio = absSlip/PeakSlip;
		else if(absSlip < MaxSlip)
			slipRatio = 1f + Mathf.InverseLerp(PeakSlip, MaxSlip, absSlip);
		else
			slipRatio = 2f + (absSlip-MaxSlip);

		return (Slip >= 0f)? slipRatio : -slipRatio;
	}

	/// <summary>
	/// Moves the curve value into coefficient space and reads the force at the slip point. It adds
	/// valueFactor per unit of slip beyond that point, then converts the force at the actual slip
	/// back into a curve value.
	/// </summary>
	float GetFixedSlope(List<float> Coefs, float absSlip, float asymSlip, float asymValue, float valueFactor)
	{
		float tempAsymValue = GetValue(Coefs, asymValue/m_DeltaTimeFactor, asymSlip);
		return GetSlope(Coefs, absSlip, tempAsymValue + (absSlip - asymSlip)*valueFactor) * m_DeltaTimeFactor;
	}

	/// <summary>
	/// Entry i sits at (i+1)*50 on the scale. Below the first entry the result scales from 0 to 50,
	/// and at or above the last it is Count*50. In between, a binary search brackets the slope and
	/// interpolates: coefficients 1, 2, 4 with Value 3 at Slip 1 give 125.
	/// </summary>
	public float GetSlope(List<float> Coefs, float Slip, float Value)
	{
		// Variables:
		int max = Coefs.Count;
		float slope = Value/Slip;

		// In case of Slope is or is higher than
		if(slope <= Coefs[0])
			return Mathf.InverseLerp(0f, Coefs[0], slope)*50f;
		if(slope >= Coefs[max-1])
			return max*50f;

		// Variables:
		int min = -1;
		int mid;

		// Finding the spot:
		while(max-min > 1)
		{
			mid = (min+max)>>1;
			if(Coefs[mid] < slope) min = mid; else max = mid;
		}

		// Variables:
		float slopeMin = Coefs[min];
		float slopeMax = Coefs[max];
		float valueMin = (min+1)*50f;
		float valueMax = (max+1)*50f;

		//Interpolate:
		float value = (valueMin + (valueMax-valueMin) / (slopeMax-slopeMin) * (slope-slopeMin));

		return value;
	}

	/// <summary>
	/// Inverse of GetSlope, multiplied by Slip. With coefficients 1, 2, 4, Slope 110 lies in step 2
	/// and gives 2 + 2/50*10 = 2.4 per unit of slip.
	/// </summary>
	public float GetValue(List<float> Coefs, float Slope, float Slip)
	{
		// Variables:
		float MinSlope, MaxSlope, slopeMin, slopeMax;
		int step;
		int max = Coefs.Count;
		
		// In case of Slope is or is lower than
		if(Slope <= 50f)
		{
			MinSlope = (Coefs[0]*Slope)/50f;
			return (MinSlope*Slip);
		}
		
		// In case of Slope is or is higher than
		if(Slope >= (max*50f))
		{
			MaxSlope = Coefs[max-1];
			return (MaxSlope*Slip);
		}
		
		// Interpolate
		step = Mathf.FloorToInt(Slope/50f);
		float valueMin = step*50;
		float valueMax = (step+1)*50;
		slopeMin = Coefs[step-1];
		slopeMax = Coefs[step];
		
		float value = slopeMin + (slopeMax - slopeMin) / (valueMax-valueMin) * (Slope-valueMin);

		return (value*Slip);
	}

	#endregion MyFunctions

}
