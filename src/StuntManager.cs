/*
 * Scores stunt combos and pays them out as credits. Timed stunts are opened by ActiveStunt and
 * closed by EndStunt, while Update adds a per-second reward in between; one-off stunts go through
 * InstantStunt. Every counted stunt raises TotalStuntChain. The payout is the chain times the
 * summed reward, made once no stunt has run for MaxComboTime seconds; three stunts worth 400 in
 * total pay 1,200 credits.
 */
using UnityEngine;
using System.Collections.Generic;

public class StuntManager : MonoBehaviour 
{
	public static StuntManager Instance;
    
	private float LastStuntTimer;
	private float CurStuntTimer;
	private int TotalStuntChain;
	private string CurActiveStunt = string.Empty;
	/// <summary>
	/// Seconds since the last stunt ended; ActiveStunt ignores new stunts until this reaches 0.5.
	/// </summary>
	private float StuntCooldown;

	private float CurComboReward;

	public float MaxComboTime = 3f;

	public float JumpRewardPerSecond = 10f;
	public float WheelsRewardPerSecond = 20f;
	public float DraftRewardPerSecond = 5f;
	public float FlipReward = 200f;
	public float RollReward = 150f;
	public float CollectionReward = 300f;
	public List<string> ComplimentWords = new List<string>();

	public UILabel LastStuntLabel;
	public UILabel ComboLabel;
	public UILabel TotalScoreLabel;

	void Awake()
	{
		Instance = this;
	}

	void Update () 
	{
		StuntCooldown += Time.deltaTime;
		if(CurActiveStunt == string.Empty)
		{
			LastStuntTimer += Time.deltaTime;
			if(TotalStuntChain > 0 && LastStuntTimer >= MaxComboTime && CurStuntTimer <= 0)
				EndStuntCombo();

			return;
		}

		CurStuntTimer += Time.deltaTime;
		// The star rating scales timed rewards: a 2 s jump on a 3-star car adds 10 * 3 * 2 = 60.
		float CurVehicleRatingMul = VehicleTableManager.Instance.GetVehicleStarRating(VehicleManager.Instance.CurrentVehicle);
		switch(CurActiveStunt)
		{
		case "Jump":
			CurComboReward += (JumpRewardPerSecond * CurVehicleRatingMul) * Time.deltaTime;
			break;
		case "2 Wheeler":
			CurComboReward += (WheelsRewardPerSecond * CurVehicleRatingMul) * Time.deltaTime;
			break;
		case "Drift":
			CurComboReward += (DraftRewardPerSecond * CurVehicleRatingMul) * Time.deltaTime;
			break;
		}
	}

	public void EndStuntCombo()
	{
		LastStuntLabel.text = string.Empty;
		LastStuntLabel.gameObject.SetActive(false);
		ComboLabel.text = string.Empty;
		ComboLabel.gameObject.SetActive(false);
		TotalScoreLabel.gameObject.SetActive(true);
		UITweener TotalUITween = TotalScoreLabel.GetComponent<UITweener>();
		TotalScoreLabel.alpha = 1;
		TotalUITween.ResetToBeginning();
		TotalUITween.PlayForward();
		// "n0" formats with thousands separators and no decimals; the same rounded amount is
		// credited on the next line.
		TotalScoreLabel.text = "Total Reward:\n" + Mathf.RoundToInt(TotalStuntChain * CurComboReward).ToString("n0") + " cr";
		CreditsManager.Instance.AddCredits(Mathf.RoundToInt(TotalStuntChain * CurComboReward));
		CurActiveStunt = string.Empty;
		TotalStuntChain = 0;
		CurComboReward = 0;
	}

	/// <summary>
	/// Clears the combo and its labels without paying anything.
	/// </summary>
	public void CancelActiveStunts()
	{
		LastStuntLabel.text = string.Empty;
		LastStuntLabel.gameObject.SetActive(false);
		ComboLabel.text = string.Empty;
		ComboLabel.gameObject.SetActive(false);
		TotalScoreLabel.text = string.Empty;
		TotalScoreLabel.gameObject.SetActive(false);
		CurActiveStunt = string.Empty;
		LastStuntTimer = 0;
		TotalStuntChain = 0;
		CurComboReward = 0;
	}

