/*
 * Turns the object once to face along its Rigidbody's velocity at start, then removes this
 * component.
 */
using UnityEngine;

public class AutoRotator : MonoBehaviour 
{
	void Start ()
	{
        var rigidbody = GetComponent<Rigidbody>();

        var point = rigidbody.velocity + transform.position;
        transform.LookAt(point, Vector3.up);
        Destroy(this);
	}
}
