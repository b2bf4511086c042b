using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Laser drone info")]
public class LaserDroneInfo : DeployableDefenceScriptableObject
{
    // All of these need to be manually entered in the editor
    public float deploySpeed;
    public float startPosition;
    public float deployedPosition;
    public float rotateTime;
    public float moveSpeed;
    public float retreatSpeed;
    public float laserWarmupTime;

    /// <summary>
    /// The minx and maxx bounds limit x, while miny and maxy limit z.
    /// </summary>
    public float minx;
    public float maxx;
    public float miny;
    public float maxy;

    public GameObject prefab;
}
