/*
 * Removes whatever enters this trigger. A layer-8 object reports to its ProjectileScript, and its
 * whole root is destroyed. A layer-9 object with a VulnerableObject above it adds its score and a
 * per-type survival count to defenderScore, is told ReachedBarrier, and is destroyed. A layer-9
 * object without one is destroyed only if a DamageDealer is found.
 */
using UnityEngine;

// placed in front of ships, detects when ship reaches bottom.
public class BarrierReachedScript : MonoBehaviour {

    private GameController gameController;

    // Use this for initialization
    void Start() {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == 8) {
            Debug.Log("BR");
            ProjectileScript script = other.GetComponent<ProjectileScript>();
            if (script != null) {
                script.HandleProjectileCollided(gameObject);
            }

            // The root is destroyed, not only the collider's own object.
            Destroy(other.transform.root.gameObject);
        } else if (other.gameObject.layer == 9) {
            VulnerableObject script = other.GetComponentInParent<VulnerableObject>();

            if (script != null) {
                // Units of type Unknown are destroyed without being counted.
                if (script.objectProps.unitType != GameController.DeployableUnitType.Unknown) {
                    gameController.defenderScore.scoreSurvived += script.objectProps.score;
                    // The first survivor of a type inserts a count of 1, and later ones increment
                    // it.
                    if (gameController.defenderScore.survived.ContainsKey(script.objectProps.unitType)) {
                        gameController.defenderScore.survived[script.objectProps.unitType]++;
                    } else {
                        gameController.defenderScore.survived[script.objectProps.unitType] = 1;
                    }
                }

                script.ReachedBarrier();
                // The object that owns the VulnerableObject is destroyed, which may be a parent of
                // the collider.
                Destroy(script.gameObject);
            } else {
                DamageDealer projectile = other.GetComponentInParent<DamageDealer>();
                if (projectile == null) {
                    return;
                }
                
                Destroy(projectile.gameObject);
            }
        }
    }
}
