/*
 * Writes the current gear from VehicleSetupManager into the attached UILabel every frame while a
 * vehicle is driven.
 */
using UnityEngine;

public class DisplayCurGear : MonoBehaviour {

    private UILabel SelfLabel;

    void Awake()
    {
        SelfLabel = GetComponent<UILabel>();
    }

    void Update()
    {
        if(!VehicleSetupManager.Instance.IsDrivingVehicle)
            return;

        SelfLabel.text = VehicleSetupManager.Instance.GetCurrentGear().ToString();
    }

}
