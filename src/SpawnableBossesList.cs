using UnityEngine;

/// <summary>
/// Asset listing the bosses a battle plan can choose from, one entry per boss type.
/// </summary>
[CreateAssetMenu(menuName = "Deployable collections/Spawnable bosses list")]
public class SpawnableBossesList : ScriptableObject
{
	public BasicBossData[] bossesAvailable;
}
