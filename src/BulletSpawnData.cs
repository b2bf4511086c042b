/*
 * Pairs a bullet seed with a time delta in one value.
 */
using UnityEngine;

public struct BulletSpawnData
{
    public string seed;
    public float delta;

    public BulletSpawnData(string seed, float delta)
    {
        this.seed = seed;
        this.delta = delta;
    }
}
