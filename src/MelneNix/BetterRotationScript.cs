/*
 * Spins the object every frame by rotateVector degrees per second, about local or world axes as
 * rotateSpace selects.
 */
using UnityEngine;

namespace MelneNix {
public class BetterRotationScript : MonoBehaviour {

	public enum spaceEnum
	{
		Local,
		World
	}
	public spaceEnum rotateSpace;
	[Header("Rotate axises by degrees per second")]
	public Vector3 rotateVector=Vector3.zero;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(rotateSpace==spaceEnum.Local){
			// Scaling by deltaTime keeps the spin rate independent of frame rate.
			transform.Rotate (rotateVector*Time.deltaTime);
		}
		if(rotateSpace==spaceEnum.World){
			transform.Rotate (rotateVector*Time.deltaTime, Space.World);
		}

	}

}

}
