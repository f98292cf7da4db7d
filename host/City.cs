// The city and the driving side of the scene, built in code with the game's own classes: the
// player cars at the garage turntable, the map (ground, buildings, water, sky), missions with
// their zone spots and flee cars, traffic and pickups, stunts, GPS, minimap and the in-game HUD
// inside the menu's MainGame docks. Blank placeholder art: renderers hold plain materials.
using UnityEngine;

public static class City
{
	// The city's centre lies away from the origin, where the menus' UI colliders are. Roads run
	// along x = -450..450 and z = -375..375 (relative to it) every 150 m; their crossings are the
	// mission zone spots.
	static readonly Vector3 C = new Vector3(0f, 0f, 3000f);
	static readonly int PlayerLayer = LayerMask.NameToLayer("Player"), WorldLayer = LayerMask.NameToLayer("World");
	static Transform Root;

	static Vector3 P(float x, float z) { return C + new Vector3(x, 0f, z); }

	public static void Build(Transform root)
	{
		Root = root;
		Transform city = B.Obj("City", root).transform;
		Transform hud = B.Obj("CityHUD", city, new Vector3(0f, -5000f, 0f)).transform;
		UpgradesTableManager upgrades = root.GetComponentsInChildren<UpgradesTableManager>(true)[0];
		int vehicles = root.GetComponentsInChildren<VehicleTableManager>(true)[0].VehicleIcons.Count;

		// Player cars, inactive like in the garage, at the turntable.
		VehicleSetupManager vsm = Menus.Setup;
		Transform cars = B.Obj("PlayerVehicles", city).transform;
		vsm.Vehicles.Clear();
		for (int i = 0; i < vehicles; i++)
			vsm.Vehicles.Add(PlayerCar(i, cars, Find("Turntable").position, upgrades.UpgradeIcons[(int)ItemManager.Category.Sirens].get.Count));
		vsm.DriveStartTransform = B.Obj("DriveStart", city, P(-375f, -375f)).transform;
		vsm.DriveStartTransform.rotation = Quaternion.Euler(0f, 90f, 0f);
		vsm.SkyboxMain = B.Add<RealSky>("Skybox", city);
		vsm.SkyboxMirror = B.Add<RealSky>("SkyboxMirror", city);
		vsm.SkyboxMirror.Reversed = true;

		BuildMap(city);
		BuildMissions(city, hud);
		BuildTraffic(city);
		BuildHUD(city, vsm);
	}

	// ---- cars ----

