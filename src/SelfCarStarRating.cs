/*
 * Shows the current vehicle's star rating in a label, refreshed each time the object is enabled.
 */
using UnityEngine;

public class SelfCarStarRating : MonoBehaviour {
    public UILabel SelfLabel;

    private void OnEnable()
    {
        SelfLabel.text = VehicleTableManager.Instance.GetVehicleStarRating(VehicleManager.Instance.CurrentVehicle).ToString();
    }
}