	public void ActiveStunt(string StuntName)
	{
		TotalScoreLabel.gameObject.SetActive(false);
		// Sending the stunt that is already running does not restart its timer; the total label is
		// hidden even when the call is ignored.
		if(CurActiveStunt == StuntName || StuntCooldown < 0.5f)
			return;

		CurActiveStunt = StuntName;
		CurStuntTimer = 0;
	}

	public void InstantStunt(string StuntName)
	{
		TotalScoreLabel.gameObject.SetActive(false);
		float CurVehicleRatingMul = VehicleTableManager.Instance.GetVehicleStarRating(VehicleManager.Instance.CurrentVehicle);
		// Roll and the flip paid under "Jump" are flat amounts; only a collected credit scales
		// with the star rating.
		switch(StuntName)
		{
		case "Roll":
			CurComboReward += RollReward;
			break;
		case "Jump":
			CurComboReward += FlipReward;
			break;
		case "Credit Collected":
			CurComboReward += CollectionReward * CurVehicleRatingMul;
            PropertyManager.Instance.IncTotalBonusCoins();
			break;
		}
		TotalStuntChain++;

		int ComplimentSelect = UnityEngine.Random.Range(0, ComplimentWords.Count);
		// Names of ten or more characters, such as "Credit Collected", are shown without a
		// compliment word.
		LastStuntLabel.text = (StuntName.Length >= 10) ? StuntName + "!" : ComplimentWords[ComplimentSelect] + " " + StuntName + "!";
		LastStuntLabel.gameObject.SetActive(true);
		ComboLabel.text = "Combo x" + TotalStuntChain;
		ComboLabel.gameObject.SetActive(true);
		// Drops any running timed stunt, so its elapsed time no longer counts, and restarts the
		// combo idle timer.
		CurActiveStunt = string.Empty;
		LastStuntTimer = 0;
		CurStuntTimer = 0;
		StuntCooldown = 0;
	}

	public void EndStunt(string StuntName)
	{
		if(CurActiveStunt == StuntName)
		{
			// A stunt must last 0.2 s, or 3 s for a drift, to count. Shorter ones add nothing to
			// the chain, but reward already added by Update stays in the combo.
			if((CurStuntTimer >= 0.2f && StuntName != "Drift") || (CurStuntTimer >= 3f && StuntName == "Drift"))
			{
				TotalStuntChain++;
				LastStuntTimer = 0;
                
                if(StuntName == "Drift")
                {
                    // Achievement 17 needs a single drift of at least 10 s; achievement 28 below
                    // needs 5 s on two wheels.
                    if(CurStuntTimer >= 10)
                        PropertyManager.Instance.UnlockAchievement(17);
                    
                    PropertyManager.Instance.IncTotalDriftTime(CurStuntTimer);
                }
                
                if(StuntName == "Jump")
                    PropertyManager.Instance.IncTotalJumpTime(CurStuntTimer);

				if(CurStuntTimer >= 5 && StuntName == "2 Wheeler")
					PropertyManager.Instance.UnlockAchievement(28);

				int ComplimentSelect = UnityEngine.Random.Range(0, ComplimentWords.Count);
				LastStuntLabel.text = (StuntName.Length >= 10) ? StuntName + "! (" + CurStuntTimer.ToString("F2") + "s)" : ComplimentWords[ComplimentSelect] + " " + StuntName + "! (" + CurStuntTimer.ToString("F2") + "s)";
				LastStuntLabel.gameObject.SetActive(true);
				ComboLabel.text = "Combo x" + TotalStuntChain;
				ComboLabel.gameObject.SetActive(true);
				TotalScoreLabel.gameObject.SetActive(false);
			}
			// Runs whether or not the stunt counted, so the cooldown starts either way.
			CurActiveStunt = string.Empty;
			CurStuntTimer = 0;
			StuntCooldown = 0;
		}
	}

}
