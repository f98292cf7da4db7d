using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PreloadManager : MonoBehaviour
{
	#region Singleton
	public static PreloadManager Instance;
	private void Awake()
	{
		Instance = this;
	}
	#endregion
	
	//this is set if there was a preloaded level (used for loading menu manually)
	GameObject _LoadedMap;
	public GameObject LoadedMap
	{
		get
		{
			return _LoadedMap;
		}
		private set
		{
			_LoadedMap = value;
		}
	}
	
	//allow usage of debug scene
	public bool UseDebugFlatMap;

    public List<GameObject> PreloadObjects = new List<GameObject>();
	
	//used in bonus level loading screen to display correct progress
	int _CityPreloadID = -1;
	public int CityPreloadID
	{
		get
		{
			return _CityPreloadID;
		}
		set
		{
			_CityPreloadID = value;
		}
	}


	#region preloading

	//called when we're ready to load the next level
	public void StartPreloading()
	{
		StartCoroutine(HandleLoadOrder());
	}

	//this is the function that handles preloading and level loading
	IEnumerator HandleLoadOrder()
	{
		//set text now that we're loading
		LoadingOverlayManager.Instance.SetLoadingSubTitle("Preloading game assets..");

		//preload all our stuff now
		yield return StartCoroutine(Preload());

		//now load the city
		yield return StartCoroutine(LoadCity());
	}


	bool _IsMapReady;

	public bool IsMapReady
	{
		get
		{
			return _IsMapReady;
		}
		set
		{
			_IsMapReady = value;
		}
	}
	
	float PrevProg;


	//load city in additive mode
	IEnumerator LoadCity()
	{
		
		AsyncOperation LevelLoad = Application.LoadLevelAdditiveAsync(UseDebugFlatMap ? "FlatDebug" : "CityScene");
		
		while(!LevelLoad.isDone)
		{
			//move level load progress smoothly to the right of the bar
			PrevProg = Mathf.Lerp(PrevProg, LevelLoad.progress, Time.deltaTime);

			//update city preload progress
			if (CityPreloadID > 0)
			{
				
				//raise the background loading priority while the city loads
				if (Application.backgroundLoadingPriority != ThreadPriority.High)
					Application.backgroundLoadingPriority = ThreadPriority.High;


				LoadingOverlayManager.Instance.LoadingPercentCurAction[CityPreloadID - 1] = Mathf.RoundToInt(PrevProg * 100f);
			}
			//yield
			yield return null;
		}

		if (CityPreloadID > 0)
		{
			//reset priority
			Application.backgroundLoadingPriority = ThreadPriority.Normal;

			//force progress value to highest
			LoadingOverlayManager.Instance.LoadingPercentCurAction[CityPreloadID - 1] = 100;
		}

		IsMapReady = true;
	}
	
	//preloads objects by briefly activating each one
	IEnumerator Preload()
	{
		int PrevLoaded = LoadingOverlayManager.Instance.LoadingPercentCurAction.Count;
		
		//activate each object for one frame so its shaders and effects get warmed up
		for (int i = 0; i < PreloadObjects.Count; i++)
		{
			LoadingOverlayManager.Instance.LoadingPercentCurAction.Add(0);

			PreloadObjects[i].SetActive(true);
			yield return new WaitForEndOfFrame();
			PreloadObjects[i].SetActive(false);
			LoadingOverlayManager.Instance.LoadingPercentCurAction[i + PrevLoaded] = 100;
		}
	}

	

	#endregion
}
