// Each test starts the host as the README does, in a save folder of its own, and drives it by
// typed commands; a script exception anywhere fails the test.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Session : IDisposable
{
	protected readonly string Save = Path.Combine(Path.GetTempPath(), "patrol-test-" + Guid.NewGuid().ToString("N"));

	protected Session()
	{
		Game.Out = TextWriter.Null;
		EngineHost.Log = TextWriter.Null;
	}

	protected void Start() { Game.Start(Save); Game.Frames(60); }

	// Quits and starts again on the same save, as a second launch does.
	protected void Restart() { Game.Run("quit"); Start(); }

	// Taps each object in turn, letting the docks and popups slide for a few frames after each.
	protected string Tap(params string[] names)
	{
		foreach (string n in names) { Game.Run("tap " + n); Game.Frames(10); }
		return Game.Screen();
	}

	// A new player with the free car bought and in use, back on the main menu.
	protected void WithCar()
	{
		Start();
		Tap("GoMainMenu", "GoVehiclePurchase", "Vehicle Icon 0", "PurchaseVehicle", "EquipVehicle", "DockButton");
	}

	// ...and the free siren bought and fitted.
	protected void WithSiren()
	{
		WithCar();
		Tap("GoVehicleUpgrades", "Upgrade Icon 03", "Upgrade Icon 00", "PurchaseItem", "EquipItem", "DockButton", "DockButton");
	}

	// ...and out on the streets, the first drive's tutorial closed.
	protected void Driving(bool siren = false)
	{
		if (siren) WithSiren(); else WithCar();
		Tap("GoDrive");
		Game.Frames(60);
		Tap("CloseIngameTutorial");
	}

	// Puts the car at a point, as `place X Y Z` does.
	protected static void Place(Vector3 at) { Game.Run(FormattableString.Invariant($"place {at.x} {at.y} {at.z}")); }

	// The panels that are up: the screen's first line.
	protected static string Up() { return Game.Screen().Split('\n')[0]; }

	// The traffic cars out on the streets.
	protected static GameObject[] Traffic() { return EngineHost.AllObjects().Where(g => g.activeInHierarchy && g.name.StartsWith("Traffic") && g.name.EndsWith("(Clone)")).ToArray(); }

	protected GameObject Car { get { return VehicleSetupManager.Instance.CurrentCarHandler.gameObject; } }

	public void Dispose()
	{
		Assert.Empty(EngineHost.Errors);
		if (Directory.Exists(Save)) Directory.Delete(Save, true);
	}
}
