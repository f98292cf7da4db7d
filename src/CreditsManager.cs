/*
 * Keeps the player's credit balance, lifetime earnings and a per-session earnings tally. Balance
 * and totals are loaded from PlayerPrefs in Awake and written through SaveHackCheck after every
 * change. The static Instance is set in Awake, so calls made before that find no instance.
 */
using UnityEngine;
public class CreditsManager : MonoBehaviour {
      public static CreditsManager Instance;

      private int Credits;
      private int TotalEarnedCredits;

      private int TotalIABCredits;
      /// <summary>
      /// Not saved; it returns to zero only through ResetCreditsEarnedThisPlay.
      /// </summary>
      private int CreditsEarnedThisPlay;

      void Awake()
      {
        Instance = this;

        LoadCreditData();
      }

      void Start()
      {

      }

      public int GetCreditBalance()
      {
        return Credits;
      }

      public int GetCreditsEarned()
      {
            return TotalEarnedCredits;
      }

      public int GetCreditsEarnedThisPlay()
      {
      return CreditsEarnedThisPlay;
      }

      public void ResetCreditsEarnedThisPlay()
      {
      CreditsEarnedThisPlay = 0;
      }

      public bool CheckHasEnoughCredits(int Amount)
      {
        if(Credits >= Amount)
            return true;
        else
            return false;
      }

      /// <summary>
      /// A negative amount is accepted and also lowers the lifetime and session totals.
      /// </summary>
      public void AddCredits(int Amount)
      {
        Credits += Amount;
            TotalEarnedCredits += Amount;

            CreditsEarnedThisPlay += Amount;

        SaveCreditData();
      }

      /// <summary>
      /// Does not check the balance; CheckHasEnoughCredits is the separate test.
      /// </summary>
      public void DeductCredits(int Amount)
      {
        Credits -= Amount;

        SaveCreditData();
      }

      public void LoadCreditData()
      {
        // A missing key reads as 0, so a first run starts with no credits.
        Credits = PlayerPrefs.GetInt("Credits",0);
        TotalEarnedCredits = PlayerPrefs.GetInt("TotalCredits",0);
        TotalIABCredits = PlayerPrefs.GetInt("TotalIABCredits",0);
      }

      public void SaveCreditData()
      {
        SaveHackCheck.Instance.SaveInt("Credits",Credits);
        SaveHackCheck.Instance.SaveInt("TotalCredits",TotalEarnedCredits);

        SaveHackCheck.Instance.SaveInt("TotalIABCredits",TotalIABCredits);
      }

}
