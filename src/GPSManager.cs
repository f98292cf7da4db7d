/*
 * Draws a GPS route by placing a NavMeshAgent at the player's car and letting it plan a path to a
 * stored destination, copying the corners into a LineRenderer. SetDestination only stores the
 * target and clears the position and destination flags. Update then handles one setup step per
 * frame: it snaps the agent onto the navmesh near the car, sets the destination, and once a path
 * exists draws it and moves the agent to the car again. Nothing runs while the trail is disabled
 * or no vehicle is driven.
 */
using UnityEngine;
using System.Collections;

public class GPSManager : MonoBehaviour {

public static GPSManager Instance;

public NavMeshAgent Agent;
public LineRenderer GPSTrail;

private Vector3 StoredDest;
private bool DrawPathRequest;

public Material GPSMat;

private bool UseExactLocation;

private bool ValidPosition = true;
private bool ValidDestination = true;
private bool PathDrawn = true;

void Awake()
{
    Instance = this;
}

/// <summary>
/// Only IDs 1 and 2 change the emission colour; any other ID leaves it as it was.
/// </summary>
public void SetGPSColour(int CID)
{
    switch(CID)
    {
        case 1:
        GPSMat.SetColor("_EmisColor",new Color(0.11f,1f,0));
        break;

        case 2:
        GPSMat.SetColor("_EmisColor",new Color(1f,102f/255f,0));
        break;
    }
}

void Update()
{
    if(!VehicleSetupManager.Instance.IsDrivingVehicle)
        return;

    if(!GPSTrail.enabled)
        return;

    if(!ValidPosition)
    {
        NavMeshHit hit;
        // Searches within 500 units on area mask 1; if that fails the flag stays false and the
        // search runs again next frame.
        if (NavMesh.SamplePosition(VehicleSetupManager.Instance.GetVehiclePosition(), out hit, 500, 1))
        {
            ValidPosition = Agent.Warp(hit.position);
        }

        return;
    }

    if(!ValidDestination)
    {
        if(UseExactLocation)
            ValidDestination = Agent.SetDestination(StoredDest);
        else
        {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(StoredDest, out hit, 500, 1))
            {
                ValidDestination = Agent.SetDestination(hit.position);
            }
        }

        // Returning after each setup step means the first draw comes at least one frame later.
        return;
    }

    if(Agent.hasPath)
    {
        //Every waypoint on the path needs +10 to be on the minimap.
        NavMeshPath p = Agent.path;
        GPSTrail.SetVertexCount(p.corners.Length);
        for (int t = 0; t < p.corners.Length; t++) {
            GPSTrail.SetPosition(t, p.corners[t]+new Vector3(0,10,0));
        }

        // Width follows minimap zoom, e.g. 5 × 2 = 10 at zoom 2.
        GPSTrail.SetWidth(5*MinimapManager.Instance.ZoomLevel,5*MinimapManager.Instance.ZoomLevel);

        NavMeshHit hit;
        // Moving the agent to the car every frame keeps the start of the path at the car.
        if (NavMesh.SamplePosition(VehicleSetupManager.Instance.GetVehiclePosition(), out hit, 500, 1))
        {
            ValidPosition = Agent.Warp(hit.position);
        }

        if(DrawPathRequest == false)
        {
            DrawPathRequest = true;
            StartCoroutine(SetPathDrawn());
        }
    }
    else if(Agent.pathPending == false)
    {
        if(UseExactLocation)
            ValidDestination = Agent.SetDestination(StoredDest);
        else
        {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(StoredDest, out hit, 500, 1))
            {
                ValidDestination = Agent.SetDestination(hit.position);
            }
        }
    }
}

IEnumerator SetPathDrawn()
{
    yield return new WaitForEndOfFrame();
    PathDrawn = true;
} 

/// <summary>
/// With ForceRun false the call is ignored until the last route has been drawn; SetPathDrawn marks
/// that at the end of the frame of the first draw.
/// </summary>
public void SetDestination(Vector3 Dest,bool ForceRun = true, bool ExactLocation = false)
{
    if(!PathDrawn && !ForceRun)
        return;

    UseExactLocation = ExactLocation;
    PathDrawn = false;
    DrawPathRequest = false;

    StoredDest = Dest;

    GPSTrail.enabled = true;

    ValidPosition = false;
    ValidDestination = false;

    Agent.Resume();
}

/// <summary>
/// Hides the trail and stops the agent; the next SetDestination enables both again.
/// </summary>
public void DisableGPS()
{
    GPSTrail.enabled = false;
    Agent.Stop();
}

}
