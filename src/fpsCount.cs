/*
 * Counts frames and, about every half second of real time, divides them by the elapsed time to
 * show frames per second on a label.
 */
using UnityEngine;

public class fpsCount : MonoBehaviour
{
	private float frames = 0;
	private float fps = 0;
	private float lastUpdate = 0;
	public UILabel textLabel;

	private void Start()
	{
		lastUpdate = Time.realtimeSinceStartup;
		frames = 0; 
	}

	private void Update()
	{
		frames++;
		float time = Time.realtimeSinceStartup;
		if (time > lastUpdate + 0.5f)
		{
			// E.g. 30 frames over 0.52 s gives about 57.7; realtimeSinceStartup keeps running even
			// when the game's time scale is zero.
			fps = frames / (time - lastUpdate);
			frames = 0;
			lastUpdate = time;
		}
		textLabel.text = "FPS: " + fps.ToString();
	}
}
