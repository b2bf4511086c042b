/*
 * Asset configuring a formation's positions, patrol x bounds, speed, each manoeuvre's duration in
 * seconds and the prefabs it spawns.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Simple airplane formation")]
public class SimpleAirplaneDeployData : DeployableDefenceScriptableObject {
    public Vector3 startPosition;
    public Vector3 deployedPosition;
    /// <summary>
    /// Patrol reverses once x passes either bound.
    /// </summary>
    public float minX;
    public float maxX;

    public int charges = 2;
    //Maneouvres:
    //Deploy
    public float deployTime = 3;
    //Patrol
    public float patrolTime = 4;
    //Charge
    public float chargeTime = 6;
    public Vector3 chargePosition;
    //Retreat
    public float retreatTime = 3;
    public Vector3 retreatPosition;

    public float speed = 1;

    public GameObject formationPrefab;
    public SimpleAirplaneData airplaneData;
}
