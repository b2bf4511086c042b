/*
 * Asset giving a launched fighter's speed, shooting frequency and prefab.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Fighter properties")]
public class LaunchedFighterProperties : DefenceScriptableObject {
    public float speed;
    public float shootingFrequency;

    public GameObject prefab;
}
