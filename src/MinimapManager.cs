using UnityEngine;
using System.Collections.Generic;

public class MinimapManager : MonoBehaviour
{
	public static MinimapManager Instance;
	
	public GameObject		IconTemplate;	//Marker template
	List<GameObject>	MissionMarkers	= new List<GameObject>();
	
	public float ZoomLevel	= 1.0f;		//Current zoom level
	
	void Awake ()
	{
		Instance	= this;
	}

	void Start ()
	{
		//Setup markers for mission zones
		for (int i = 0; i < MissionManager.Instance.MaxActiveRedZones + MissionManager.Instance.MaxActiveGreenZones + 
			MissionManager.Instance.MaxActiveOrangeZones; i ++)
		{
			MissionMarkers.Add(NGUITools.AddChild(this.gameObject,IconTemplate));
		}
	}
	
	void Update ()
	{
		//For each marker
		for (int m = 0; m < MissionMarkers.Count; m ++)
		{
			//Get distance of the marker from player vehicle
			float Distance	= Vector3.Distance(VehicleSetupManager.Instance.GetVehiclePosition(),
											   MissionManager.Instance.MissionZones[m].MissionZone.transform.position);
			
			//Is the marker inside the zoom/map range and is the player NOT in a mission?
			//If so, set active
			if (Distance <= (120 * ZoomLevel) && !MissionManager.Instance.PlayerInMission)
			{
				MissionMarkers[m].SetActive(true);
				Vector3 NormalizeRange = (MissionManager.Instance.MissionZones[m].MissionZone.transform.position - 
				                          VehicleSetupManager.Instance.GetVehiclePosition()).normalized;
				Vector2 MarkerPos = new Vector2((NormalizeRange * (Distance/ZoomLevel)).x, (NormalizeRange * (Distance/ZoomLevel)).z);
				
				//If rotating enabled, then we need to rotate markers around the map yaw only to keep
				//feeling of the marker being positioned perfectly with the terrain
				if (MinimapCamera.Instance.DoRotate)
				{
					//http://stackoverflow.com/a/3162732
					//Convert to Radians:
					//http://answers.unity3d.com/questions/116183/round-to-zero.html
					float s = Mathf.Sin( MinimapCamera.Instance.SelfCamera.transform.rotation.eulerAngles.y * Mathf.Deg2Rad );
					float c = Mathf.Cos( MinimapCamera.Instance.SelfCamera.transform.rotation.eulerAngles.y * Mathf.Deg2Rad );
					
					// rotate point
					float xnew = c * MarkerPos.x - s * MarkerPos.y;
					float ynew = s * MarkerPos.x + c * MarkerPos.y;
					
					MarkerPos.x = xnew;
					MarkerPos.y = ynew;
				}
				
				MissionMarkers[m].transform.localPosition	= MarkerPos;
				
				//Set sprite type for markers (dangerous, need start vehicle, start mission)
				switch (MissionManager.Instance.MissionZones[m].ZoneType)
				{
				case 0://Danger
					
					MissionMarkers[m].GetComponent<UISprite>().spriteName	= "1427390583_denied";
					
					break;
				
				case 1:	//Need start vehicle
					
					MissionMarkers[m].GetComponent<UISprite>().spriteName	= "1427489010_bolt";
					
					break;
				
				case 2:	//Start mission
					
					MissionMarkers[m].GetComponent<UISprite>().spriteName	= "1427488978_car";
					
					break;
				}
			}
			else
			{
				MissionMarkers[m].SetActive(false);
			}
		}
	}
	
	public void ZoomOut ()
	{
		if (ZoomLevel < 3)
			ZoomLevel	+= 0.5f;
	}
	
	public void ZoomIn ()
	{
		if (ZoomLevel > 0.5f)
			ZoomLevel	-= 0.5f;
	}
}
