// Stand-in for the AdMob plug-in (AdMob_Manager, AdmobAd): banner and interstitial state, printed as "[admob]" lines; no adverts.
using UnityEngine;

/// <summary>
/// Keeps banner and interstitial state: showing or hiding banners prints only on a change, and a
/// shown interstitial is ready once Update sees InterstitialReloadTime real-time seconds pass.
/// </summary>
public static class AdmobAd
{
	public enum BannerAdType { SmartBanner }
	public enum AdLayout { Bottom }
}

public class AdMob_Manager : MonoBehaviour
{
	public static AdMob_Manager Instance;
	/// <summary>Seconds after an interstitial is shown until the next one has loaded.</summary>
	public float InterstitialReloadTime = 30f;

	bool BannerLoaded, BannerVisible;
	bool InterstitialReady = true;
	float InterstitialLoadedAt;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if(!InterstitialReady && Time.realtimeSinceStartup >= InterstitialLoadedAt)
		{
			InterstitialReady = true;
			Print("interstitial loaded");
		}
	}

	static void Print(string Text)
	{
		EngineHost.Log.WriteLine("[admob] " + Text);
	}

	public bool isInterstitialReady
	{
		get { return InterstitialReady; }
	}

	public void loadBanner(AdmobAd.BannerAdType Type, AdmobAd.AdLayout Layout, bool Hidden)
	{
		BannerLoaded = true;
		BannerVisible = !Hidden;
		Print("banner loaded: " + Type + " at " + Layout + (Hidden ? ", hidden" : ", shown"));
	}

	public void showBanner(bool Backscreen, bool Refresh)
	{
		if(BannerLoaded && !BannerVisible)
			Print("banner shown" + (Backscreen ? " (backscreen)" : ""));
		BannerVisible = BannerLoaded;
	}

	public void hideBanner(bool Backscreen)
	{
		if(BannerVisible)
			Print("banner hidden" + (Backscreen ? " (backscreen)" : ""));
		BannerVisible = false;
	}

	public void showInterstitial(bool Flag = false)
	{
		if(!InterstitialReady)
		{
			Print("interstitial not ready");
			return;
		}
		Print("interstitial shown");
		InterstitialReady = false;
		InterstitialLoadedAt = Time.realtimeSinceStartup + InterstitialReloadTime;
	}
}
