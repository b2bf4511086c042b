/*
 * Serializable plan holding a name, boss types and nested lists of defender unit types.
 */
using System.Collections.Generic;

[System.Serializable]
public class BattlePlan {
    public List<GameController.BossType> bosses;
    public List<List<GameController.DeployableUnitType>> defenders;
    public string name;
}
