/*
 * Asset giving a mini shooter its prefab and bullets, also used as its damage properties.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Mini shooter airplane")]
public class MiniShooterData : DefenceScriptableObject {
	public GameObject prefab;
	public BulletData bulletData;
}
