/*
 * Runs the police mission loop: a fixed pool of trigger zones is spread over preset spots, the
 * player drives into one to get a brief, starts it, and then plays either a timed transport run or
 * a chase against a spawned AI car. Awake builds the zone pool and reads the spots from child
 * transforms. ShowMissionZones deals out positions, types and star requirements. Zone triggers
 * call PlayerEnteredZone and PlayerExitedZone. PlayerStartsMission sets the mission ID that Update
 * ticks each frame. PlayerEndMission pays out, logs and resets per-type state. ShowPassFail and
 * ClosePassFail then hand control back to a fresh zone layout.
 */
using UnityEngine;

public class MissionManager : MonoBehaviour
{	
	public static MissionManager Instance;
	// Zone types as MissionZoneData.ZoneType holds them (AIDistanceBar reads the chase by this name).
	public static class MissionType { public const int EscapeEvade = 2; }

	public GameObject MissionZoneTemplate;

	[System.NonSerialized]
	private int _MaxActiveGreenZones = 15;

	public int MaxActiveGreenZones
	{
		get {return _MaxActiveGreenZones;} 
		private set {_MaxActiveGreenZones = value;}
	}

	[System.NonSerialized]
	private int _MaxActiveOrangeZones = 15;

	public int MaxActiveOrangeZones
	{
		get {return _MaxActiveOrangeZones;} 
		private set {_MaxActiveOrangeZones = value;}
	}

	[System.NonSerialized]
	private int _MaxActiveRedZones = 8;

	public int MaxActiveRedZones
	{
		get {return _MaxActiveRedZones;} 
		private set {_MaxActiveRedZones = value;}
	}

	[System.NonSerialized]
	private bool _IsPlayerInZone = false;

	public bool IsPlayerInZone
	{
		get {return _IsPlayerInZone;} 
		set {_IsPlayerInZone = value;}
	}

	[System.NonSerialized]
	private int _PlayerInZoneID = -1;

	public int PlayerInZoneID
	{
		get {return _PlayerInZoneID;} 
		set {_PlayerInZoneID = value;}
	}

	[System.NonSerialized]
	private bool _PlayerInMission = false;

	public bool PlayerInMission
	{
		get {return _PlayerInMission;} 
		set {_PlayerInMission = value;}
	}

	[System.NonSerialized]
	private int _PlayerInMissionID = -1;

	public int PlayerInMissionID
	{
		get {return _PlayerInMissionID;} 
		set {_PlayerInMissionID = value;}
	}

	[System.NonSerialized]
	private System.Collections.Generic.List<MissionZoneData> _MissionZones = new System.Collections.Generic.List<MissionZoneData>();

	public System.Collections.Generic.List<MissionZoneData> MissionZones
	{
		get {return _MissionZones;} 
		private set {_MissionZones = value;}
	}

	private System.Collections.Generic.List<Vector3> MissionZonePositions = new System.Collections.Generic.List<Vector3>(); //container of positions in the scene, we use these to reposition the mission zones

	private float MinMissionSpawnDistance = 50;

	//Green Data
	
	private float TM_MinDestDistance = 200.0f;
	private float TM_MaxDestDistance = 700.0f;
	private float TM_RewardMultiplier = 1.0f;
	/// <summary>
	/// Seconds of time limit granted per unit of distance to the destination, on top of a flat 10
	/// seconds.
	/// </summary>
	private float TM_SecondPerDistance = 0.1f;

	/// <summary>
	/// Index into MissionZones of the transport destination zone, or -1 when no transport run is
	/// set up.
	/// </summary>
	private int TM_CurMissionTargetID = -1;
	
	[System.NonSerialized]
	public System.Collections.Generic.List<string> CrimeNameList = new System.Collections.Generic.List<string>(){"A robbery", "A burglary", "A car theft", "Vandalism", "A street fight"};
	
	[System.NonSerialized]
	public System.Collections.Generic.List<string> CrimeLocationList = new System.Collections.Generic.List<string>(){"the city bank", "the docks", "the shopping district", "the old warehouse", "the town square"};
	
	[System.NonSerialized]
	public System.Collections.Generic.List<string> CrimeEndMessage = new System.Collections.Generic.List<string>(){"and arrest the suspects!", "as fast as you can!", "before the suspects get away!", "and secure the area!"};
	
	[System.NonSerialized]
	private System.Collections.Generic.List<string> _GreenMissionDescriptions = new System.Collections.Generic.List<string>();

	public System.Collections.Generic.List<string> GreenMissionDescriptions
	{
		get {return _GreenMissionDescriptions;} 
		set {_GreenMissionDescriptions = value;}
	}

