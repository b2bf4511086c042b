using UnityEngine;

/// <summary>
/// Added to escorts when their formation retreats: they leave in a straight line along z, at speed
/// (negative goes towards the ship's side).
/// </summary>
public class MoveStraightOnRetreat : MonoBehaviour {

	public float speed;

	void Update () {
		transform.position += Vector3.forward * speed * Time.deltaTime;
	}
}
