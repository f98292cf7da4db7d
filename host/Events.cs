// The physics events that the plain physics stand-in cannot make from the scene, for the player's
// car: a crash at a speed, wheels off the ground or on one side, a slide, a flip, placing the car.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Events
{
	static VehicleSetupHandler Car { get { return VehicleSetupManager.Instance.CurrentCarHandler; } }

	// crash SPEED [NAME]: the car hits the named object (a wall when none is named) at SPEED m/s.
	public static void Crash(float speed, string into)
	{
		GameObject other = into == "" ? new GameObject("Wall") : Named(into);
		if (into == "") other.AddComponent<BoxCollider>();
		EngineHost.Collide(Car.gameObject, other, Car.transform.forward * speed);
		if (into == "") Object.Destroy(other);
		Game.Frames(1);
	}

	// Ground contact of every wheel (or of the left side only) and the sideways slip they report.
	public static void Wheels(bool ground, bool bothSides, float slip)
	{
		foreach (WheelCollider w in Car.GetComponentsInChildren<WheelCollider>(true))
		{
			w.isGrounded = ground && (bothSides || w.transform.localPosition.x >= 0f);
			w.sidewaysSlipValue = slip;
		}
		Game.Frames(1);
	}

	// flip [DEGREES] [side]: the car turns in the air about its forward axis (a roll-over), or its
	// side axis, 30 degrees a frame, then its wheels touch whatever is below them again.
	public static void Flip(float degrees, bool side)
	{
		Wheels(false, false, 0f);
		for (float turned = 0f; turned < degrees; turned += 30f)
		{
			Transform t = Car.transform;
			t.rotation = Quaternion.AngleAxis(Mathf.Min(30f, degrees - turned), side ? t.right : t.forward) * t.rotation;
			Game.Frames(1);
		}
		Wheels(true, true, 0f);
	}

	// place X Y Z, place NAME, place ahead NAME, or place green|orange|red|target: the car stands
	// still at that point, on that object, 5 m ahead of it and across its path, or on the nearest
	// shown mission zone of that kind (target: the mission's end).
	public static void Place(string where)
	{
		string[] p = where.Split(' ');
		int kind = where == "target" ? 99 : System.Array.IndexOf(new[] { "red", "green", "orange" }, where);
		Vector3 at;
		Transform ahead = p[0] == "ahead" ? Named(where.Substring(5).Trim()).transform : null;
		if (ahead != null)
			at = ahead.position + ahead.forward * 5f;
		else if (p.Length == 3)
			at = new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
		else if (kind < 0)
			at = Named(where).transform.position;
		else
		{
			Vector3 car = Car.transform.position;
			MissionZoneData zone = MissionManager.Instance.MissionZones
				.Where(z => z.ZoneType == kind && z.MissionZone.activeInHierarchy)
				.OrderBy(z => Vector3.Distance(z.MissionZone.transform.position, car)).First();
			at = zone.MissionZone.transform.position - new Vector3(0f, 7f, 0f); // zones stand 7 m above their spot
		}
		Car.SetPosition(at, Quaternion.Euler(0f, ahead != null ? ahead.eulerAngles.y + 90f : Car.transform.eulerAngles.y, 0f));
		Game.Frames(1);
	}

	// An active object of that name; a typo is told, as a tap's is, and the session goes on.
	static GameObject Named(string name)
	{
		GameObject go = EngineHost.Find(name, false);
		if (go == null) throw new System.InvalidOperationException("nothing named " + name);
		return go;
	}
}