	public Material GreenMissionMat;
	public Material OrangeMissionMat;
	public Material RedMissionMat;
	public Material StartMissionMat;
	public Material NeedBetterVehMat;
	public Material FinishMissionMat;
	public Material StarNum1;
	public Material StarNum2;
	public Material StarNum3;
	public Material StarNum4;
	public Material StarNum5;
	public GameObject IngameMissionBrief;
	public UITweener IngameMissionBriefTween;
	public UILabel MissionTitle;
	public UILabel MissionDescription;
	public UILabel StarReqL;
	public UILabel StarReqR;
	public UISprite TapToBeginIcon;
	public UILabel TapToBeginLabel;
	public UILabel RemTimeLabel;
	public GameObject PassFailScreen;
	public UILabel PassFailStateTitle;
	public UILabel PassFailExtraTimeTitle;
	public UILabel PassFailExtraTimeValue;
	public UILabel PassFailDistanceValue;
	public UILabel PassFailReward;
	public System.Collections.Generic.List<UISprite> PassFailStars = new System.Collections.Generic.List<UISprite>();
	public GameObject TimerBar;
	public GameObject AIHealthBar;
	public GameObject AIDistanceBar;
	public UITweener TimerBarTween;
	public UITweener AIHealthBarTween;
	public UITweener AIDistanceBarTween;
	public AIDamageBarHandler AIDamageBar;

	[System.NonSerialized]
	private bool TM_CurMissionHasDoneInitialSetup = false; //this is reset once the player complets a mission, this the immition for a new mission to setup, once completed

	[System.NonSerialized]
	private float TM_CurMissionDistance = 0.0f;
	
	[System.NonSerialized]
	private float TM_CurMissionRemTime = 0.0f;
	
	[System.NonSerialized]
	private int TM_CurMissionStarReq = 0;

	//Orange Data

	private float CM_MinValue = 500.0f;
	private float CM_MaxValue = 1000.0f;

	/// <summary>
	/// The time bonus is star requirement times this value, shrinking linearly to zero at
	/// CM_MaxTimeChased seconds. The separate 240 second give-up limit lives in Update.
	/// </summary>
	private float CM_ChaseRewardVal = 2000.0f;
	private float CM_MaxTimeChased = 180.0f;

	public System.Collections.Generic.List<GameObject> FleeCarAI = new System.Collections.Generic.List<GameObject>(); //AI vehicle prefabs, one is picked at random for a chase
	[System.NonSerialized]
	private float CM_TotalTimeChased = 0.0f;
	[System.NonSerialized]
	private float CM_MetersDrivenBefore = 0.0f; //extra data for end tally screen
	[System.NonSerialized]
	private float CM_BaseReward = 0.0f; //drawn once a chase, so the pass screen shows what is paid

	[System.NonSerialized]
	private bool CM_CurMissionHasDoneInitialSetup = false;

	[System.NonSerialized]
	private int _CM_CurMissionStarReq = 0;

	public int CM_CurMissionStarReq
	{
		get {return _CM_CurMissionStarReq;} 
		private set {_CM_CurMissionStarReq = value;}
	}

	[System.NonSerialized]
	private GameObject _AIVehicle;

	public GameObject AIVehicle
	{
		get {return _AIVehicle;} 
		set {_AIVehicle = value;}
	}

	[System.NonSerialized]
	private bool EndMissionHandbrakeState = false; //used to call just once for the handbrake once a mission is ended

	[System.NonSerialized]
	private bool MissionEndState = false; //used to see if the player has completed the mission one way or another.. used so we cant keep failing or completing the mission

	[System.NonSerialized]
	private float ClickLockTimer = 0; //used to stop the pass/fail screen from being clicked away too soon

	[System.NonSerialized]
	private int TotalAttemptedMissions = 0;

	/// <summary>
	/// Registers the singleton, then builds the zone pool. Each zone's handler gets its list index
	/// as ZoneID, so trigger callbacks can index MissionZones and GreenMissionDescriptions
	/// directly. Child local positions become the spot list. ShowMissionZones indexes this list by
	/// zone index, so the object needs at least as many children as there are zones.
	/// </summary>
	void Awake ()
	{
		Instance = this;
		
		for(int i = 0; i < MaxActiveGreenZones + MaxActiveOrangeZones + MaxActiveRedZones; i++)
		{
			MissionZoneData Zone = new MissionZoneData((GameObject)Instantiate(MissionZoneTemplate,Vector3.zero,Quaternion.identity), false);
			MissionZones.Add(Zone);
			Zone.MissionZone.GetComponent<MissionZoneHandler>().ZoneID = i;
		}
		
		for(int i = 0; i < transform.childCount; i++)
		{
			MissionZonePositions.Add(transform.GetChild(i).transform.localPosition);
		}
	}

	/// <summary>
	/// Forwards a damage report to the chase car only when the reporting instance ID matches that
	/// car's damage script. Reports from any other vehicle, or any report when no chase car exists,
	/// do nothing.
	/// </summary>
	public void CurAIDamageTaken(int InstanceID)
	{
		if(AIVehicle==null)
			return;
		if(InstanceID==AIVehicle.GetComponent<AIHandler>().CarDamageScript.GetInstanceID())
			AIVehicle.GetComponent<AIHandler>().OnDamageTaken();
	}

