/*
 * Asset of boss settings: size, distance, type, prefab, movement speed, and an industry value
 * defaulting to 1200.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Basic boss data")]
public class BasicBossData : DeployableDefenceScriptableObject {
    public float size;
    public float distance;

    public GameController.BossType bossType;
    public GameObject prefab;
    public float moveSpeed;

    public int industryValue = 1200;
}
