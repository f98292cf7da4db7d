using UnityEngine;

/// <summary>
/// Class managing the properties of a mission zone
/// Decides the zone ID (star rank? etc.) and which
/// material to use with it
/// </summary>
public class MissionZoneData
{
	public GameObject	MissionZone;	//Gameobject version of zone
	public bool		IsActive;		//Readout of whether zone is active
	
	public int		ZoneType;	//ID of zone type
	public int		ZoneStarReq	= 1;	//Min. star requirement for zone
	
	Material[]	MatStore;		//Material store for zone
	Transform	VisualZoneMain;	//Object containing zone colour
	Transform	VisualZoneInfo;	//Object containing star count
	
	public MissionZoneData (GameObject inZone, bool inActive)
	{
		MissionZone		= inZone;
		IsActive		= inActive;
		
		VisualZoneMain	= MissionZone.transform.GetChild(0);
		VisualZoneInfo	= VisualZoneMain.GetChild(0);
		
		SetZoneActive(inActive);
	}
	
	public void UseAdditionalMats (bool DoUse)
	{
		VisualZoneInfo.gameObject.SetActive(DoUse);
	}
	
	public void SetZoneActive (bool SetActive, int ZoneID = -1, int StarReq = -1)
	{
		if (SetActive)
		{
			UseAdditionalMats(true);
			
			MatStore	= new Material[VisualZoneMain.renderer.materials.Length + VisualZoneInfo.renderer.materials.Length];
			for (int i = 0; i < VisualZoneMain.renderer.materials.Length + VisualZoneInfo.renderer.materials.Length; i ++)
			{
				MatStore[i]	= (i < VisualZoneMain.renderer.materials.Length ) ? VisualZoneMain.renderer.materials[i] : 
				VisualZoneInfo.renderer.materials[i - VisualZoneMain.renderer.materials.Length];
			}
			
			if (ZoneID >= 0)
			{
				switch (ZoneID)
				{
				case 0://Dangerous: Red
					MatStore[0]	= MissionManager.Instance.RedMissionMat;
					MatStore[3]	= MissionManager.Instance.NeedBetterVehMat;
					break;
				
				case 1://Need start vehicle: Green
					MatStore[0]	= MissionManager.Instance.GreenMissionMat;
					MatStore[3]	= MissionManager.Instance.StartMissionMat;
					break;
				
				case 2://Start mission: Orange
					MatStore[0]	= MissionManager.Instance.OrangeMissionMat;
					MatStore[3]	= MissionManager.Instance.StartMissionMat;
					break;
				
				case 99://Mission end/restart
					MatStore[0]	= MissionManager.Instance.GreenMissionMat;
					MatStore[3]	= MissionManager.Instance.FinishMissionMat;
					break;
				}
				
				ZoneType	= ZoneID;
			}
			
			if (StarReq >= 0)
			{
				switch (StarReq)
				{
				case 1:	//1 Star
					MatStore[2]	= MissionManager.Instance.StarNum1;
					break;
				case 2:	//2 Stars
					MatStore[2]	= MissionManager.Instance.StarNum2;
					break;
				case 3://3 Stars
					MatStore[2]	= MissionManager.Instance.StarNum3;
					break;
				case 4://4 Stars
					MatStore[2]	= MissionManager.Instance.StarNum4;
					break;
				case 5://5 Stars
					MatStore[2]	= MissionManager.Instance.StarNum5;
					break;
				}
				
				ZoneStarReq	= StarReq;
			}
			
			if (ZoneID >= 0 || StarReq >= 0)
			{
				Material[]	Mats1	= new Material[VisualZoneMain.renderer.materials.Length];
				Material[]	Mats2	= new Material[VisualZoneInfo.renderer.materials.Length];
				
				for (int i = 0; i < VisualZoneMain.renderer.materials.Length + VisualZoneInfo.renderer.materials.Length; i ++)
				{
					if (i < VisualZoneMain.renderer.materials.Length)
						Mats1[i]	= MatStore[i];
					else
						Mats2[i - VisualZoneMain.renderer.materials.Length]	= MatStore[i];
				}
				
				VisualZoneMain.renderer.materials	= Mats1;
				VisualZoneInfo.renderer.materials	= Mats2;
			}
		}
		
		IsActive	= SetActive;
		MissionZone.SetActive(SetActive);
	}
	
	public void RepositionZone (Vector3 Position)
	{
		MissionZone.transform.position	= Position + new Vector3(0,7,0);
	}
}
