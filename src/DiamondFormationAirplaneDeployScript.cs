/*
 * Deploys a diamond airplane formation. It spawns the formation prefab at the fixed start
 * position, creates one airplane per diamond slot and hands timing to
 * DiamondFormationController.StartAction. Any given location is ignored because the formation
 * follows the positions in its deploy data. Each plane is named from the seed and a running
 * counter and reports its destruction to the controller. In single-player with the attacker AI
 * active, each plane is also registered as a danger object.
 */
using UnityEngine;

public class DiamondFormationAirplaneDeployScript : DeployableUnit
{   
    public Vector3 startPosition;
    /// <summary>
    /// Never reset here, so plane names keep counting across formations deployed by this script.
    /// </summary>
    int intSeq = 0;
    string seed;
    DiamondFormationController airplaneFormationController;
    DiamondFormationAirplaneDeployData deployData;
    GameController gameController;

    protected override bool DeployUnitAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParams)
    {
        // No location is used, so the reported spawn position is zero.
        localSpawnPosition = Vector3.zero;
        return DeployUnitWithNoLocation(seed, force, delta, deployDelay, extraParams);
    }

    protected override bool DeployUnitWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParams)
    {
        //Create the Diamond Formation
        GameObject formationCenter = Instantiate(deployData.formationPrefab);
        formationCenter.transform.position = deployData.startPosition;
        formationCenter.transform.SetParent(GameObject.FindGameObjectWithTag("DefenderObjects").transform);
        // Stored before InstantiateFormation, which names the planes from it.
        this.seed = seed;
        airplaneFormationController = formationCenter.GetComponent<DiamondFormationController>();
        airplaneFormationController.deployData = deployData;
        if (gameController == null)
            gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        InstantiateFormation(formationCenter.transform);
        // Time already elapsed is taken off the delay, e.g. deployDelay 2 and delta 0.5 leave 1.5
        // s of waiting; a result of zero or less starts the deploy move at once.
        airplaneFormationController.StartAction(deployDelay - delta);

        return true;
    }

    void InstantiateFormation(Transform parentTransform) {
        // Sized from the diamond slots, so planesInFormation[i] and diamondFormation[i] share an
        // index, which UpdateFormation depends on.
        airplaneFormationController.planesInFormation = new Transform[airplaneFormationController.diamondFormation.Length];
        for (int i = 0; i < airplaneFormationController.diamondFormation.Length; i++) {
            GameObject airplane = Instantiate(deployData.airplaneData.prefab);
            airplane.transform.SetParent(parentTransform);
            airplane.transform.localPosition = airplaneFormationController.diamondFormation[i].transform.localPosition;
            airplane.transform.localRotation = Quaternion.identity;
            airplane.name = seed + intSeq;

            VulnerableObject vObject = airplane.GetComponent<VulnerableObject>();
            vObject.objectProps = deployData.airplaneData;
            // planesLeft counts up here and PlaneDestroyed counts it down; reaching zero takes the
            // formation out of play.
            airplaneFormationController.planesLeft++;

            vObject.actionOnDestroyed = airplaneFormationController.PlaneDestroyed;

            airplane.GetComponent<DamageDealer>().objectProps = deployData.airplaneData;
            if (gameController.singlePlayer && gameController.attackerAIactive) {
                GameObject.FindGameObjectWithTag("AI").GetComponent<AttackerAI>().AddDangerObject(airplane, 1.5f, Vector3.zero);
            }

            airplaneFormationController.planesInFormation[i] = airplane.transform;

            intSeq++;
        }
    }

    public override GameController.DeployableUnitType GetDeployableType()
    {
        return GameController.DeployableUnitType.DiamondFormationAirplane;
    }

    public override void LoadData(DeployableDefenceScriptableObject dataSource)
    {
        deployData = (DiamondFormationAirplaneDeployData) dataSource;
    }

    public override Vector3 GenerateRandomDeployLocation()
    {
        //Since the formation always has the same beginning and final positions, so we don't need this here.
        return Vector3.zero;
    }

    public override float[] GenerateExtraDeployParameters()
    {
        return new float[0];
    }

    public override void Reset()
    {
        //We don't need this at this point
    }
}