	void Update ()
	{
		// Debug style refresh: while driving, G re-deals every zone to new spots.
		if(VehicleSetupManager.Instance.IsDrivingVehicle && Input.GetKeyDown(KeyCode.G))
		{
			HideMissionZones(); //remove old licence locacions
			ShowMissionZones(); //Show new licence locacions
		}
	
		if(PassFailScreen.activeInHierarchy) //only counts up while active, used to lock out early clicks
		{
			ClickLockTimer += Time.deltaTime;
		}

		// Edge-triggered: the handbrake is set once when the pass/fail screen appears and released
		// once when it goes, not every frame.
		if(PassFailScreen.activeInHierarchy && EndMissionHandbrakeState==false) //enable car handbrake
		{
			VehicleSetupManager.Instance.SetCarHandbrake(1);
			EndMissionHandbrakeState = true;
		}
		else if(!PassFailScreen.activeInHierarchy && EndMissionHandbrakeState==true)
		{
			EndMissionHandbrakeState = false;
			VehicleSetupManager.Instance.SetCarHandbrake(0);
		}

		// MissionEndState keeps this block from running again after the mission has ended but
		// before the player closes the pass/fail screen.
		if(PlayerInMission && MissionEndState==false) //complete 1 thing
		{
			switch(MissionZones[PlayerInMissionID].ZoneType)
			{
				case 1: //TRANSPORT MISSION
				{
					if(TM_CurMissionHasDoneInitialSetup==false)
					{
						//setup time sensitive stuff
						TimerBar.SetActive(true);
						TimerBarTween.ResetToBeginning();
						TimerBarTween.PlayForward();
						ShuffleMissionZonePositions(); //needs to be done before we set the end spot of the player, so it wont exit the game boundaries..
						HideMissionZones();
						// Picks the first zone, in list order, whose distance from the start zone
						// lies within 200 to 700. The zone positions used are the ones from the
						// last ShowMissionZones call. If no zone is in range, the setup flag stays
						// false and this whole block runs again next frame.
						for(int i = 0; i < MissionZones.Count; i++)
						{
							float CurDistance = Vector3.Distance(MissionZones[i].MissionZone.transform.position,MissionZones[PlayerInMissionID].MissionZone.transform.position);
							if(CurDistance >= TM_MinDestDistance && CurDistance <= TM_MaxDestDistance)
							{
								TM_CurMissionTargetID = i;
								TM_CurMissionDistance = CurDistance;
								TM_CurMissionHasDoneInitialSetup = true;
								// Example: a destination 400 away gives 10 + 0.1 × 400 = 50
								// seconds.
								TM_CurMissionRemTime = 10 + TM_SecondPerDistance * CurDistance; //10 seconds plus form distance to target
								TM_CurMissionStarReq = MissionZones[PlayerInMissionID].ZoneStarReq;
								GPSManager.Instance.SetDestination(MissionZones[i].MissionZone.transform.position,true,true);
								GPSManager.Instance.SetGPSColour(1);
								// Type 99 reactivates only the destination zone, after
								// HideMissionZones turned off all the others.
								MissionZones[i].SetZoneActive(true,99,-1);
								break; //get out since we hit the desired distance
							}
						}


						TutorialManager.Instance.HideTutorial ();
						TutorialManager.Instance.ShowTutorial(12);

					}
					else
					{
						//let them do their thing
						TM_CurMissionRemTime -= Time.deltaTime;
						// Formats the remaining time as minutes and seconds, for example 75.4 s
						// shows as "01:15".
						string Mins = Mathf.Floor(TM_CurMissionRemTime / 60).ToString("00");
						string Secs = Mathf.Floor(TM_CurMissionRemTime % 60).ToString("00");
						RemTimeLabel.text = Mins + ":" + Secs;
						// Several end checks can fire in one frame. Only the first call counts,
						// because PlayerEndMission returns once MissionEndState is set. A timeout
						// is checked before arrival, so it wins a tie.
						if(TM_CurMissionRemTime <= 0)
							PlayerEndMission(false,"You ran out of time!");
						if(VehicleSetupManager.Instance.IsDrivingVehicle==false) //they got out the car
							PlayerEndMission(false,"You abandoned the streets and returned to the garage!",false);

						if(IsPlayerInZone && PlayerInZoneID==TM_CurMissionTargetID) //they made it alive
							PlayerEndMission(true);
					}
					break; //end crime mission
				}
				case 2: //CHASE MISSION
				{
					if(CM_CurMissionHasDoneInitialSetup==false)
					{
						HideMissionZones();

						// Snapshot of the odometer, so ShowPassFail can show the distance driven
						// during this chase.
						CM_MetersDrivenBefore = PropertyManager.Instance.TotalMetersDriven;

						// With three prefabs, Random.Range gives a value in 0 to 3. Ceil minus one
						// yields -1 to 2, and the clamp folds -1 into 0, so every prefab index
						// stays valid.
						int RandAI = Mathf.Clamp(Mathf.CeilToInt(Random.Range(0f,FleeCarAI.Count)) - 1, 0, FleeCarAI.Count - 1);
					
						AIVehicle = (GameObject)Instantiate(FleeCarAI[RandAI],TrafficManager.Instance.GetRandomWaypoint(), Quaternion.identity); //get spawn

						CM_CurMissionStarReq = MissionZones[PlayerInMissionID].ZoneStarReq;
						CM_BaseReward = Random.Range(CM_MinValue,CM_MaxValue);

						CM_CurMissionHasDoneInitialSetup = true; //make sure nothing else happens again

						GPSManager.Instance.SetDestination(AIVehicle.transform.position,true,false);

						GPSManager.Instance.SetGPSColour(2); //orange

						AIHealthBar.SetActive(true);
						AIHealthBarTween.ResetToBeginning();
						AIHealthBarTween.PlayForward();

						AIDistanceBar.SetActive(true);
						AIDistanceBarTween.ResetToBeginning();
						AIDistanceBarTween.PlayForward();

						TutorialManager.Instance.HideTutorial ();
						TutorialManager.Instance.ShowTutorial(13);
					}
					else //setup only done once
					{
						// The checks below run in order, and the first PlayerEndMission call wins.
						// Destroying the car is tested last, so a failure condition met in the
						// same frame takes priority.
						CM_TotalTimeChased += Time.deltaTime;

						GPSManager.Instance.SetDestination(AIVehicle.transform.position,false,false); //we must constantly update the destination, we cant use reference just incase they destroy whole car..

						if(AIVehicle.GetComponent<AIHandler>().HasCompletedPathing==true)
							PlayerEndMission(false,"The suspect got away!");
						if(VehicleSetupManager.Instance.IsDrivingVehicle==false) //they got out the car
							PlayerEndMission(false,"You abandoned the streets and returned to the garage!",false);
						if(CM_TotalTimeChased >= 240)
							PlayerEndMission(false,"You took too long! The chief called off the chase!");
						if(AIVehicle.GetComponent<AIHandler>().IsVehicleDestroyed==true) //they destroyed the vehicle
							PlayerEndMission(true);
					}
					break;	//end chse mission
				}
			}
		}
		
		// Zones within 50 of the player's vehicle switch on their extra materials, and farther
		// zones switch them off. Only active zones are touched.
		if(VehicleSetupManager.Instance.IsDrivingVehicle==true) //loop and do on driving vehicles only
		{
			for(int i = 0; i < MissionZones.Count; i++)
			{
				if(MissionZones[i].IsActive==true)
				{
					if(Vector3.Distance(MissionZones[i].MissionZone.transform.position,VehicleSetupManager.Instance.GetVehiclePosition()) <= 50.0f) //within range
					{
						MissionZones[i].UseAdditionalMats(true);
					}
					else //outside so we dont need mission mats
					{
						MissionZones[i].UseAdditionalMats(false);
					}
				}
			}
		}
	}

