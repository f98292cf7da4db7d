/*
 * Pressing R starts a coroutine that loads test.png from the persistent data path through WWW and
 * logs whether the file exists and any load error.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class WopsBroken : MonoBehaviour
{
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.R))
		{
			StartCoroutine(DoTheFile());
		}
	}
	
	IEnumerator DoTheFile()
	{
		Debug.Log("Doing? the file");
		
		WWW TestWWW = null;
        string LocalName = Application.persistentDataPath + "/test.png";

		if(File.Exists(LocalName))
		{
			Debug.Log("Exist pass");
			TestWWW = new WWW("file:///" + LocalName);
		}
		else
		{
			Debug.Log("You didn't make a file called test.png :l");
		}

		// If the file is missing, TestWWW is null and this only waits one frame.
		yield return TestWWW;

		if (TestWWW != null && !string.IsNullOrEmpty(TestWWW.error))
		{
			Debug.Log("Failed! " + TestWWW.error);
		}
		
	}
}
