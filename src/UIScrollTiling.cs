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
		XOffset = (XOffset + 1) % SelfSprite.GetAtlasSprite().width; // the tiled pattern repeats every sprite width
		SelfSprite.GetAtlasSprite().x = XOffset;
	}
}