	private void HideMissionZones()
	{
		// SetZoneActive(false, -1, -1) turns off every pool zone, including any transport
		// destination.
		foreach(MissionZoneData Zone in MissionZones) //hide licences
			Zone.SetZoneActive(false,-1,-1);
	}

	/// <summary>
	/// Fisher–Yates shuffle in place: each slot swaps with a random slot at or after it, so
	/// ShowMissionZones gets a fresh permutation of the spots.
	/// </summary>
	private void ShuffleMissionZonePositions()
	{
		for(int i = 0; i < MissionZonePositions.Count; i++)
		{
			Vector3 Temp = MissionZonePositions[i];
			int RandomIndex = Random.Range(i, MissionZonePositions.Count);
			MissionZonePositions[i] = MissionZonePositions[RandomIndex];
			MissionZonePositions[RandomIndex] = Temp;
		}
	}

	/// <summary>
	/// Re-deals every pooled zone to a newly shuffled spot with a type and star requirement, and
	/// rebuilds the matching description list. PlayerEndMission, ClosePassFail and the G key call
	/// it to bring zones back after a mission.
	/// </summary>
	public void ShowMissionZones()
	{
		GreenMissionDescriptions.Clear();
		ShuffleMissionZonePositions(); //reposition

		for(int i = 0; i < MissionZones.Count; i++) //licences
		{
			float CurCarRating = VehicleTableManager.Instance.GetVehicleStarRating(VehicleManager.Instance.CurrentVehicle);
			// With pool sizes 8, 15 and 15: indices 0–7 are red (0), 8–22 are green (1), and 23–37
			// are orange (2).
			int ZoneType = i < MaxActiveRedZones ? 0 : i < MaxActiveRedZones + MaxActiveGreenZones ? 1 : 2; //first Red, then Green, then Orange


			// A car rated 5 or more gets no red zones. Every zone rounds to type 1 or 2 at random
			// instead.
			if(CurCarRating >= 5)
			{
				ZoneType = Mathf.RoundToInt(Random.Range(1f,2f)); //Greens vs Oranges
			}


			// Red zones ask for more stars than the car has. Below rating 4 the requirement is
			// rating + 1, or + 2 with 20% chance, and otherwise it is rating + 1. Green and orange
			// zones ask for the rating, or 1 less with 20% chance when the rating is above 1.
			// Example: rating 3 gives red 4 or 5, and green or orange 3 or 2.
			int RandStarReq = Mathf.RoundToInt(ZoneType == 0 ? CurCarRating < 4 ? CurCarRating + (Random.Range(0f,1f) >= 0.8f ? 2 : 1) : CurCarRating + 1 : CurCarRating > 1 ? CurCarRating - (Random.Range(0f,1f) >= 0.8f ? 1 : 0) : CurCarRating); //reqs



			MissionZones[i].RepositionZone(MissionZonePositions[i]);
			MissionZones[i].UseAdditionalMats(true);
			MissionZones[i].SetZoneActive(true,ZoneType,RandStarReq);


			//generate desceiptions for missions and tie them to the indexing of the mission zones, and reset and reaqdd every call so the positions keeps changing
			string CurDescText = string.Empty;

			CurDescText += CrimeNameList[Random.Range(0,CrimeNameList.Count)];
			CurDescText += " reported, drive to ";
			CurDescText += CrimeLocationList[Random.Range(0,CrimeLocationList.Count)];
			CurDescText += " ";
			CurDescText += CrimeEndMessage[Random.Range(0,CrimeEndMessage.Count)];
			GreenMissionDescriptions.Add(CurDescText);
		}
	}

