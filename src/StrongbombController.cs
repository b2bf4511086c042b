/*
 * Moves a bomb in a straight line from start to target at a fixed speed, then, once travel time
 * has passed and the game controller allows collisions, sends a detonation event with the clock
 * time, position and name. Init must run before Update so the times and controller are set;
 * Detonate scatters a ring of fragments and destroys the bomb.
 */
using UnityEngine;

public class StrongbombController : MonoBehaviour {

    public Vector3 targetPosition, originalPosition;
	private float totalTravelTime, passedTime;
	private GameController gameController;
	//this will never change
	float speed = 5f;

	public BulletData fragmentProperties;
	public GameObject fragmentPrefab;

	//spawner calls this method
	public void Init(Vector3 targetPosition, Vector3 originalPosition)
	{
		transform.position = originalPosition;
		this.originalPosition = originalPosition;
		this.targetPosition = targetPosition;
		// A distance of 10 at speed 5 gives 2 seconds of travel.
		totalTravelTime = Vector3.Distance (targetPosition, originalPosition) / speed;
		gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
	}

	void Update(){
		passedTime += Time.deltaTime;
		// Lerp clamps the fraction at 1, so the bomb stays on the target after arrival.
		transform.position = Vector3.Lerp (originalPosition, targetPosition, passedTime / totalTravelTime);
		if (passedTime > totalTravelTime && gameController.handleCollisions) {
			//detonate
			DetonateStrongBomb evt = new DetonateStrongBomb ();
			GameController gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController>();
			evt.effectiveTime = gameController.clock.GetNow ();
			evt.position = transform.position;
			evt.sbName = name;
			gameController.eventCore.SendEventToOthers (evt);
		}
	}

	//spawns strongbomb fragments in a full circle, one every 10 degrees
	public void Detonate(Vector3 position, string seed){
		Transform strongBombFragmentsParent = GameObject.FindGameObjectWithTag ("DefenderObjects").transform;
		GameObject seedClone;
		Rigidbody rb;
		// 36 fragments, at angles 0 to 350.
		for(int i=0; i<360; i+=10){
			seedClone = Instantiate(fragmentPrefab);
			seedClone.transform.position = position;
			// Names follow the seed and angle, such as seed-90.
			seedClone.name = seed + "-" + i; //deterministic
			seedClone.transform.SetParent(strongBombFragmentsParent);
			rb = seedClone.GetComponent<Rigidbody> ();
			// Angle 0 moves along +z and 90 along +x, each at speed 7.
			rb.velocity = new Vector3(Mathf.Sin (Mathf.Deg2Rad * i), 0, Mathf.Cos (Mathf.Deg2Rad * i)) * 7f;
		}
		Destroy (gameObject);
	}
}
