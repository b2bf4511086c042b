/*
 * Handles a projectile's trigger contact with anything that has a VulnerableObject on it or on a
 * parent. When the GameController handles collisions, it sends an ObjectHitEvent to the other
 * peers and then applies the hit locally: it notifies any ProjectileScript, deals damage, spawns
 * an explosion and destroys the projectile. HandleCollision is a second entry point that applies
 * the same local hit but sends no event.
 */
using UnityEngine;

public class BulletCollisionHandler : MonoBehaviour 
{
	public float damage;
	public GameObject explosionPrefab;
	
	/// <summary>
	/// Destroy only takes effect at the end of the frame, so more trigger contacts can arrive
	/// first; this flag lets only the first hit count.
	/// </summary>
	private bool used;
    void OnTriggerEnter(Collider other) 
	{		
		if (other.gameObject.name == "ActivateFrame" || used){return;}
		
		var gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        if (gameController.handleCollisions)
        {
			var vulnerableObject = other.GetComponentInParent<VulnerableObject>();
			if ( vulnerableObject != null)
			{
				used = true;
				var evt = new ObjectHitEvent();
				evt.effectiveTime = gameController.clock.GetNow();
				evt.objectName = gameObject.name;
				evt.hitByName = vulnerableObject.gameObject.name;
				gameController.eventCore.SendEventToOthers(evt);
				HandleCollisionQuick(vulnerableObject);
			}
        }
    }

	private void HandleCollisionQuick(VulnerableObject vulnerableObject)
	{
        if (vulnerableObject != null)
        {
            var projectile = gameObject.GetComponent<ProjectileScript>();
            if (projectile != null)
            {
                projectile.HandleProjectileCollided(vulnerableObject.gameObject);
            }
            vulnerableObject.TakeDamage(damage);
            if (explosionPrefab != null)
            {
                var explosion = Instantiate(explosionPrefab);
                explosion.transform.position = gameObject.transform.position;
            }
            Destroy(gameObject);
        }
    }

    public void HandleCollision(GameObject other) 
    {
        // Looks only on the given object, not its parents; a null result makes
        // HandleCollisionQuick do nothing.
        var vulnerableObject = other.GetComponent<VulnerableObject>();
		HandleCollisionQuick(vulnerableObject);
    }
}