	/// <summary>
	/// Shows the brief for the entered zone and fills its title, description and star labels
	/// according to the zone type.
	/// </summary>
	public void PlayerEnteredZone(int ZoneID)
	{
		StuntManager.Instance.CancelActiveStunts();
		IsPlayerInZone = true;
		PlayerInZoneID = ZoneID;
		IngameMissionBrief.SetActive(true);
		IngameMissionBriefTween.PlayForward();
		StarReqL.text = MissionZones[ZoneID].ZoneStarReq.ToString();
		StarReqR.text = MissionZones[ZoneID].ZoneStarReq.ToString();

		switch(MissionZones[ZoneID].ZoneType)
		{
			case 0: //RED MISSION
			{
				// Random.Range with ints excludes the upper bound, so Rand is 1 or 2. It is
				// re-rolled on every entry, so the title can change between visits.
				int Rand = Random.Range(1,3); //1 = transport mission, 2 = chase mission
				MissionTitle.text = Rand==1?"Police Transport":"Police Chase";
				MissionTitle.gradientTop = Rand==1?new Color(1.0f,0.0f,0.0f,1.0f):new Color(0.0f,0.7f,1.0f,1.0f); //red or blue
				MissionTitle.gradientBottom = Rand==1?new Color(0.78f,0.0f,0.0f,1.0f):new Color(0.0f,0.55f,1.0f,1.0f); //red or blue
				MissionDescription.text =  Rand==1?"Transport a passenger to their destination within the time limit!":"Chase a criminal and try stop them with any means nessesary!";
				
				TapToBeginIcon.spriteName = "1427390583_denied"; //red exclamation
				TapToBeginLabel.text = "Vehicle star rating of atleast " + MissionZones[ZoneID].ZoneStarReq.ToString() + " needed!"; //red exclamation
				TapToBeginLabel.gradientTop = new Color(1.0f,0.0f,0.0f,1.0f);
				TapToBeginLabel.gradientBottom = new Color(0.78f,0.0f,0.0f,1.0f);
				// Red zones always need a better car, so the brief's collider is disabled and it
				// cannot be tapped to start.
				IngameMissionBrief.collider.enabled = false;
				break;
			}
			case 1: //GREEN MISSION
			{
				MissionTitle.text = "Emergency Call";
				MissionTitle.gradientTop = new Color(1.0f,0.0f,0.0f,1.0f);
				MissionTitle.gradientBottom = new Color(0.78f,0.0f,0.0f,1.0f);
				// Indexed by zone ID, which matches GreenMissionDescriptions because both follow
				// MissionZones order.
				MissionDescription.text =  GreenMissionDescriptions[ZoneID];
				
				TapToBeginIcon.spriteName = "1427388608_key"; //key
				TapToBeginLabel.text = "Tap here to begin";
				TapToBeginLabel.gradientTop = new Color(0.86f,1.0f,0.0f,1.0f);
				TapToBeginLabel.gradientBottom = new Color(1.0f,0.76f,0.0f,1.0f);	
				IngameMissionBrief.collider.enabled = true;
				break;
			}
			case 2: //ORANGE MISSIONS
			{
				MissionTitle.text = "Police Chase";
				MissionTitle.gradientTop = new Color(0.0f,0.7f,0.0f,1.0f);
				MissionTitle.gradientBottom = new Color(0.0f,0.55f,0.0f,1.0f);
				MissionDescription.text =  "Chase a criminal and try stop them with any means nessesary!";
				
				TapToBeginIcon.spriteName = "1427388608_key"; //key
				TapToBeginLabel.text = "Tap here to begin";
				TapToBeginLabel.gradientTop = new Color(0.86f,1.0f,0.0f,1.0f);
				TapToBeginLabel.gradientBottom = new Color(1.0f,0.76f,0.0f,1.0f);	
				IngameMissionBrief.collider.enabled = true;
				break;
			}
		}
	}

