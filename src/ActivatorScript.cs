/*
 * When an object leaves this trigger, layer-8 objects outside an AttackerShip hierarchy are
 * reported to their ProjectileScript, if they have one, and then destroyed. Every other object
 * gets an Activate message sent up its hierarchy. GameController.handleCollisions picks between
 * destroying the object at once and destroying it after one second with its children removed
 * immediately.
 */
using UnityEngine;

public class ActivatorScript : MonoBehaviour {

    private GameController gameController;

    // Use this for initialization
    void Start() {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    void OnTriggerExit(Collider other) {
        if (other.gameObject.layer == 8) {
            // The tag is read from the root, so a projectile nested anywhere under an AttackerShip
            // is left alone.
            if (other.transform.root.gameObject.tag != "AttackerShip") {
                if (gameController.handleCollisions) {
                    ProjectileScript script = other.GetComponent<ProjectileScript>();
                    if (script != null) {
                        script.HandleProjectileCollided(gameObject);
                    }

                    Destroy(other.gameObject);
                } else {
                    ProjectileScript script = other.GetComponent<ProjectileScript>();
                    if (script != null) {
                        script.HandleProjectileCollided(gameObject);
                    }
                    Destroy(other.gameObject, 1.0f);

                    foreach (Transform child in other.gameObject.transform) {
                        Destroy(child.gameObject);
                    }
                }
            }
        } else {
            // DontRequireReceiver lets objects with no Activate method pass without an error.
            other.gameObject.SendMessageUpwards("Activate", SendMessageOptions.DontRequireReceiver);
        }
    }
}
