// Stand-in for the vehicle-physics asset's CarWheelFriction and CarFrictionCurve: the coefficient lists and curve maths CarWheel uses.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tuning of one friction direction: grip is the curve value up to slip 1, drift the value past
/// slip 1+gripRange, driftSlope how fast the drift value grows with further slip.
/// </summary>
[System.Serializable]
public class CarFrictionCurve
{
	public float grip = 400f;
	public float gripRange = 1f;
	public float drift = 300f;
	public float driftSlope = 0f;
}

/// <summary>
/// Entry i of each list is the force per unit of slip for the curve value (i+1)*50; the lists
/// ascend, as CarWheel.GetSlope's binary search needs.
/// </summary>
public class CarWheelFriction
{
	public static readonly CarWheelFriction Instance = new CarWheelFriction();

	public List<float> MCForward = new List<float>();
	public List<float> MCSideways = new List<float>();

	CarWheelFriction()
	{
		for(int i = 0; i < 20; i++)
		{
			MCForward.Add(0.5f * Mathf.Sqrt(i + 1));
			MCSideways.Add(0.6f * Mathf.Sqrt(i + 1));
		}
	}

	/// <summary>Force at Slip for the curve value Value, interpolated between entries.</summary>
	public float GetValue(List<float> Coefs, float Value, float Slip)
	{
		float f = Value / 50f - 1f;
		if(f <= 0f)
			return Coefs[0] * Mathf.Max(Value, 0f) / 50f * Slip;
		if(f >= Coefs.Count - 1)
			return Coefs[Coefs.Count - 1] * Slip;
		int i = (int)f;
		return Mathf.Lerp(Coefs[i], Coefs[i + 1], f - i) * Slip;
	}

	/// <summary>
	/// The curve's highest point as (slip, force): the grip point at slip 1, or the drift point at
	/// slip 1+gripRange when that one is higher.
	/// </summary>
	public Vector2 GetPeakValue(List<float> Coefs, float grip, float gripRange, float drift)
	{
		float g = GetValue(Coefs, grip, 1f);
		float d = GetValue(Coefs, drift, 1f + gripRange);
		return (d > g) ? new Vector2(1f + gripRange, d) : new Vector2(1f, g);
	}
}