	/// <summary>
	/// Also called from PlayerStartsMission and PlayerEndMission, to clear the zone state and tween
	/// the brief away.
	/// </summary>
	public void PlayerExitedZone()
	{
		IsPlayerInZone = false;
		PlayerInZoneID = -1;
		IngameMissionBriefTween.PlayReverse();
	}

	/// <summary>
	/// Without an explicit ID, starts the mission of the zone the player is standing in. It does
	/// nothing when the player is in no zone. The mission setup itself happens on the next Update.
	/// </summary>
	public void PlayerStartsMission(int MissionID = -1) //each zone type has diffrernt game
	{
		if(PlayerInZoneID < 0)
			return;

		if(MissionID < 0)
			MissionID = PlayerInZoneID;

		// Clears the end latch from the previous mission, so Update ticks again and
		// PlayerEndMission can fire once more.
		MissionEndState = false;

		HideMissionZones();

		PlayerInMission = true;
		PlayerInMissionID = MissionID;
		RemTimeLabel.gameObject.SetActive(true);

		PlayerExitedZone();
	}

	public void ShowCurMissionHelp ()
	{
		int CurMissionType = MissionZones[PlayerInMissionID].ZoneType;
		HelpScreenManager.Instance.SetAfterAdvert(true,CurMissionType==1?"Emergency Call":"Police Chase",CurMissionType==1?"Follow the green GPS line on your minimap to drive to your destination within the time limit!":"There's a criminal on the loose! Your GPS will show you where the criminal vehicle is, try and stop them with any means possible either bash them or block them against a wall.",false);
	}

