/*
 * Turns the object 20 degrees per second about Y while a vehicle is driven.
 */
using UnityEngine;
public class BlockSpin : MonoBehaviour {
      void Update()
      {
        if(!VehicleSetupManager.Instance.IsDrivingVehicle)
            return;
        transform.Rotate(new Vector3(0,20f*Time.deltaTime,0));
      }
}
