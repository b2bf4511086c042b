using UnityEngine;

public class LaserChainFormationController : MonoBehaviour
{
    // Editor set
    public GameObject leftShipAnchor;
    public GameObject rightShipAnchor;
    public GameObject beamObject;

    public float emitterDistance;
    // Numbers set internally
    private GameObject leftShip;
    private GameObject rightShip;

    public float speed;
    public float deployDelay;

    // Use this for initialization
    void Start ()
    {
        // Relies on the deploy script having already placed a cruiser under each anchor.
        leftShip = leftShipAnchor.transform.GetChild(0).gameObject;
        rightShip = rightShipAnchor.transform.GetChild(0).gameObject;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The formation holds still until the delay runs out.
        if(deployDelay > 0)
        {
            deployDelay -= Time.deltaTime;
            return;
        }

        transform.position -= Vector3.forward * speed * Time.deltaTime;

        // In case the delta pushes up past the amount need to spawn exactly on time
        if(deployDelay != 0)
        {
            transform.position += Vector3.forward * speed * deployDelay;
            deployDelay = 0;
        }
	}


    private void OnTriggerEnter(Collider other)
    {
        // The formation removes itself when it reaches the object named Back.
        if(other.gameObject.name == "Back")
        {
            Destroy(gameObject); // So that this happens automatically. because the cruisers are the only thing with collision.
        }
    }

    public void CruiserDestroyed()
    {
        // Destroyed cruisers compare equal to null in Unity, so both counting as gone means the
        // formation can be removed.
        if(leftShip == null && rightShip == null)
        {
            Destroy(gameObject); // So that this happens automatically. because the cruisers are the only thing with collision.
        }
        else
        {
            // The beam is a real problem for the cruisers, so destroy it. Otherwise, we can't tell if one is left
            Destroy(beamObject);
        }
    }
}