	/// <summary>
	/// Ends the running mission exactly once. It updates counters, shows or skips the result
	/// screen, pays out and logs by mission type, and resets that type's state. With ShowEndScreen
	/// false, zones return immediately instead of waiting for ClosePassFail.
	/// </summary>
	public void PlayerEndMission(bool DidPass, string FailReason = null, bool ShowEndScreen = true)
	{
		if(MissionEndState==true) //already passed or failed, it counts once however the player leaves
			return;
		// When the help manager's end screen is already up, the pass/fail screen is skipped as
		// well.
		if(ShowEndScreen==true && HelpScreenManager.Instance.EndScreen.activeInHierarchy)
			ShowEndScreen = false;

		TotalAttemptedMissions += 1;
		if(DidPass==true) //only inc with passes
		{
			//general goals
			PropertyManager.Instance.IncMissionsPassedWithoutFail();
			PropertyManager.Instance.IncTotalMissionsCompleted();
		}
		else
		{
			//general goals
			PropertyManager.Instance.ResetMissionsPassedWithoutFail();
		}

		PropertyManager.Instance.IncTotalMissionsAttempted();
		AdMob_Manager.Instance.showInterstitial(false);
		MissionEndState = true;

		PlayerExitedZone();
		GPSManager.Instance.DisableGPS();
		// ShowPassFail must run before the per-type reset below, because it reads the distance,
		// remaining time, chase time and star requirement that the reset clears.
		if(ShowEndScreen==true)
			ShowPassFail(DidPass,FailReason);
		else
		{
			if(PassFailScreen.activeInHierarchy)
			{
				PassFailScreen.SetActive(false); //force off
			}
				
		}

		switch(MissionZones[PlayerInMissionID].ZoneType)
		{
			case 1: //END TRANSPORT MISION GOALS
			{
				if(DidPass)
				{
					PropertyManager.Instance.IncTotalGreenMissionsCompleted();
					// The term (5 - (5 - star)) equals star, so the reward is (1 + star) ×
					// distance / 3 + remaining time × star. Example: distance 400, 20 s left, 3
					// stars gives 133.3 + 60 + 400 ≈ 593 credits. ShowPassFail repeats this
					// formula, so the two must change together.
					CreditsManager.Instance.AddCredits(Mathf.RoundToInt(TM_CurMissionDistance/3f + TM_CurMissionRemTime * TM_CurMissionStarReq + (5 - (5 - TM_CurMissionStarReq)) * (TM_CurMissionDistance/3f)));
					//this is added so the graphs and data becomes accusate for lazy/skilled players
					float ActualTime = 10 + TM_CurMissionDistance * TM_SecondPerDistance - TM_CurMissionRemTime;
					string GATime = ActualTime < 10 ? "< 10" : ActualTime < 20 ? "< 20" : ActualTime < 30 ? "< 30" : ActualTime < 40 ? "< 40" : ActualTime < 50 ? "< 50" : ActualTime < 60 ? "< 60" : ActualTime < 70 ? "< 70" : ActualTime < 80 ? "< 80" : ActualTime < 90 ? "< 90" : ActualTime < 100 ? "< 100" : ActualTime < 110 ? "< 110" : ActualTime < 120 ? "< 120" : ActualTime < 130 ? "< 130" : ActualTime < 140 ? "< 140" : ActualTime < 150 ? "< 150" : ActualTime < 160 ? "< 160" : ActualTime < 170 ? "< 170" : ActualTime < 180 ? "< 180" : ActualTime < 220 ? "< 220" : ActualTime < 260 ? "< 260" : ActualTime < 300 ? "< 300" : ActualTime < 340 ? "< 340" : ActualTime < 380 ? "< 380" : "> 380";
					GoogleAnalytics.Instance.LogEvent("Mission Completion Time (Green Missions)",GATime,string.Empty,0);

					GoogleAnalytics.Instance.LogEvent("Mission Passes","Green Mission (Star Rating: " + TM_CurMissionStarReq + ")","Vehicle Speed: " + ((VehicleSetupManager.Instance.GetMaxSpeedMultiplier() - 1.0f) * 100.0f).ToString() + "%",0); //vehicle speed boost
				}
				else
				{
					GoogleAnalytics.Instance.LogEvent("Mission Fails","Green Mission (Star Rating: " + TM_CurMissionStarReq + ")","Reason: " + FailReason,0);
				}

				GoogleAnalytics.Instance.LogEvent("Mission End (Green Missions)",DidPass?"Passed":"Failed","CLIENT_ID",0);

				TM_CurMissionHasDoneInitialSetup = false;
				TM_CurMissionDistance = 0f;
				TM_CurMissionRemTime = 0f;
				TM_CurMissionTargetID = -1;
				TM_CurMissionStarReq = 0;

				//remove mission time bar
				TimerBarTween.PlayReverse();
				TimerBar.SetActive(false);
				break;
			}
			case 2: //END CHASE MISION GOALS
			{
				if(DidPass)
				{
					PropertyManager.Instance.IncTotalOrangeMissionsCompleted();
					// Base reward plus star × 2000 × the unused share of 180 s. Example: base 750,
					// 2 stars, 90 s chased gives 750 + 2 × 2000 × 0.5 = 2750. ShowPassFail repeats
					// this formula.
					CreditsManager.Instance.AddCredits(Mathf.RoundToInt(CM_BaseReward + CM_CurMissionStarReq * (CM_ChaseRewardVal * ((CM_MaxTimeChased - Mathf.Clamp(CM_TotalTimeChased,0,CM_MaxTimeChased))/CM_MaxTimeChased)) ));
					//post done plyer wins
					PropertyManager.Instance.TrySetNewLowMissionTime(CM_TotalTimeChased);	//fastest mission time, used for achievements

					//achievements
					if(CM_TotalTimeChased <= 120) //While getting away
					{
						PropertyManager.Instance.UnlockAchievement(0);//Cojones Of Steel
					}
					if(CM_TotalTimeChased <= 90)
					{
						PropertyManager.Instance.UnlockAchievement(5);//Give it all your got!
					}
					if(CM_TotalTimeChased <= 60)
					{
						PropertyManager.Instance.UnlockAchievement(10);//Oh, it’s you, back so soon?
					}
					if(CM_TotalTimeChased <= 45)
					{
						PropertyManager.Instance.UnlockAchievement(13);//Time is not your ally
					}
					if(CM_TotalTimeChased <= 30)
					{
						PropertyManager.Instance.UnlockAchievement(22);//Chase me ladies!
					}
					float ActualTime = CM_TotalTimeChased;
					string GATime = ActualTime < 10 ? "< 10" : ActualTime < 20 ? "< 20" : ActualTime < 30 ? "< 30" : ActualTime < 40 ? "< 40" : ActualTime < 50 ? "< 50" : ActualTime < 60 ? "< 60" : ActualTime < 70 ? "< 70" : ActualTime < 80 ? "< 80" : ActualTime < 90 ? "< 90" : ActualTime < 100 ? "< 100" : ActualTime < 110 ? "< 110" : ActualTime < 120 ? "< 120" : ActualTime < 130 ? "< 130" : ActualTime < 140 ? "< 140" : ActualTime < 150 ? "< 150" : ActualTime < 160 ? "< 160" : ActualTime < 170 ? "< 170" : ActualTime < 180 ? "< 180" : ActualTime < 220 ? "< 220" : ActualTime < 260 ? "< 260" : ActualTime < 300 ? "< 300" : ActualTime < 340 ? "< 340" : ActualTime < 380 ? "< 380" : "> 380";
					GoogleAnalytics.Instance.LogEvent("Mission Completion Time (Orange Missions)",GATime,string.Empty,0);
					GoogleAnalytics.Instance.LogEvent("Mission Passes","Orange Mission (Star Rating: " + CM_CurMissionStarReq + ")","Vehicle Speed: " + ((VehicleSetupManager.Instance.GetMaxSpeedMultiplier() - 1.0f) * 100.0f).ToString() + "%",0); //vehicle speed boost
				}
				else
				{
					GoogleAnalytics.Instance.LogEvent("Mission Fails","Orange Mission (Star Rating: " + CM_CurMissionStarReq + ")","Reason: " + FailReason,0);
				}

				GoogleAnalytics.Instance.LogEvent("Mission End (Orange Missions)",DidPass?"Passed":"Failed","CLIENT_ID",0); //all good
	
				// CM_BaseReward and CM_MetersDrivenBefore are not cleared here. The next chase
				// setup overwrites them.
				CM_CurMissionHasDoneInitialSetup = false;
				
				CM_TotalTimeChased = 0f;

				CM_CurMissionStarReq = 0;

				//remove red license health and progress
				AIHealthBarTween.PlayReverse();
				AIDistanceBarTween.PlayReverse();
				AIHealthBar.SetActive(false);
				AIDistanceBar.SetActive(false);
				break;
			}
		}

		RemTimeLabel.gameObject.SetActive(false);

		// With no result screen, nothing will call ClosePassFail, so the mission state is cleared
		// and the zones redealt here.
		if(ShowEndScreen==false) //force back to normal for restart instead of fail/pass
		{
			PlayerInMission = false;
			PlayerInMissionID = 0;
			ShowMissionZones();
		}
	}


