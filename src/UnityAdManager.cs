/*
 * Grants credits for completed rewarded videos and limits how many a player can watch per cooldown
 * window. Awake sets the static instance and restores the remaining count. Each ShowAdvert call
 * reloads that count, checks it and shows the video. The result callback spends one view and pays
 * CreditReward only when the video finishes, then saves the count with the current time, logs the
 * outcome to analytics and shows the player a message. Skipped or failed videos cost nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake without a duplicate check, so the last instance to wake is the one other code
	/// reaches.
	/// </summary>
	public static UnityAdManager Instance;
	
	public int CreditReward = 250;
	public int AdvertLimit = 10;
	public bool AdLimitEnabled = true;
	/// <summary>
	/// Holds the views left in the current window. LoadAdLimit refreshes it, and it is lowered only
	/// after a finished video.
	/// </summary>
	int CurAdvertLimit = 0;
	
	void Awake() 
	{
		Instance = this;
		// Because this runs in Awake, PropertyManager.Instance must already be assigned, since
		// LoadAdLimit reads the current time from it.
		LoadAdLimit();
	}
	
	void Start()
	{
		Advertisement.debugLevel = Advertisement.DebugLevel.NONE;
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
	}
	
	void LoadAdLimit()
	{
		int _curLimit = PlayerPrefs.GetInt("AdLimit", AdvertLimit); // The remaining advert limit is stored here
		int _lastAdTime = PlayerPrefs.GetInt("LastAdTimestamp", 0); // The timestamp when the last advert was shown
		// 43200 seconds is 12 hours. SaveAdLimit rewrites the timestamp after every completed
		// advert, so the window counts from the most recent one.
		int _cooldown = 43200; // The cooldown in seconds
		
		// Example: last advert at 1000 and now 40000 gives 39000, which is below 43200, so the
		// saved count is kept; at 45000 the full AdvertLimit comes back.
		if (PropertyManager.Instance.GetNowTimestamp() - _lastAdTime >= _cooldown)
		{
			// After the cooldown time, restore limit to 'AdvertLimit'
			CurAdvertLimit = AdvertLimit;
		}
		else
		{
			CurAdvertLimit = _curLimit;
		}
	}
	
	string TextFriendlyNextAdTime()
	{
		int _lastAdTime = PlayerPrefs.GetInt("LastAdTimestamp", 0); // The timestamp when the last advert was shown
		
		System.DateTime NextAdTime = new System.DateTime(1970,1,1,0,0,0,System.DateTimeKind.Utc);
		NextAdTime = NextAdTime.AddSeconds(43200 - (PropertyManager.Instance.GetNowTimestamp() - _lastAdTime)); // The time left of LoadAdLimit's 12-hour cooldown
		
		string nextHour = (NextAdTime.Hour != 1) ? NextAdTime.Hour.ToString() + " hours" : NextAdTime.Hour.ToString() + " hour";
		string nextMin = (NextAdTime.Minute != 1) ? NextAdTime.Minute.ToString() + " minutes" : NextAdTime.Minute.ToString() + " minute";
		
		return nextHour + " " + nextMin;
	}
	
	void SaveAdLimit()
	{
		SaveHackCheck.Instance.SaveInt("AdLimit", CurAdvertLimit);
		SaveHackCheck.Instance.SaveInt("LastAdTimestamp", PropertyManager.Instance.GetNowTimestamp());
	}
	
	public void ShowAdvert()
	{
		// Reloading here lets a cooldown that ran out while the game stayed open restore the limit
		// before the check below.
		if (AdLimitEnabled)
			LoadAdLimit();
		
		GoogleAnalytics.Instance.LogEvent("Unity Ads", "Advert Requested", string.Empty, 0);
		
		
		// When the limit is disabled the count is neither checked nor spent, so adverts are
		// unlimited.
		if (CurAdvertLimit > 0 || !AdLimitEnabled)
		{
			// When no video is ready the request is only logged and the player sees no message.
			if (Advertisement.isReady("rewardedVideoZone"))
				Advertisement.Show("rewardedVideoZone", new ShowOptions {
				    pause = true,
				    resultCallback = result => {
				        switch(result)
				        {
				            case ShowResult.Finished:
								
								if (AdLimitEnabled)
								{
									// The count drops before the message is built, so the text
									// shows how many views remain after this one.
									CurAdvertLimit--;
									SaveAdLimit();
								}									
								
								GoogleAnalytics.Instance.LogEvent("Unity Ads", "Completed Advert", string.Empty, 0);
								
								CreditsManager.Instance.AddCredits(CreditReward);
								HelpScreenManager.Instance.SetAfterAdvert(true, "Credits rewarded!", 
								                                          "[62B34E]You've earned [F5CF87]" + CreditReward.ToString() + " CR![-]" 
								                                          + 
								                                          (AdLimitEnabled ? "\nYou can watch [FF0000]" + CurAdvertLimit.ToString() + "[-] more adverts today![-]"
								                                           : string.Empty),
														 false);
																	  
				                break;
				            case ShowResult.Skipped:	
							
								GoogleAnalytics.Instance.LogEvent("Unity Ads", "Skipped Advert", string.Empty, 0);	
								HelpScreenManager.Instance.SetAfterAdvert(true, "No reward!", 
								                                          "[FF5555]The advert was skipped! No credits were earned." 
								                                          + 
								                                          (AdLimitEnabled ? "\nYou can still watch [FF0000]" + CurAdvertLimit.ToString() + "[-] more adverts today![-]"
								                                           : string.Empty),
								                                          false);
								break;
								
				            case ShowResult.Failed:
							
								GoogleAnalytics.Instance.LogEvent("Unity Ads", "Failed Advert", string.Empty, 0);
								HelpScreenManager.Instance.SetAfterAdvert(true, "No reward!", 
								                                          "[FF5555]The advert failed to load! No credits were earned."
								                                          +
								                                          (AdLimitEnabled ? "\nYou can still watch [FF0000]" + CurAdvertLimit.ToString() + "[-] more adverts today![-]"
								                                           : string.Empty),
								                                          false);
								break;
				        }
				    },
				});
			else
				GoogleAnalytics.Instance.LogEvent("Unity Ads", "Advert wasn't ready!", string.Empty, 0);	
		}
		else
		{
			GoogleAnalytics.Instance.LogEvent("Unity Ads", "Advert Cap Exceeded", string.Empty, 0);
			HelpScreenManager.Instance.SetAfterAdvert(true, "Maximum rewards today!", "[FF5555]You've watched the maximum number of adverts today!\nCheck back in [FF0000]" + TextFriendlyNextAdTime() + "[-] to earn more free rewards![-]", false);
		}
	}
}
