/*
 * Runs the overlay popups: the fading help screen, queued small notifications, the after-advert
 * message, the flipped-vehicle notice, the end-of-drive screen and the pause screen. Several of
 * these also pause or unpause the game through PropertyManager. Small notifications form a queue:
 * the first is shown at once, and each time the last tween finishes, the shown one is removed and
 * the next appears. Awake must run before any other call, because it builds the delegates and
 * registers the queue callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpScreenManager : MonoBehaviour {
public static HelpScreenManager Instance;

public GameObject HelpScreen; // Self Screen
public UITweener HelpScreenTween; // self screen tween for fade effect : ) Close button, overlay etc..
public UILabel TitleLabel;
public UILabel MainLabel;
public UILabel ResumeLabel;


// Args Small popup
public GameObject SmallPopNotify; // Object to hide
public UITweener SmallPopTween; // Fade effect out, slow in
public UITweener SmallPopTweenLast; // Fade effect at the end
public UILabel SmallPopTitle;
public UILabel SmallPopMessage;

// After advertisment
public GameObject AfterAdvertNotify; // Object to hide
public UITweener AfterAdvertTween; // Fade effect out, slow in
public UILabel AfterAdvertTitle;
public UILabel AfterAdvertText;
public GameObject AfterAdvertUpgradesButton; // If the screen callback is to upgrades, show the button

// Args screen booms after a crash
public GameObject VehicleFlippedNotify; // Object to hide
public UITweener VehicleFlippedTween; // Fade effect out, slow in

// End screen
public GameObject EndScreen;
public UITweener EndScreenTween;
public UILabel EndScreenCreditTotal;


// Pause screen
public GameObject PauseScreen;
public UITweener PauseScreenTween; 
public GameObject PauseScreenMissionHelpLock;
public GameObject PauseScreenMissionQuitLock;

//Internal
private EventDelegate RemoveOnFinish;
/// <summary>
/// Registered once, on the final tween of the small popup, so every completed popup moves the queue
/// forward.
/// </summary>
private EventDelegate NextNotifyOnFinish;

	// Create a list of objects to keep track of
	private List<NotificationQueue> Notifications = new List<NotificationQueue>();

	void Awake () {
		Instance = this;
		
		// On finish of small message. Is it the last? Remove it. Still more? Pop next
		RemoveOnFinish = new EventDelegate(delegate() {
		// Attached only by HideScreen. When the reverse fade ends, it deactivates the help screen
		// and clears its labels.
		SetScreenState(false);
		});
		
		NextNotifyOnFinish = new EventDelegate(delegate() {
		ProcessNotifyQueue();
		});
		
		SmallPopTweenLast.AddOnFinished(NextNotifyOnFinish);
	}
	
    public void SetEndScreen (bool Active) {
        // Skipping a repeat show prevents a second wreck count and a second credits reset for the
        // same crash.
        if (EndScreen.activeInHierarchy && Active) {
            return;
        }
        
        if (Active) {
            PropertyManager.Instance.IncTotalCarWrecks();
            GoogleAnalytics.Instance.LogEvent("Destroyed Car", PropertyManager.Instance.TotalCarWrecks.ToString(), string.Empty, 0);
        }
        
        // Print credits earned and reset the current screens user credits collected
        EndScreenCreditTotal.text = CreditsManager.Instance.GetCreditsEarnedThisPlay().ToString() + " CR";
        CreditsManager.Instance.ResetCreditsEarnedThisPlay();
        
		EndScreen.SetActive(Active);
		if (Active) {
		EndScreenTween.ResetToBeginning();
		EndScreenTween.PlayForward();
		}
    }

	public void SetAfterAdvert(bool Active, string Title = null, string Text = null, bool ShowUpgradesButton = false) {
		// Title and Text default to null and are assigned even on hide. The upgrades button only
		// turns on when requested and is always reset on hide.
		AfterAdvertNotify.SetActive(Active);
		
		if (Active) {
		SoundManager.Instance.PopUpSFX1.Play();
		PropertyManager.Instance.PauseGame(true, true, false);
		AfterAdvertTween.ResetToBeginning();
		AfterAdvertTween.PlayForward();
		
		if (ShowUpgradesButton) {AfterAdvertUpgradesButton.SetActive(true);}
		
		} else {
		PropertyManager.Instance.PauseGame(PauseScreen.activeInHierarchy, false, true);
		AfterAdvertUpgradesButton.SetActive(false);
		}
		
		AfterAdvertTitle.text = Title;
		AfterAdvertText.text = Text;
	}
	
	public void SetVehicleFlipped(bool Active) {
		VehicleFlippedNotify.SetActive(Active);
		// The flag is reset on both show and hide, so the flipped screen can appear again on a
		// later flip.
		VehicleSetupManager.Instance.CurrentCarHandler.CarVisualsScript.HasShownFlippedScreen = false;
		if (Active) {GoogleAnalytics.Instance.LogEvent("Flipped vehicle", "Vehicle: " + VehicleManager.Instance.CurrentVehicle, string.Empty, 0);}
		
		if (Active) {
		VehicleFlippedTween.ResetToBeginning();
		VehicleFlippedTween.PlayForward();
		}
	}
	
	public void UpdatePauseScreen() {
		// The lock overlays are active when no mission is running or it has ended (its pass/fail
		// screen is up), which blocks the mission help and quit controls.
		PauseScreenMissionHelpLock.SetActive(!MissionManager.Instance.PlayerInMission || MissionManager.Instance.PassFailScreen.activeInHierarchy);
		PauseScreenMissionQuitLock.SetActive(!MissionManager.Instance.PlayerInMission || MissionManager.Instance.PassFailScreen.activeInHierarchy);
	}
	
	public void SetPauseScreen(bool Active) {
		if (Active) {GoogleAnalytics.Instance.LogEvent("Ingame Pause", "In mission? " + (MissionManager.Instance.PlayerInMission ? "YES" : "NO"), string.Empty, 0);} 
		PauseScreen.SetActive(Active);
		PropertyManager.Instance.PauseGame(Active, false,true);
		
		if (Active) {
		PauseScreenMissionHelpLock.SetActive(!MissionManager.Instance.PlayerInMission);
		PauseScreenMissionQuitLock.SetActive(!MissionManager.Instance.PlayerInMission);
		PauseScreenTween.ResetToBeginning();
		PauseScreenTween.PlayForward();
		
		}
	}
	
	/// <summary>
	/// Toggle version: it reads activeInHierarchy after flipping, so the pause, analytics and lock
	/// updates all follow the new state.
	/// </summary>
	public void SetPauseScreen() {
		PauseScreen.SetActive (!PauseScreen.activeInHierarchy);
		PropertyManager.Instance.PauseGame( PauseScreen.activeInHierarchy, false,true);
		if (PauseScreen.activeInHierarchy) {GoogleAnalytics.Instance.LogEvent("Ingame Pause", "In mission? " + (MissionManager.Instance.PlayerInMission ? "YES" : "NO"), string.Empty, 0);} 
		if (PauseScreen.activeInHierarchy) {
		PauseScreenMissionHelpLock.SetActive(!MissionManager.Instance.PlayerInMission);
		PauseScreenMissionQuitLock.SetActive(!MissionManager.Instance.PlayerInMission);
		PauseScreenTween.ResetToBeginning();
		PauseScreenTween.PlayForward();
		}
	}

	public void ShowScreen (string Title = "Whoops! The help text for this screen wasn't set!", string MainText = "Help", string ResumeText = "Tap to resume") {
		
		TitleLabel.text = Title;
		MainLabel.text = MainText;
		ResumeLabel.text = ResumeText;
		SetScreenState(true);
		// Plays forward from the tween's current position without resetting it.
		HelpScreenTween.PlayForward();
	} // End public void ShowScreen (string Title, string MainText, string ResumeText) {
	
	public void HideScreen () {
		// Starts the fade-out; when it completes, RemoveOnFinish switches the screen off.
		HelpScreenTween.SetOnFinished(RemoveOnFinish);
		HelpScreenTween.PlayReverse();
	} // End public void HideScreen () {

	public void SetScreenState(bool IsActive) {
		
		if (!IsActive) {
			TitleLabel.text = string.Empty;
			 MainLabel.text = string.Empty;
			ResumeLabel.text =  string.Empty;
			}
			HelpScreen.SetActive(IsActive);
			
			// Detaching RemoveOnFinish keeps later forward plays from deactivating the screen when
			// they finish.
			if (HelpScreenTween.onFinished.Count > 0) {
			HelpScreenTween.RemoveOnFinished(RemoveOnFinish);
			}
	} // End  public void SetScreenState(bool IsActive) {

	/// <summary>
	/// Queues the message, and shows it at once only if nothing was showing. For example, A and B
	/// sent together: A shows and B waits; when A's tween ends, A is removed and B pops; when B
	/// ends, the queue is empty and nothing more pops.
	/// </summary>
	public void PopSmallMessage(string title, string message) {
	
	  // Before it shows on screen
	  int LastCount = Notifications.Count;
	  
	  // Add the message to the queue
	  Notifications.Add (new NotificationQueue(title, message));
	  
	  // Only pop if it was empty earlier
	  if (LastCount <= 0) {
	  MessagePop();
	  }
	}

    /// <summary>
    /// Always shows the head of the queue, so the queue must be non-empty when this is called.
    /// </summary>
    void MessagePop() {
    // Prepare text
    SmallPopTitle.text = Notifications[0].Title;
    SmallPopMessage.text = Notifications[0].Message;
    
	// Reset visuals
	SmallPopNotify.GetComponent<UIWidget>().alpha = 1;

    SmallPopNotify.transform.localScale = Vector3.one;
     SmallPopNotify.SetActive(true);
     SmallPopTween.ResetToBeginning();
     SmallPopTween.PlayForward();
     SmallPopTitle.MarkAsChanged(); // Fix: Forces a redraw update in NGUI library
     SmallPopMessage.MarkAsChanged(); // Fix: Forces a redraw update in NGUI library
    } // End void MessagePop() {
    
    void ProcessNotifyQueue() {
    
    // The head is the popup that just finished, and it stays in the queue until its tween ends so
    // that new messages wait behind it.
    Notifications.RemoveAt(0); // Remove .first this item
    if (Notifications.Count > 0) { 
    MessagePop();
    }
    }
}

/// <summary>
/// Holds one queued notification's title and message text.
/// </summary>
public class NotificationQueue {
public string Title; 
public string Message;

public NotificationQueue (string inTitle, string inMessage) {
Title = inTitle;
Message = inMessage;
}
}