	/// <summary>
	/// Fills the result screen from the current mission's fields. ClickLockTimer restarts at zero
	/// so ClosePassFail ignores taps for half a second.
	/// </summary>
	public void ShowPassFail(bool DidPass, string FailReason = null)
	{
		ClickLockTimer = 0;

		PassFailScreen.SetActive(true);

		if(DidPass==false)
			HelpScreenManager.Instance.SetAfterAdvert(true,"Mission Failed!",FailReason,false); //ads

		PassFailStateTitle.gradientTop = DidPass ? new Color(0.0f,1.0f,0.17f,1.0f) : new Color(1.0f,0,0,1.0f); //green or red
		PassFailStateTitle.gradientBottom = DidPass ? new Color(0.1f,0.65f,0.02f,1.0f) : new Color(0.65f,0.02f,0.02f,1.0f); //green or red
		PassFailStateTitle.text = DidPass ? "Mission Passed ("  + (MissionZones[PlayerInMissionID].ZoneType == 1 ? "Emergency Call" : "Police Chase") + ")" : "Mission Failed ("  + (MissionZones[PlayerInMissionID].ZoneType == 1 ? "Emergency Call" : "Police Chase") + ")";
		PassFailExtraTimeTitle.text = MissionZones[PlayerInMissionID].ZoneType == 1 ? "Extra time remaining" : "Persuit time";
		// For transport it shows the time left, clamped to 00:00 once it is used up. For a chase
		// it shows the time spent chasing.
		PassFailExtraTimeValue.text = MissionZones[PlayerInMissionID].ZoneType == 1 ? TM_CurMissionRemTime > 0 ? Mathf.Floor(TM_CurMissionRemTime / 60).ToString("00") + ":" + Mathf.Floor(TM_CurMissionRemTime % 60).ToString("00") : "00:00" : Mathf.Floor(CM_TotalTimeChased / 60).ToString("00") + ":" + Mathf.Floor(CM_TotalTimeChased % 60).ToString("00");
		PassFailDistanceValue.text = MissionZones[PlayerInMissionID].ZoneType == 1 ? Mathf.RoundToInt(TM_CurMissionDistance).ToString() + "m" : Mathf.RoundToInt(PropertyManager.Instance.TotalMetersDriven - CM_MetersDrivenBefore).ToString() + "m";

		// Stars up to the requirement are opaque and the rest dimmed. Example: a requirement of 3
		// across 5 sprites shows three full stars and two at 0.3 alpha.
		if(MissionZones[PlayerInMissionID].ZoneType == 1) //green
			for(int i = 0; i < PassFailStars.Count; i++)
				PassFailStars[i].alpha = TM_CurMissionStarReq >= i + 1 ? 1.0f : 0.3f;
		else //red/orange
			for(int i = 0; i < PassFailStars.Count; i++)
				PassFailStars[i].alpha = CM_CurMissionStarReq >= i + 1 ? 1.0f : 0.3f;

		if(MissionZones[PlayerInMissionID].ZoneType == 1) //green
			PassFailReward.text = DidPass ? Mathf.RoundToInt(TM_CurMissionDistance/3f + TM_CurMissionRemTime * TM_CurMissionStarReq + (5 - (5 - TM_CurMissionStarReq)) * (TM_CurMissionDistance/3f)).ToString("n0") + " cr" : "0 cr"; //will be added to credits by then and shown in upgrades both fail states = 0
		else //red/orange
			PassFailReward.text = DidPass ? Mathf.RoundToInt(CM_BaseReward + CM_CurMissionStarReq * (CM_ChaseRewardVal * ((CM_MaxTimeChased - Mathf.Clamp(CM_TotalTimeChased,0,CM_MaxTimeChased))/CM_MaxTimeChased)) ).ToString("n0") + " cr" : "0 cr"; //will be added to credits by then and shown in upgrades both fail states = 0
	}

	/// <summary>
	/// Closes the result screen only after at least 0.5 s. Then it clears the mission state and
	/// redeals the zones.
	/// </summary>
	public void ClosePassFail()
	{
		if(ClickLockTimer < 0.5f)
			return;
		
		PlayerInMission = false;
		PlayerInMissionID = 0;
		ShowMissionZones();
		PassFailScreen.SetActive(false);
	}
}
