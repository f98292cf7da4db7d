// Stand-in for the NGUI UI library's tweens and event delegates (UITweener, TweenPosition, EventDelegate): a factor runs 0..1 over the duration and fires onFinished at the end.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute() { if (mCallback != null) mCallback(); }
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	float mDirection = 1f;
	List<EventDelegate> mFiring;

	public float tweenFactor { get { return mFactor; } }

	float amountPerDelta { get { return (duration > 0f ? 1f / duration : 1000f) * mDirection; } }

	void Update()
	{
		// NGUI's default: tweens use real frame time, so they also run while Time.timeScale is 0 (pause screen).
		mFactor += amountPerDelta * EngineHost.FrameTime;
		if (duration == 0f || mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
			// Like NGUI: the list is swapped out while firing; delegates added meanwhile go to the new list,
			// removed ones are skipped, and the surviving old ones are kept afterwards.
			List<EventDelegate> firing = mFiring = onFinished;
			onFinished = new List<EventDelegate>();
			foreach (EventDelegate d in firing.ToArray())
				if (firing.Contains(d)) d.Execute();
			mFiring = null;
			foreach (EventDelegate d in firing)
				if (!onFinished.Contains(d)) onFinished.Add(d);
		}
		else OnUpdate(mFactor);
	}

	protected abstract void OnUpdate(float factor);

	public void SetOnFinished(EventDelegate del) { onFinished.Clear(); onFinished.Add(del); }

	public void AddOnFinished(EventDelegate del) { if (!onFinished.Contains(del)) onFinished.Add(del); }

	public void RemoveOnFinished(EventDelegate del)
	{
		onFinished.Remove(del);
		if (mFiring != null) mFiring.Remove(del);
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		mFactor = mDirection < 0f ? 1f : 0f;
		OnUpdate(mFactor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}
