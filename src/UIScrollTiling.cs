using UnityEngine;

public class UIScrollTiling : MonoBehaviour {

	UISprite SelfSprite;
	int XOffset = 0;

	// Use this for initialization
	void Awake () {
		SelfSprite = GetComponent<UISprite>();
	}

	// Update is called once per frame
	void Update () {
		XOffset++;
		SelfSprite.GetAtlasSprite().x = XOffset;
	}
}
