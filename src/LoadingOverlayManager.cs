using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script is used to control the loading of content prior to play
/// Waits for a set timelimit (used for detailed loading for things like cars/cities/etc.)
/// </summary>
public class LoadingOverlayManager : MonoBehaviour
{
	public static LoadingOverlayManager Instance;
	
	public GameObject LoadingOverlay;		//Overlay that contains all loading screen
	public ShowCurrentLoading CurLoading;	//Current type of item being loaded
	public ShowLoadingPercent CurPercent;	//Percent loaded of current type
	bool		LoadingActive	{get;set;}	//Readout if loading is occurring
	
	List<int>	_LoadingPercentCurAction	= new List<int>();	//List that contains the loading percent value for all states of the game
	public List<int> LoadingPercentCurAction
	{
		get{return _LoadingPercentCurAction;}
		set{_LoadingPercentCurAction	= value;}
	}
	public bool	IsLoadingCity				{get;set;}	//Readout if the loading is for a city load
	float		ExtraWaitTime;							//Time to wait before going to next part of the game
	
	void Awake ()
	{
		Instance	= this;
	}
	
	void Update ()
	{
		if (!LoadingActive)
			return;
		
		//For each stage of loading, add the percent values together and then divide by the total number
		//to return the overall percent of loading
		int LoadingTotal	= 0;
		int TotalLoads		= LoadingPercentCurAction.Count;
		for (int i = 0; i < TotalLoads; i ++)
		{
			LoadingTotal	+= LoadingPercentCurAction[i];
		}
		
		LoadingTotal	/= TotalLoads;
		
		//Once complete, wait a small amount of time before switching screens and deactivating overlay
		CurPercent.SetPercent(LoadingTotal);
		if (LoadingTotal >= 100)
		{
			ExtraWaitTime	+= Time.deltaTime;
			
			if (ExtraWaitTime >= 0.5f)
			{
				SetLoadingState(false);
				
				if (!IsLoadingCity)
				{
					ScreenManager.Instance.SetScreen("RootMenu");
					VehicleSetupManager.Instance.SetCurrentVehicleActive(true, -1);
				}
				else
				{
					ScreenManager.Instance.SetScreen("MainGame");
					VehicleSetupManager.Instance.StartDrivingVehicle();
				}
			}
		}
	}
	
	//Set whether the overlay is active or not, and whether loading a city or car
	public void SetLoadingState (bool IsActive, bool LoadingCity = false)
	{
		if (IsActive)
			IsLoadingCity	= LoadingCity;
		
		LoadingOverlay.SetActive(IsActive);
		LoadingActive	= IsActive;
		ExtraWaitTime	= 0;
	}
	
	//Set the type of content being loaded
	public void SetLoadingSubTitle (string InString)
	{
		CurLoading.SetLabel(InString);
	}
}
