/*
 * Serializable vehicle table entry holding a sprite, a label, a click command, a price, four stats
 * and a star rating.
 */
using UnityEngine;

[System.Serializable]
public class VehIconInfo {
	public string SpriteName;
	public string Label;
	public string Command;
	public int Price;
	public int AccelStat;
	public int MaxSpStat;
	public int HandlStat;
	public int StrenStat;
	public float StarRating;
}
