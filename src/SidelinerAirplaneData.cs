/*
 * Asset giving a sideliner its prefab and bullets, also used as its damage properties.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Sideliner airplane")]
public class SidelinerAirplaneData : DefenceScriptableObject {
	public GameObject prefab;
	public BulletData bulletData;
}
