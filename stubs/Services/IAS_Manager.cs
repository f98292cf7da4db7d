// Stand-in for the IAS cross-promotion banner plug-in (IAS_Manager): banner resets are printed as "[ias]" lines; no banners.
using UnityEngine;

public class IAS_Manager : MonoBehaviour
{
	public static IAS_Manager Instance;

	void Awake()
	{
		Instance = this;
	}

	public void ResetMainBanners()
	{
		EngineHost.Log.WriteLine("[ias] main banners reset");
	}

	public void ResetBackscreenBanners()
	{
		EngineHost.Log.WriteLine("[ias] backscreen banners reset");
	}
}
