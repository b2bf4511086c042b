/*
 * One entry in a deployable catalogue: the unit data to deploy, its group, cost, cooldown between
 * deployments and whether only one may be active.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Deployable collections/Deployable element")]
public class DeployableElement : ScriptableObject
{
    public enum UnitGroup { Airplanes, Turrets, Bosses, AircraftLaunchers, ShieldBoosters, MovingObstacles };

    public float cooldownBetweenDeployments;
    
    public DeployableDefenceScriptableObject unitToDeploy;

    public bool onlyOneActive;
    public UnitGroup group;

    public bool active;
    public int cost = 240;
}
