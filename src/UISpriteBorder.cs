using UnityEngine;

public class UISpriteBorder : MonoBehaviour {

	public int PixelSize = 1;

	// Use this for initialization
	void Awake () {
		UISprite SelfSprite = GetComponent<UISprite>();
	}
}
