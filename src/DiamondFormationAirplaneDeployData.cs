/*
 * Data for the diamond formation: start, deployed and retreat positions, the durations of the
 * deploy and retreat moves, the formation prefab and each plane's data.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Diamond airplane formation")]
public class DiamondFormationAirplaneDeployData : DeployableDefenceScriptableObject {
    public Vector3 startPosition;
    public Vector3 deployedPosition;
    public Vector3 retreatPosition;
    public float deployTime = 3.0f;
    public float retreatTime = 3.0f;
    public GameObject formationPrefab;
    public SimpleAirplaneData airplaneData;
}
