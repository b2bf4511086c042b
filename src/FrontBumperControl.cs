/*
 * FixedUpdate clears the launcher's blocked flag each physics step. OnTriggerStay, which runs
 * after it, sets the flag again while a low collider other than DeployRestriction overlaps. The
 * flag therefore reflects only the current overlaps.
 */
using UnityEngine;

public class FrontBumperControl : MonoBehaviour {

    public AircraftLauncherController aircraftLauncherController;

    public GameObject blockedBy;

    void FixedUpdate() {
        blockedBy = null;
        aircraftLauncherController.blocked = false;
    }

    void OnTriggerStay(Collider other) {
        if (other.name != "DeployRestriction") {
            // Only objects below height 1 block the launcher.
            if (other.gameObject.transform.position.y < 1.0f) {
                aircraftLauncherController.blocked = true;
                blockedBy = other.gameObject;
            }
        }
    }
}
