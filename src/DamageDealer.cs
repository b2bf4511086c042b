/*
 * Gives the collision damage from objectProps while the GameObject is active, and zero while it is
 * inactive.
 */
using UnityEngine;

public class DamageDealer : MonoBehaviour {

    public DefenceScriptableObject objectProps;

    public float damage {
        get {
            // activeSelf reads only this object's own flag, not its parents'.
            if (this.gameObject.activeSelf) {
                return objectProps.collistionDamage;
            } else {
                return 0.0f;
            }
        }
    }
}
