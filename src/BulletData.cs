/*
 * Data asset for a simple bullet: prefab, travel speed and firing sound.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Bullet Data/Simple bullet")]
public class BulletData : DefenceScriptableObject
{
    public GameObject prefab;
    public float speed;
    public AudioClip shootClip;
}
