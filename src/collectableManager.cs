/*
 * Singleton holding shared log-collection state: drop and pickup counts, the stored total, the
 * logs currently on the truck, a maximum truck-log count defaulting to six, and an arrow
 * return-mode flag. Each property only wraps its field, so any script can read or overwrite these
 * values through Instance once Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class collectableManager : MonoBehaviour {	
    public static collectableManager Instance; //SINGLETON
    public GameObject collectableObject;
	public GameObject playerVehicle;
	public Camera logDeliveryCam;
	
	private int _totalStored = 0;
	public int totalStored {
		get {
			return _totalStored;
		} set {
			_totalStored = value;
		}
	}
	
	/// <summary>
	/// The setter replaces the whole list, so code holding the old reference no longer sees later
	/// changes.
	/// </summary>
	private List<GameObject> _curTruckLogs = new List<GameObject>(); //stores current vehicle logs	
	public List<GameObject> curTruckLogs {
		get {
			return _curTruckLogs;
		} set {
			_curTruckLogs = value;
		}
	}
		
	public int maxTruckLogs = 6;
	
	private int _totalLogDrops = 0;
	public int totalLogDrops {
		get {
			return _totalLogDrops;
		} set {
			_totalLogDrops = value;
		}
	}
	private int _totalLogPickups = 0;
	public int totalLogPickups {
		get {
			return _totalLogPickups;
		} set {
			_totalLogPickups = value;
		}
	}
	
	private bool _ArrowReturnMode;
	public bool ArrowReturnMode {
		get {
			return _ArrowReturnMode;
		} set {
			_ArrowReturnMode = value;
		}
	}
	
    void Awake(){
        Instance = this;
    }		
}
