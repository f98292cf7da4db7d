/*
 * Sets up a TweenPosition at Start, scaling offsets by screen size against an 800 by 480
 * reference. Then it either plays the tween with a completion flag or hides the widget until
 * played elsewhere. It replays on each later enable.
 */
using UnityEngine;

public class SetPositionTween : MonoBehaviour
{
	public float StartOverrideX;
	public float StartOverrideY;
	
	public bool OverrideX;
	public bool OverrideY;

	private TweenPosition SelfTween;
	private UIWidget SelfWidget;
	
	public float MovementX;
	public float MovementY;
	public bool MovementToSelf;
	public bool AutoPlayTween = true;
	
	public bool HasTweenCompleted
	{ 
		get { return _HasTweenCompleted; }
		set { _HasTweenCompleted = value; }
	}
	
	private bool AlignmentComplete = false;
	
	private EventDelegate CompleteOnFinish;
	private bool _HasTweenCompleted = false;
	
	void Awake ()
	{
		SelfTween = this.GetComponent<TweenPosition>();
		SelfWidget = this.GetComponent<UIWidget>();
		
		CompleteOnFinish = new EventDelegate(() =>
		{
			MarkAsCompleted();
		});
	}
	
	void Start()
	{	
		SelfWidget.UpdateAnchors();
		
		// With OverrideX, StartOverrideX 100 on a 1600-pixel-wide screen gives 100 * 2 = 200;
		// otherwise the current local x is used.
		SelfTween.from.x = OverrideX ? StartOverrideX * (Screen.width / 800f) : this.transform.localPosition.x;
		SelfTween.from.y = OverrideY ? StartOverrideY * (Screen.height / 480f) : this.transform.localPosition.y;
		
		// Set Movement
		SelfTween.to.x = !MovementToSelf ? this.transform.localPosition.x + (MovementX * (Screen.width / 800f)) : this.transform.localPosition.x;
		SelfTween.to.y = !MovementToSelf ? this.transform.localPosition.y + (MovementY * (Screen.height / 480f)) : this.transform.localPosition.y;
		
		AlignmentComplete = true;
		
		// AlignmentComplete is always true by this point, so AutoPlayTween alone picks the branch;
		// the alpha 0 set otherwise is what RightDockManager's display methods check.
		if(AlignmentComplete && AutoPlayTween)
		{
			SelfTween.SetOnFinished(CompleteOnFinish);
			SelfTween.PlayForward();
		}
		else
		{
			SelfWidget.alpha = 0;
		}
	}
	
	void OnEnable()
	{		
		// Before Start has run, AlignmentComplete is false, so the first enable does nothing and
		// Start plays the tween.
		if(AlignmentComplete && AutoPlayTween)
		{
			SelfTween.SetOnFinished(CompleteOnFinish);
			SelfTween.PlayForward();
		}
	}
	
	private void MarkAsCompleted()
	{
		// Detaches its own callback, then raises the flag that RightDockManager.WaitForTweenEnd
		// polls.
		if(SelfTween.onFinished.Count > 0) SelfTween.RemoveOnFinished(CompleteOnFinish);
		HasTweenCompleted = true;
	}
}
