/*
 * Drives an AI car by reading a NavMeshAgent's desired velocity and turning it into motor,
 * steering and handbrake inputs for a CarControl. FleePlayer is the only behaviour with logic: it
 * takes random waypoints from TrafficManager, scales throttle by distance to the player, casts ten
 * rays forward and back to decide between braking and reversing, and shows smoke or fire as health
 * falls. The Set methods only clamp values into private fields, and UpdateCarController copies
 * them to CarControl at the end of Update unless an early return skips it. A chase car (AIID below
 * zero) destroys itself once it is wrecked or no longer needed.
 */
using UnityEngine;

public class AIHandler : MonoBehaviour {
/// <summary>
/// In FleePlayer the agent does not move the car; it is given the car's position and supplies the
/// steering direction and desired speed.
/// </summary>
public NavMeshAgent NavAgent;
public AITypes AIBehaviour;
/// <summary>
/// Only FleePlayer runs code in Update; the other cases leave the last inputs as they were, and
/// those are forwarded again.
/// </summary>
public enum AITypes
{
    ChasePlayer,
    FleePlayer,
    SequencePath,
    RandomPath
}

private int _GroupID;
public int GroupID
{
    get{return _GroupID;}
    set{_GroupID = value;}
}

/// <summary>
/// Passed together with GroupID and AIID to TrafficManager.GetRandomWaypoint whenever a new flee
/// target is needed.
/// </summary>
private int _LastWaypointIID;
public int LastWaypointIID
{
    get{return _LastWaypointIID;}
    set{_LastWaypointIID = value;}
}

private int _AIID = -1; // the traffic pool's index, set by TrafficManager; -1 for a chase car
public int AIID
{
    get{return _AIID;}
    set{_AIID = value;}
}

public CarControl CarControlScript;
public CarDamage CarDamageScript;

private float AccelerationVal;
private float HandbrakeVal;
private float CurSteerVal;
private int GearVal; 
private bool IsReversing;
/// <summary>
/// Seconds spent driving forward since the last reverse; it goes back to zero while reversing.
/// </summary>
private float LastReverseTime;
/// <summary>
/// Seconds spent reversing; it goes back to zero while driving forward, and 2 seconds of it can end
/// a reverse once nothing blocks.
/// </summary>
private float ExtraReverseTime;
/// <summary>
/// Builds up while forward rays hit a city obstacle; from 0.5 onward the front counts as blocked.
/// </summary>
private float CheckFrontBlockTime;
/// <summary>
/// Once above zero it keeps the blocked-handling branch running in later frames, even with clear
/// rays, until a reverse ends and resets it.
/// </summary>
private float WaitForBlockToClearTime;
private int TotalPointsVisited;

private bool _HasCompletedPathing;
public bool HasCompletedPathing
{
    get{return _HasCompletedPathing;}
    set{_HasCompletedPathing = value;}
}
private bool _IsVehicleDestroyed;
public bool IsVehicleDestroyed
{
    get{return _IsVehicleDestroyed;}
    set{_IsVehicleDestroyed = value;}
}
/// <summary>
/// Time spent boxed in with the player's car among the blockers; at 2 seconds the car is marked
/// destroyed.
/// </summary>
private float CarStoppedTimer;
/// <summary>
/// Set the first time the player comes within 300 units; the 500 unit escape check applies only
/// after that.
/// </summary>
private bool ChaseStarted;
/// <summary>
/// Stops or resumes the agent's movement along its path.
/// </summary>
void ToggleAIBrain(bool Enabled)
{
    if(Enabled)
    {
    NavAgent.Resume();
    }
    else
    {
    NavAgent.Stop();
    }
}

/// <summary>
/// Its health drives the smoke and fire thresholds; CarDamageScript supplies the percentage for the
/// health bar.
/// </summary>
public CarDamage SelfDamage;
/// <summary>
/// Base throttle scale: divided by 3 when the player is 150 units or more away and doubled within
/// 25 units.
/// </summary>
public float AccelerationMultiplier = 1;
public GameObject FireParticles;
public GameObject SmokeParticles;
private bool FireActive;
private bool SmokeActive;

public float GetDamagePercentage()
{
    // Fraction of health left, e.g. 40 of 100 gives 0.4, which is the 0 to 1 range the health bar
    // expects.
    return CarDamageScript.GetCurHealth()/CarDamageScript.GetMaxHealth();
}

public void OnDamageTaken()
{
    MissionManager.Instance.AIDamageBar.UpdateValues(GetDamagePercentage());
}

/// <summary>
/// Recorded in OnEnable; RecoverVehicle puts the car back to this pose.
/// </summary>
private Vector3 InitialPosition;
private Quaternion InitialRotation;
/// <summary>
/// Zero means there is no flee target yet, so the first FleePlayer frame picks a waypoint.
/// </summary>
private Vector3 StoredDestination = Vector3.zero;

/// <summary>
/// Resets the per-run state every time the car is enabled, so a reused car starts fresh and
/// remembers its spawn pose for recovery.
/// </summary>
void OnEnable()
{
    TotalPointsVisited = 0;
    WaitForBlockToClearTime = 0;
    IsReversing = false;
    LastReverseTime = 0f;
    ExtraReverseTime = 0f;
    StoredDestination = Vector3.zero;
        CarStoppedTimer = 0f;
        ChaseStarted = false;
        InitialPosition = transform.position;
        InitialRotation = transform.rotation;
}

/// <summary>
/// Shows a notice, logs the rounded X and Z to analytics, then always restores the spawn rotation,
/// and the position only when asked.
/// </summary>
private void RecoverVehicle(bool ResetPosition = false)
{
    HelpScreenManager.Instance.SetAfterAdvert(true,"They're out of bounds!","The criminal went out of bounds! Don't worry we've sorted him out, your GPS is tracking his new position now!");
    GoogleAnalytics.Instance.LogEvent("AI Out of bounds","X: "+Mathf.RoundToInt(transform.position.x).ToString()+", Z: X: "+Mathf.RoundToInt(transform.position.z).ToString());

    if(ResetPosition)
        transform.position = InitialPosition;
    transform.rotation = InitialRotation;
}

void Update()
{
    // Dropping to y = -10 or below counts as leaving the map, so the car goes back to its spawn
    // point.
    if(transform.position.y <= -10)
    {
        RecoverVehicle(true);
    }

    // Nothing is driven while the player is out of a vehicle or this object is inactive.
    if(!VehicleSetupManager.Instance.IsDrivingVehicle || !gameObject.activeInHierarchy)
    {
        // If a chase car is destroyed by the player or not needed anymore, remove it from the map; traffic stays in TrafficManager's pool.
        if(AIID < 0 && (IsVehicleDestroyed || !MissionManager.Instance.PlayerInMission))
        {
            MissionManager.Instance.AIVehicle = null;
            Destroy(gameObject);
        }
        return;
    }

    // A chase car that is wrecked, replaced as the mission's AI vehicle, or outside a mission is
    // removed only once the player is 200 units or more away; Destroy takes effect after this
    // frame, so the rest of Update still runs.
    if(AIID < 0 && (IsVehicleDestroyed || MissionManager.Instance.AIVehicle != gameObject || !MissionManager.Instance.PlayerInMission))
    {
        if(Vector3.Distance(VehicleSetupManager.Instance.GetVehiclePosition(),transform.position) >= 200)
        {
            Destroy(gameObject);
        }
    }

    switch(AIBehaviour)
    {
        case AITypes.ChasePlayer:
            // Go towards player:
            StoredDestination = VehicleSetupManager.Instance.GetVehiclePosition();
        break;  

        case AITypes.FleePlayer:
        float CarMultiplier = AccelerationMultiplier;

        // A new waypoint is picked when the car is within 25 units of the current one or has none;
        // that frame returns before any inputs reach CarControl.
        if(Vector3.Distance(StoredDestination,transform.position) <= 25 || StoredDestination == Vector3.zero)
        {
            TotalPointsVisited += 1;

            StoredDestination = TrafficManager.Instance.GetRandomWaypoint(GroupID,LastWaypointIID,AIID);

            NavAgent.SetDestination(StoredDestination);

            return;
        }
        else
        {
            Vector3 PlayerPosition = VehicleSetupManager.Instance.GetVehiclePosition();

            // The flee ends when the player first comes within 300 units and then falls 500 or
            // more behind, which sets HasCompletedPathing.
            if(ChaseStarted)
            {
                if(Vector3.Distance(transform.position,PlayerPosition) >= 500)
                {
                    HasCompletedPathing = true;
                }
            }
            else
            {
                if(Vector3.Distance(transform.position,PlayerPosition) <= 300)
                {
                    ChaseStarted = true;
                }
            }

            // Slow down when the player is far away, speed up when the player is close.
            if(Vector3.Distance(transform.position,PlayerPosition) >= 150)
            {
                // With a multiplier of 1.5 this gives 0.5 at 150 units or more and 3 within 25
                // units, and it stays 1.5 in between.
                CarMultiplier = AccelerationMultiplier/3;
            }
            else if(Vector3.Distance(transform.position,PlayerPosition) <= 25)
            {
                CarMultiplier = AccelerationMultiplier*2;
            }

            // Destroyed Self:
            float HealthPercentage = SelfDamage.GetCurHealth()/SelfDamage.GetMaxHealth();

            // Smoke shows below 30% health and gives way to fire below 5%; at zero health the car
            // is marked destroyed and its agent stopped.
            if(HealthPercentage <= 0.3f)
            {
                if(HealthPercentage < 0.3f && !SmokeActive && !FireActive)
                {
                    SmokeActive = true;
                    SmokeParticles.SetActive(true);
                }

                if(HealthPercentage < 0.05f && !FireActive)
                {
                    FireActive = true;
                    FireParticles.SetActive(true);

                    SmokeActive = false;
                    SmokeParticles.SetActive(false);
                }

                if(HealthPercentage <= 0f)
                {
                    IsVehicleDestroyed = true;
                    ToggleAIBrain(false);
                }
            }
            else
            {
                if(FireActive)
                {
                    FireParticles.SetActive(false);
                }

                if(SmokeActive)
                {
                    SmokeParticles.SetActive(false);
                }
            }

            // The agent may not move or turn the transform; it is only told where the physics body
            // is, so its desired velocity starts from the real car.
            NavAgent.updatePosition = false;
            NavAgent.updateRotation = false;
            NavAgent.nextPosition = transform.position;

            NavMeshHit NavHit;
            RaycastHit HitData;
            // Ten hits, one for each ray: indices 0 to 4 look forward and 5 to 9 look backward.
            RaycastHit[] AOData = new RaycastHit[10];

            bool CheckFrontBlock = false;
            bool ShouldHandbrake = false;
            bool FrontBlocked = false;
            bool BackBlocked = false;
            bool PerformAhead = false;

            Vector3 TargetLocalVelocity = Vector3.zero;
            float DesiredSteering = 0;
            float Acceleration = 0;

            // Determine AI Obstacle Box:
                Vector3[] FrontAOStart = new Vector3[10];
                // Origins sit half a unit up, at the centre, 0.3 to either side and 0.65 to either
                // side; entries 5 to 9 repeat 0 to 4.
                FrontAOStart[0] = transform.position + transform.up * 0.5f;
                FrontAOStart[1] = transform.position + transform.up * 0.5f-transform.right * 0.3f;
                FrontAOStart[2] = transform.position + transform.up * 0.5f+transform.right * 0.3f;
                FrontAOStart[3] = transform.position + transform.up * 0.5f-transform.right * 0.65f;
                FrontAOStart[4] = transform.position + transform.up * 0.5f+transform.right * 0.65f;

                FrontAOStart[5] = transform.position + transform.up * 0.5f;
                FrontAOStart[6] = transform.position + transform.up * 0.5f-transform.right * 0.3f;
                FrontAOStart[7] = transform.position + transform.up * 0.5f+transform.right * 0.3f;
                FrontAOStart[8] = transform.position + transform.up * 0.5f-transform.right * 0.65f;
                FrontAOStart[9] = transform.position + transform.up * 0.5f+transform.right * 0.65f;

                Vector3[] FrontAOEnd = new Vector3[10];

                // The ray direction is start minus end, so these entries, ending behind the car,
                // cast forward, and the entries ending ahead cast backward, each 10 units long.
                FrontAOEnd[0] = FrontAOStart[0] + -transform.forward*10;
                FrontAOEnd[1] = FrontAOStart[1] + -transform.forward*10;
                FrontAOEnd[2] = FrontAOStart[2] + -transform.forward*10;
                FrontAOEnd[3] = FrontAOStart[3] + -transform.forward*10;
                FrontAOEnd[4] = FrontAOStart[4] + -transform.forward*10;

                FrontAOEnd[5] = FrontAOStart[5] + transform.forward*10;
                FrontAOEnd[6] = FrontAOStart[6] + transform.forward*10;
                FrontAOEnd[7] = FrontAOStart[7] + transform.forward*10;
                FrontAOEnd[8] = FrontAOStart[8] + transform.forward*10;
                FrontAOEnd[9] = FrontAOStart[9] + transform.forward*10;

            for (int i = 0; i < AOData.Length; i++)
            {
                if(Physics.Raycast(FrontAOStart[i],(FrontAOStart[i] - FrontAOEnd[i]).normalized,out AOData[i],10))
                {
                    if(AOData[i].collider.CompareTag("CityObstacles"))
                    {
                        // A forward ray hits a city obstacle. In the first second of driving
                        // forward, counting from the last reverse or from enabling, only hits
                        // within 5 units count; after that any hit within 10 counts. Each hitting
                        // ray adds a frame's time, so three rays hitting reach 0.5 about three
                        // times faster.
                        if(i <= 4)
                        {
                        if(LastReverseTime <= 1)
                        {
                            // Going forward.
                            if(AOData[i].distance <= 5)
                            {
                                ShouldHandbrake = true;

                                if(CheckFrontBlockTime >= 0.5f)
                                {
                                    CheckFrontBlock = true;
                                }
                                else
                                {
                                    CheckFrontBlockTime += Time.deltaTime;
                                }
                            }
                        }
                        else
                        {
                            ShouldHandbrake = true;

                            if(CheckFrontBlockTime >= 0.5f)
                            {
                                CheckFrontBlock = true;
                            }
                            else
                            {
                                CheckFrontBlockTime += Time.deltaTime;
                            }
                        }
                        }

                        // Rear rays hitting within 5 units mark the back as blocked and brake.
                        if(i >= 5)
                        {
                            if(AOData[i].distance <= 5)
                            {
                                ShouldHandbrake = true;
                                BackBlocked = true;
                            }
                        }
                    }
                    else if(AOData[i].collider.CompareTag("Player"))
                    {
                        if(AOData[i].distance <= 5)
                        {
                            if(i <= 2)
                            {
                                FrontBlocked = true;
                            }

                            if(i >= 3)
                            {
                                PerformAhead = true;
                            }

                        ShouldHandbrake = true;
                        }
                    }
                }
            }

            // Blocked ahead with a clear back starts a reverse without handbrake. Blocked both
            // ways holds still, and the stop timer runs only when the player's car is involved.
            // Clear ahead but blocked behind, or PerformAhead set, drives forward again. Otherwise
            // a reverse ends only after 2 seconds of reversing.
            if(ShouldHandbrake || WaitForBlockToClearTime > 0)
            {
                 // This keeps growing every frame until a reverse ends and resets it, so the
                 // branch stays active after the rays clear.
                 WaitForBlockToClearTime += Time.deltaTime;

                if(CheckFrontBlock || FrontBlocked)
                {
                    if(BackBlocked || PerformAhead)
                    {
                        if(FrontBlocked || PerformAhead)
                        {
                            CarStoppedTimer += Time.deltaTime;
                        }
                        IsReversing = false;
                    }
                    else
                    {
                        IsReversing = true;
                        ShouldHandbrake = false;
                        CarStoppedTimer = 0f;
                    }
                }
                else
                {
                    if(BackBlocked || PerformAhead)
                    {
                        IsReversing = false;
                        ShouldHandbrake = false;
                        CarStoppedTimer = 0f;
                        CheckFrontBlockTime = 0;
                    }
                    else
                    {
                        if(ExtraReverseTime >= 2)
                        {
                            IsReversing = false;
                            CheckFrontBlockTime = 0;
                            WaitForBlockToClearTime = 0;
                            CarStoppedTimer = 0f;
                        }
                    }
                }
            }

            // Two seconds boxed in counts as a wreck: the car is marked destroyed and its agent is
            // stopped.
            if(CarStoppedTimer >= 2f)
            {
                IsVehicleDestroyed = true;
                ToggleAIBrain(false);
            }

                // Ground is valid only if the downward ray hits an object tagged Road; a miss
                // leaves it false as well.
                bool ValidGround = false;

                        if(Physics.Raycast(NavAgent.transform.position,-Vector3.up,out HitData))
                        {
                            if(HitData.collider.gameObject.CompareTag("Road"))
                            {
                                ValidGround = true;
                            }
                            else
                            {
                                ValidGround = false;
                            }
                        }

            if(!ValidGround)
            {
                // Off road, the car steers toward the nearest navmesh edge: the wrapped yaw
                // difference is doubled and divided by 360, so 45° off gives 0.25.
                if(NavAgent.FindClosestEdge(out NavHit))
                {
                    // Get the closest known navmesh edge to the position.
                    DesiredSteering = (EulerAnglesBetween(transform.rotation,Quaternion.LookRotation(NavHit.position - transform.position)).y*2)/360;
                }
            }
            else
            {
                // If following the destination, standard steering.
                TargetLocalVelocity = Quaternion.Inverse(transform.rotation) * NavAgent.desiredVelocity;
                // The desired velocity's angle in the car's frame, divided by 360: a target 90° to
                // the right gives 0.25, and straight behind gives 0.5.
                DesiredSteering = (Mathf.Atan2(TargetLocalVelocity.x, TargetLocalVelocity.z) * Mathf.Rad2Deg) / 360;
            }

            if(!IsVehicleDestroyed && VehicleSetupManager.Instance.isAIEnabled)
            {
                if(!IsReversing)
                {
                    LastReverseTime += Time.deltaTime;
                    ExtraReverseTime = 0f;

                    // Throttle drops as steering grows: desired speed times (1.1 minus the
                    // absolute steering), e.g. steering 0.25 gives speed × 0.85.
                    Acceleration = (NavAgent.desiredVelocity.magnitude*(1.1f - Mathf.Abs(DesiredSteering+DesiredSteering)/2));
                }
                else
                {
                    LastReverseTime = 0;
                    ExtraReverseTime += Time.deltaTime;

                    // Full agent speed backward, which after the division below becomes
                    // -CarMultiplier, clamped to -1.
                    Acceleration = -1 * NavAgent.speed;
                }
            }
            else
            {
                // A destroyed car, or one with AI turned off globally, coasts straight with the
                // handbrake on.
                Acceleration = 0;
                DesiredSteering = 0;
                IsReversing = false;

                ShouldHandbrake = true;
            }


            // Normalised by agent speed, scaled by the distance multiplier and clamped, e.g.
            // desired speed 8 of 10 at steering 0.25 gives 6.8 / 10 × 1 = 0.68.
            SetCarAcceleration(Mathf.Clamp((Acceleration/NavAgent.speed)*CarMultiplier,-1f,1f));

             // The length of the flat velocity is never negative, so its sign comes only from
             // IsReversing.
             float forwardSpeed = new Vector2(Vector3.Dot(rigidbody.velocity, transform.forward), Vector3.Dot(rigidbody.velocity, transform.right)).magnitude;
             if(IsReversing)
             {
                 forwardSpeed = -forwardSpeed;
             }
            

             // When reversing, both inner branches give -DesiredSteering, so the wheels turn the
             // other way and the rear swings toward the target.
             SetCarSteering(forwardSpeed >= 0.0f ? DesiredSteering : (DesiredSteering >= 0.0f) ? -DesiredSteering : Mathf.Abs(DesiredSteering));

             // At full lock while throttling at 10% or more, the handbrake is added.
             if(DesiredSteering >= 1 || DesiredSteering <= -1)
             {
                 if(ShouldHandbrake == false && Acceleration/NavAgent.speed >= 0.1f)
                 {
                    ShouldHandbrake = true;
                 }
             }
             

             SetCarHandbrake(ShouldHandbrake ? 1 : 0);
        }
        break;

        case AITypes.RandomPath:

        break;

        case AITypes.SequencePath:

        break;
    }

        UpdateCarController();
}

Vector3 EulerAnglesBetween(Quaternion from, Quaternion to)
{
    // returns a delta in degrees, where each component
    // is in the range of -180 .. 180 .
    Vector3 euler = to.eulerAngles - from.eulerAngles;
    // Each component is wrapped once, e.g. 350 - 10 = 340 becomes -20.
    if (euler.x > 180.0f)
        euler.x -= 360.0f;
    else if (euler.x < -180.0f)
        euler.x += 360.0f;
    if (euler.y > 180.0f)
        euler.y -= 360.0f;
    else if (euler.y < -180.0f)
        euler.y += 360.0f;
    if (euler.z > 180.0f)
        euler.z -= 360.0f;
    else if (euler.z < -180.0f)
        euler.z += 360.0f;
    return euler;
}

      public void UpdateCarController()
      {

             // Gear 1 is always selected; direction comes only from the sign of MotorInput.
             CarControlScript.GearInput = 1;

             CarControlScript.MotorInput = AccelerationVal;
            CarControlScript.SteerInput = CurSteerVal;

                if(CarControlScript.SteerInput <= 0.01f && CarControlScript.SteerInput >= -0.01f && CurSteerVal == 0)
                {
                    CarControlScript.SteerInput = 0;
                }

             CarControlScript.HandbrakeInput = HandbrakeVal;
      }

      /// <summary>
      /// Each setter only clamps into its field (throttle and steering -1 to 1, handbrake 0 to 1);
      /// nothing reaches the car until UpdateCarController runs.
      /// </summary>
      public void SetCarAcceleration(float InputVal)
      {
        AccelerationVal = Mathf.Clamp(InputVal,-1f,1f);
      }

      
      public void SetCarHandbrake(float InputVal)
      {
        HandbrakeVal = Mathf.Clamp(InputVal,0,1f);
      }

      
      public void SetCarSteering(float InputVal)
      {
        CurSteerVal = Mathf.Clamp(InputVal,-1f,1f);
      }
}
