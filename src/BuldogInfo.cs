/*
 * Tunable data asset for the Buldog: deploy and retreat speeds; shield, shooting and
 * immobilization timings; movement bounds; and the unit and bullet data.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Buldog info")]
public class BuldogInfo : DeployableDefenceScriptableObject
{
    public float deploySpeed;
    public float startPosition;
    public float deployedPosition;
    public float absorbTime;

    public float imobilizedTime;
    public float damageToExtraShootingTimeConversion;
    public float baseShootingTime = 0.75f;
    public float shootingFrequency = 0.1f;
    public float shootingInaccuracy = 10f;
    public float moveSpeed;
    public float retreatSpeed;
    /// <summary>
    /// Random move bounds: minx/maxx apply to x and miny/maxy apply to z.
    /// </summary>
    public float minx, maxx, miny, maxy;
    public GameObject prefab;
    public BulletData bulletData;
}
