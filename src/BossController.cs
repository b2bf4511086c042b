/*
 * Component that only holds the boss's BasicBossData asset.
 */
using UnityEngine;

public class BossController : MonoBehaviour {
    public BasicBossData bossData;
}