	static GameObject Car(string name, Transform parent, bool ai)
	{
		GameObject car = B.Obj(name, parent);
		car.AddComponent<Rigidbody>().mass = 1200f;
		// The body clears the ground (the wheels alone touch it) and takes the AI's obstacle rays,
		// which it casts 0.5 m up.
		BoxCollider box = car.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 0.9f, 0f);
		box.size = new Vector3(2f, 1.2f, 4.5f);
		car.AddComponent<MeshRenderer>().material = Mat(name);
		car.AddComponent<CarControl>();
		car.AddComponent<CarDamage>();
		for (int i = 0; i < 4; i++)
		{
			GameObject w = B.Obj("Wheel" + i, car.transform, new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.5f, i < 2 ? 1.4f : -1.4f));
			WheelCollider wc = w.AddComponent<WheelCollider>();
			wc.radius = 0.5f;
			wc.mass = 20f;
			CarWheel cw = w.AddComponent<CarWheel>();
			cw.IsAIVehicle = ai;
			cw.ForwardWheelFriction = new CarFrictionCurve();
			cw.SidewaysWheelFriction = new CarFrictionCurve();
			w.AddComponent<MeshRenderer>();
		}
		return car;
	}

	static GameObject PlayerCar(int id, Transform parent, Vector3 position, int sirens)
	{
		GameObject car = Car("Vehicle" + id, parent, false);
		car.SetActive(false);
		car.transform.position = position;
		car.tag = "Player";
		foreach (Transform t in car.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = PlayerLayer;
		car.rigidbody.isKinematic = true;
		car.AddComponent<CarVisuals>();
		car.AddComponent<getSurfaceUnderPlayer>();
		VehicleSetupHandler h = car.AddComponent<VehicleSetupHandler>();
		h.SelfVehicle = car;
		h.CarControlScript = car.GetComponent<CarControl>();
		h.CarDamageScript = car.GetComponent<CarDamage>();
		h.CarVisualsScript = car.GetComponent<CarVisuals>();
		foreach (CarWheel w in car.GetComponentsInChildren<CarWheel>(true)) h.Wheels.Add(w.gameObject);
		h.MirrorCamTransform = B.Obj("MirrorCamMount", car.transform, new Vector3(0f, 1.6f, -2f)).transform;
		// VehicleSetupHandler and RealSky take the camera control from the drive camera's first child.
		h.DriveCamera = B.Obj("DriveCamera", car.transform, false);
		VehCameraControl cam = B.Add<VehCameraControl>("ChaseCamera", h.DriveCamera.transform);
		cam.gameObject.AddComponent<Camera>();
		cam.Target = car.transform;
		cam.InternalCam = B.Obj("CockpitCam", car.transform, new Vector3(-0.4f, 1.5f, 0.3f)).transform;
		h.SirenAudio = B.Add<AudioSource>("SirenAudio", car.transform);
		h.BrakelightLensFlares.Add(Flare("BrakeLightL", car.transform, new Vector3(-0.7f, 1f, -2.3f), 0f));
		h.BrakelightLensFlares.Add(Flare("BrakeLightR", car.transform, new Vector3(0.7f, 1f, -2.3f), 0f));
		// One light bar per siren item; the equipped one is shown, its handler flashes it.
		for (int s = 0; s < sirens; s++)
		{
			GameObject bar = B.Obj("SirenLights" + s, car.transform, new Vector3(0f, 1.9f, 0f), false);
			Siren_Handler sh = bar.AddComponent<Siren_Handler>();
			for (int k = 0; k < 2; k++)
			{
				LensFlare f = Flare(k == 0 ? "SirenRed" : "SirenBlue", bar.transform, new Vector3(k == 0 ? -0.4f : 0.4f, 0f, 0f), 1f);
				f.enabled = false;
				sh.SirenLights.Add(f);
				// The two flares take turns: each is lit for 'on' seconds of a 2*on cycle.
				float on = 0.2f + 0.05f * s;
				sh.SirenTimingsStart.Add(k * on);
				sh.SirenTimingsEnd.Add(on);
				sh.SirenTimingsWait.Add((1 - k) * on);
			}
			h.SirenLights.Add(bar);
			h.SirenHandlers.Add(sh);
		}
		h.WindowMat = Mat("Windows" + id);
		if (id == 0)
		{
			// The older siren script, toggled by the HUD's SirenButton.
			policeSirens ps = B.Add<policeSirens>("PoliceSirens", car.transform);
			ps.vehicleID = 1;
			ps.Sirens.Add(Flare("PoliceSirenL", ps.transform, new Vector3(-0.3f, 1.9f, 0.5f), 0f));
			ps.Sirens.Add(Flare("PoliceSirenR", ps.transform, new Vector3(0.3f, 1.9f, 0.5f), 0f));
			ps.sirenAudio = ps.gameObject.AddComponent<AudioSource>();
		}
		return car;
	}

	static GameObject AICar(string name, float topSpeed)
	{
		GameObject car = Car(name, B.Prefabs, true);
		CarControl cc = car.GetComponent<CarControl>();
		cc.TopSpeed = topSpeed;
		NavMeshAgent agent = car.AddComponent<NavMeshAgent>();
		AIHandler ai = car.AddComponent<AIHandler>();
		ai.NavAgent = agent;
		ai.AIBehaviour = AIHandler.AITypes.FleePlayer;
		ai.CarControlScript = cc;
		ai.CarDamageScript = ai.SelfDamage = car.GetComponent<CarDamage>();
		ai.FireParticles = B.Obj("FireParticles", car.transform, new Vector3(0f, 1.5f, 1.8f), false);
		ai.FireParticles.AddComponent<ParticleSystem>();
		ai.SmokeParticles = B.Obj("SmokeParticles", car.transform, new Vector3(0f, 1.5f, 1.8f), false);
		ai.SmokeParticles.AddComponent<ParticleSystem>();
		car.AddComponent<AICrashHandler>().SelfAIHandler = ai;
		return car;
	}

	// ---- the map: inactive until driving ----

	static void BuildMap(Transform city)
	{
		OutsideMapHandler outside = B.Add<OutsideMapHandler>("OutsideMap", city);
		Transform map = B.Obj("Map", outside.transform, false).transform;
		outside.Map = map.gameObject;
		Solid("Ground", map, P(0f, 0f) + new Vector3(0f, -1f, 0f), new Vector3(1400f, 2f, 1400f), "Road");
		// Buildings on every other block between the roads.
		for (int x = 0; x < 6; x++)
			for (int z = 0; z < 5; z++)
				if ((x + z) % 2 == 0) Solid("Building", map, P(-375f + 150f * x, -300f + 150f * z) + new Vector3(0f, 10f, 0f), new Vector3(90f, 20f, 90f), "CityObstacles");
		// Invisible walls along the edges.
		for (int i = 0; i < 4; i++)
		{
			Vector3 at = i < 2 ? P(0f, i == 0 ? 700f : -700f) : P(i == 2 ? 700f : -700f, 0f);
			Solid("EdgeWall", map, at + new Vector3(0f, 5f, 0f), i < 2 ? new Vector3(1400f, 10f, 2f) : new Vector3(2f, 10f, 1400f), "CityObstacles").AddComponent<hideMesh>();
		}
		GameObject water = B.Obj("Water", map, P(600f, 550f));
		water.layer = LayerMask.NameToLayer("Water");
		BoxCollider wb = water.AddComponent<BoxCollider>();
		wb.isTrigger = true;
		wb.size = new Vector3(150f, 4f, 150f);
		waterGravity wg = water.AddComponent<waterGravity>();
		// A floating barrel: it spins in the water and gets the water drag while the player is in.
		wg.player = B.Add<Rigidbody>("FloatingBarrel", water.transform);
		B.Obj("SpinningBlock", map, P(-450f, 0f) + new Vector3(0f, 6f, 0f)).AddComponent<BlockSpin>();
		B.Add<ParticleSystem>("Explosion", map).transform.position = P(525f, -450f);
		B.Add<ResetExplosion>("ExplosionLoop", map);
	}

	static GameObject Solid(string name, Transform parent, Vector3 at, Vector3 size, string tag)
	{
		GameObject go = B.Obj(name, parent);
		go.transform.position = at;
		go.tag = tag;
		go.layer = WorldLayer;
		go.AddComponent<BoxCollider>().size = size;
		go.AddComponent<MeshRenderer>().material = Mat(name);
		return go;
	}

	// ---- missions ----

	static void BuildMissions(Transform city, Transform hud)
	{
		// MissionManager sits at the origin: its children's local positions are the zone spots.
		MissionManager mm = B.Add<MissionManager>("MissionManager", city);
		for (int x = 0; x < 7; x++)
			for (int z = 0; z < 6; z++)
				B.Obj("ZoneSpot", mm.transform, P(-450f + 150f * x, -375f + 150f * z));

		// A zone is lifted 7 m; its trigger reaches down to the road.
		GameObject zone = B.Prefab("MissionZone");
		BoxCollider zb = zone.AddComponent<BoxCollider>();
		zb.isTrigger = true;
		zb.center = new Vector3(0f, -5f, 0f);
		zb.size = new Vector3(16f, 14f, 16f);
		zone.AddComponent<MissionZoneHandler>();
		// MissionZoneData swaps material 0 (colour) of the first child, 2 (stars) and 3 (text) of its child.
		Renderer main = B.Add<MeshRenderer>("ZoneColour", zone.transform);
		main.materials = new Material[] { Mat("Zone"), Mat("ZoneRing") };
		B.Add<MeshRenderer>("ZoneInfo", main.transform).materials = new Material[] { Mat("ZoneStars"), Mat("ZoneText") };
		mm.MissionZoneTemplate = zone;
		mm.GreenMissionMat = Mat("Green");
		mm.OrangeMissionMat = Mat("Orange");
		mm.RedMissionMat = Mat("Red");
		mm.StartMissionMat = Mat("TapToStart");
		mm.NeedBetterVehMat = Mat("NeedBetterVehicle");
		mm.FinishMissionMat = Mat("Finish");
		mm.StarNum1 = Mat("Star1");
		mm.StarNum2 = Mat("Star2");
		mm.StarNum3 = Mat("Star3");
		mm.StarNum4 = Mat("Star4");
		mm.StarNum5 = Mat("Star5");
		// Both flee cars share a name, so the chased one is always "FleeCar(Clone)".
		mm.FleeCarAI.Add(AICar("FleeCar", 22f));
		mm.FleeCarAI.Add(AICar("FleeCar", 18f));

		GameObject brief = B.Panel("IngameMissionBrief", hud);
		brief.AddComponent<BoxCollider>();
		brief.AddComponent<IngameButtonHandler>().Command = "StartSelectedMission";
		mm.IngameMissionBrief = brief;
		mm.IngameMissionBriefTween = SlideOut(brief);
		mm.MissionTitle = B.Label("MissionTitle", brief.transform);
		mm.MissionDescription = B.Label("MissionDescription", brief.transform);
		mm.StarReqL = B.Label("StarReqL", brief.transform);
		mm.StarReqR = B.Label("StarReqR", brief.transform);
		mm.TapToBeginIcon = B.Add<UISprite>("TapToBeginIcon", brief.transform);
		mm.TapToBeginLabel = B.Label("TapToBeginLabel", brief.transform);

		mm.TimerBar = B.Panel("TimerBar", hud);
		mm.TimerBarTween = B.Tween(mm.TimerBar);
		mm.RemTimeLabel = B.Label("RemTimeLabel", mm.TimerBar.transform);
		mm.AIHealthBar = B.Panel("AIHealthBar", hud);
		mm.AIHealthBarTween = B.Tween(mm.AIHealthBar);
		mm.AIDamageBar = B.Add<AIDamageBarHandler>("AIHealth", mm.AIHealthBar.transform);
		mm.AIDamageBar.Percentage = B.Label("AIHealthPercent", mm.AIDamageBar.transform);
		mm.AIDamageBar.RemainingHealth = B.Add<UISprite>("AIHealthRemaining", mm.AIDamageBar.transform);
		mm.AIDistanceBar = B.Panel("AIDistanceBar", hud);
		mm.AIDistanceBarTween = B.Tween(mm.AIDistanceBar);
		mm.AIDistanceBar.AddComponent<AIDistanceBar>().DistanceLabel = B.Label("AIDistance", mm.AIDistanceBar.transform);

		GameObject pf = B.Panel("PassFailScreen", hud);
		mm.PassFailScreen = pf;
		mm.PassFailStateTitle = B.Label("PassFailStateTitle", pf.transform);
		B.Label("PassFailExtraTime", pf.transform);
		mm.PassFailExtraTimeTitle = B.Label("PassFailExtraTimeTitle", pf.transform);
		mm.PassFailExtraTimeValue = B.Label("PassFailExtraTimeValue", pf.transform);
		B.Label("PassFailDistanceTitle", pf.transform, "Distance");
		mm.PassFailDistanceValue = B.Label("PassFailDistanceValue", pf.transform);
		B.Label("PassFailRewardTitle", pf.transform, "Reward");
		mm.PassFailReward = B.Label("PassFailReward", pf.transform);
		for (int i = 0; i < 5; i++) mm.PassFailStars.Add(B.Add<UISprite>("PassFailStar" + i, pf.transform));
		Ingame("ClosePassFail", pf.transform, "Continue");
	}

	// The brief slides out when reversed; once out of view it is switched off, as nothing shows.
	static UITweener SlideOut(GameObject go)
	{
		TweenPosition t = go.AddComponent<TweenPosition>();
		t.duration = 0.3f;
		t.AddOnFinished(new EventDelegate(delegate() { if (t.tweenFactor <= 0f) go.SetActive(false); }));
		return t;
	}

	// ---- traffic, pickups ----

	static void BuildTraffic(Transform city)
	{
		TrafficManager tm = B.Add<TrafficManager>("TrafficManager", city);
		// Spawn points halfway along each road between two crossings, facing along the road once
		// TrafficManager turns them by 90 degrees. Groups 0 and 1 alternate; group 1 also holds pickups.
		int n = 0;
		for (int x = 0; x < 7; x++)
			for (int z = 0; z < 6; z++)
				for (int d = 0; d < 2; d++)
				{
					if ((d == 0 && x == 6) || (d == 1 && z == 5)) continue;
					WaypointHandler w = B.Add<WaypointHandler>("Waypoint", tm.transform);
					w.transform.position = P(-450f + 150f * x + (d == 0 ? 75f : 0f), -375f + 150f * z + (d == 1 ? 75f : 0f));
					w.transform.rotation = Quaternion.Euler(0f, d == 0 ? 0f : -90f, 0f);
					w.GroupID = n++ % 2;
				}
		tm.TrafficTemplates.Add(AICar("TrafficHatchback", 12f));
		tm.TrafficTemplates.Add(AICar("TrafficTruck", 9f));

		GameObject pickup = B.Prefab("Pickup");
		pickup.layer = LayerMask.NameToLayer("Collectables");
		BoxCollider pb = pickup.AddComponent<BoxCollider>();
		pb.isTrigger = true;
		pb.center = new Vector3(0f, 1.5f, 0f);
		pb.size = new Vector3(4f, 3f, 4f);
		pickup.AddComponent<CollectableHandler>();
		pickup.AddComponent<BlockSpin>();
		GameObject coin = B.Obj("Coin", pickup.transform, new Vector3(0f, 1.5f, 0f));
		coin.AddComponent<MeshRenderer>().material = Mat("Coin");
		coin.AddComponent<RotateThis>();
		tm.CollectableTemplate = pickup;

		// The older pickup spawner and guide arrow, kept in the scene for their callers.
		Transform old = B.Obj("Collectables", city).transform;
		collectableManager cm = old.gameObject.AddComponent<collectableManager>();
		cm.collectableObject = pickup;
		cm.playerVehicle = Menus.Setup.Vehicles[0];
		cm.logDeliveryCam = B.Add<Camera>("LogDeliveryCam", old);
		RandomCollectableSpawner rcs = old.gameObject.AddComponent<RandomCollectableSpawner>();
		rcs.MaxActiveSpawns = 4;
		ArrowWaypointMapping arrow = old.gameObject.AddComponent<ArrowWaypointMapping>();
		for (int i = 0; i < 4; i++)
		{
			// Halfway between crossings: a pickup on a mission zone's crossing would enter the zone too.
			rcs.possibleSpawns.Add(B.Obj("CollectableSpot", old, P(-75f + 150f * i, 75f)).transform);
			arrow.ArrowWaypoint.Add(B.Obj(i == 3 ? "Waypoint_RO" : "ArrowWaypoint", old, P(-450f + 300f * i, 0f)).transform);
		}
	}

	// ---- GPS, minimap, stunts, skid marks and the in-game HUD ----

	static void BuildHUD(Transform city, VehicleSetupManager vsm)
	{
		GPSManager gps = B.Add<GPSManager>("GPS", city);
		gps.Agent = B.Add<NavMeshAgent>("GPSAgent", gps.transform);
		gps.GPSTrail = B.Add<LineRenderer>("GPSLine", gps.transform);
		gps.GPSTrail.enabled = false;
		gps.GPSMat = Mat("GPS");
		gps.GPSTrail.material = gps.GPSMat;

		MinimapCamera mc = B.Add<MinimapCamera>("MinimapCamera", city);
		mc.SelfCamera = mc.gameObject.AddComponent<Camera>();
		mc.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

		GameObject skid = B.Obj("Skidmarks", city);
		skid.AddComponent<MeshFilter>();
		skid.AddComponent<MeshRenderer>().material = Mat("Skidmarks");
		skid.AddComponent<Skidmarks>();

		StuntManager sm = B.Add<StuntManager>("StuntManager", city);
		sm.ComplimentWords.AddRange(new string[] { "Nice", "Great", "Awesome", "Sick", "Wicked" });
		B.Add<c_tracker>("Tracker", city);
		B.Add<WopsBroken>("FileCheck", city);

		// Pedals, steering, gears, speed and gear at the bottom.
		Transform bottom = Find("BottomDock_MainGame");
		string[] pedals = { "Accelerator", "Gas", "Brake", "Brake", "Handbrake", "Handbrake", "LeftTurn", "<", "RightTurn", ">", "GearUp", "Gear +", "GearDown", "Gear -" };
		for (int i = 0; i < pedals.Length; i += 2) Ingame(pedals[i], bottom, pedals[i + 1]);
		UILabel speed = B.Label("Speed", bottom);
		speed.gameObject.AddComponent<GetVehicleSpeed>().SelfLabel = speed;
		B.Label("Gear", bottom).gameObject.AddComponent<DisplayCurGear>();

		// Damage bar and the stunt combo at the top. These docks slide in after the drive has
		// started, which DamageBarHandler and CameraDrag need when they are enabled.
		Transform top = Find("TopDock_MainGame");
		DamageBarHandler bar = B.Add<DamageBarHandler>("DamageBar", top);
		bar.Percentage = B.Label("DamagePercent", bar.transform);
		bar.RemainingHealth = B.Add<UISprite>("DamageRemaining", bar.transform);
		vsm.DamageBar = bar;
		sm.LastStuntLabel = B.Label("LastStunt", top);
		sm.ComboLabel = B.Label("Combo", top);
		sm.TotalScoreLabel = B.Label("TotalReward", top);
		sm.TotalScoreLabel.gameObject.AddComponent<TweenPosition>().duration = 1f;
		foreach (UILabel l in new UILabel[] { sm.LastStuntLabel, sm.ComboLabel, sm.TotalScoreLabel }) l.gameObject.SetActive(false);
		// It counts up when the pointer hovers over it, which needs a collider.
		GameObject lerp = B.Label("LerpCounter", top).gameObject;
		lerp.AddComponent<lerpTest>();
		lerp.AddComponent<BoxCollider>();

		// Camera, sirens and recovery on the right; the drag area turns the camera.
		Transform right = Find("RightDock_MainGame");
		string[] buttons = { "NextCamera", "Camera", "ToggleSirenLights", "Siren Lights", "ToggleSirenAudio", "Siren Sound", "RecoverVehicle", "Recover (800 CR)" };
		for (int i = 0; i < buttons.Length; i += 2) Ingame(buttons[i], right, buttons[i + 1]);
		B.Button<sirenButton>("SirenButton", right, "Sirens");
		B.Button("CameraDrag", right).AddComponent<CameraDrag>();

		// The minimap on the left: mission markers are cloned from the icon template.
		Transform left = Find("LeftDock_MainGame");
		MinimapManager mm = B.Add<MinimapManager>("Minimap", left);
		mm.IconTemplate = B.Prefab("MinimapMarker");
		mm.IconTemplate.AddComponent<UISprite>();
		B.Add<UISprite>("PlayerIcon", mm.transform).gameObject.AddComponent<PlayerMinimapIcon>();
		Ingame("MinimapZoomIn", left, "+");
		Ingame("MinimapZoomOut", left, "-");

		// The wreck screen can be rubbed.
		WreckTappy wt = B.Button("WreckRub", Find("EndScreen")).AddComponent<WreckTappy>();
		wt.SelfLabel = B.Label("WreckRubLabel", wt.transform);
	}

	// ---- helpers ----

	// A HUD button named by its command.
	static void Ingame(string command, Transform parent, string caption)
	{
		B.Button<IngameButtonHandler>(command, parent, caption).Command = command;
	}

	static LensFlare Flare(string name, Transform parent, Vector3 at, float brightness)
	{
		LensFlare f = B.Add<LensFlare>(name, parent);
		f.transform.localPosition = at;
		f.brightness = brightness;
		return f;
	}

	static Material Mat(string name)
	{
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	// First object of that name under the scene root, active or not.
	static Transform Find(string name)
	{
		return Find(Root, name);
	}

	static Transform Find(Transform t, string name)
	{
		if (t.name == name) return t;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform f = Find(t.GetChild(i), name);
			if (f != null) return f;
		}
		return null;
	}
}
