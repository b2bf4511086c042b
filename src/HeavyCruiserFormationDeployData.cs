/*
 * Asset holding a heavy cruiser formation's tuning: approach and retreat positions, movement
 * bounds, timings for each phase, and the prefabs and damage properties of the cruiser and
 * escorts.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Heavy cruiser formation")]
public class HeavyCruiserFormationDeployData : DeployableDefenceScriptableObject {
	public Vector3 startPosition;
	public Vector3 deployedPosition;
	public Vector3 retreatPosition;
	public float minx;
	public float maxx;
	/// <summary>
	/// The controller uses miny and maxy as bounds on z, not y.
	/// </summary>
	public float miny;
	public float maxy;
	public float escortRotationSpeed;
	public float deployTime;
	public float retreatTime;
	public float formationMoveSpeed;
	public float reloadTime;
	public float warmUpTime;
	public float dischargeTime;
	public float beamWidth;
	public GameObject escortPrefab;
	public GameObject heavyCruiserPrefab;
	public GameObject formationPrefab;
	public DefenceScriptableObject heavyCruiserParams;
	public DefenceScriptableObject escortParams;
}
