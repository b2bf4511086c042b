/*
 * Asset holding one airplane's prefab and bullet settings.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Simple airplane")]
public class SimpleAirplaneData : DefenceScriptableObject
{
    public GameObject prefab;
    public BulletData bulletData;
}
