/*
 * Singleton that exposes two sprite lists to other scripts through Instance: vehicle icons and
 * their background lights.
 */
using UnityEngine;
using System.Collections.Generic;

public class vehicleSelectionManager : MonoBehaviour {
	//SINGLETON
    public static vehicleSelectionManager Instance;
	
	public List<UISprite> vehicleIcons = new List<UISprite>(); //truck icons
	public List<UISprite> vehicleBGIcons = new List<UISprite>(); //icons' background light
	
    void Awake(){
        Instance = this;
    }	
}
