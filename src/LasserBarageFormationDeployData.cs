/*
 * Editor data for the laser chain deployment, holding the prefabs, the ship stats, and the
 * formation's speed and start distance.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Laser barage formation")]
public class LasserBarageFormationDeployData : DeployableDefenceScriptableObject
{
    public GameObject formationPrefab;

    public DefenceScriptableObject airplaneData;
    public GameObject cruiserPrefab;

    public float movementSpeed = 6.0f;
    public float deployDistance = 20;
}
