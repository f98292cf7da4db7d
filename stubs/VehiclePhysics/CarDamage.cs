// Stand-in for the vehicle-physics asset's CarDamage: health lowered by collisions, repair, and the damage reports to the game.
using UnityEngine;

public class CarDamage : MonoBehaviour
{
	public float MaxHealth = 100f;
	/// <summary>Relative speeds (m/s) below this do no damage.</summary>
	public float MinImpactSpeed = 2f;
	public bool AutoRepair = false;

	float CurHealth = 100f;

	void Start()
	{
		CurHealth = MaxHealth;
	}

	/// <summary>The player's car is the one carrying VehicleSetupHandler.</summary>
	bool IsPlayer
	{
		get { return GetComponent<VehicleSetupHandler>() != null; }
	}

	public float GetCurHealth()
	{
		return CurHealth;
	}

	public float GetMaxHealth()
	{
		return MaxHealth;
	}

	public void SetInitHealth()
	{
		SetHealth(MaxHealth);
	}

	public void DoRepair()
	{
		SetHealth(MaxHealth);
	}

	void OnCollisionEnter(Collision collision)
	{
		float impact = collision.relativeVelocity.magnitude;
		if(impact < MinImpactSpeed)
			return;
		if(IsPlayer)
		{
			if(!VehicleSetupManager.Instance.IsDrivingVehicle)
				return;
			impact /= VehicleSetupManager.Instance.GetStrengthMultiplier();
		}
		SetHealth(AutoRepair ? MaxHealth : CurHealth - impact);
	}

	void SetHealth(float Health)
	{
		CurHealth = Mathf.Clamp(Health, 0f, MaxHealth);
		if(IsPlayer)
		{
			if(VehicleSetupManager.Instance.IsDrivingVehicle)
				VehicleSetupManager.Instance.OnDamageTaken();
		}
		else if(MissionManager.Instance != null)
			MissionManager.Instance.CurAIDamageTaken(GetInstanceID());
	}
}
