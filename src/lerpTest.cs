using UnityEngine;

public class lerpTest : MonoBehaviour {

	UILabel label;
	private float score = 1f;
	private float curVal = 1f;
	// Use this for initialization
	void Awake () {		
		label = GetComponent<UILabel>();  // grab your label!			
	}
	void OnHover() {
		score += 100f;
	}
	// Update is called once per frame
	void Update () {
		curVal += (score - curVal) * Time.deltaTime;		
		label.text = Mathf.RoundToInt(curVal).ToString();
	}
}
