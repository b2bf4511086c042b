/*
 * Deploys a Buldog unit. It picks a random x within the data's range at the deployed z and creates
 * the prefab under DefenderObjects. It then wires the BuldogInfo data into the new unit's
 * VulnerableObject, DamageDealer and controller.
 */
using UnityEngine;

public class BuldogDeployScript : DeployableUnit {

    BuldogInfo deployData;

    public override Vector3 GenerateRandomDeployLocation() {
        // The height is fixed at 2, matching DeployUnitAt.
        return new Vector3(Random.Range(deployData.minx, deployData.maxx), 2f, deployData.deployedPosition);
    }

    public override float[] GenerateExtraDeployParameters()
    {
        return new float[] {};
    }

    public override GameController.DeployableUnitType GetDeployableType()
    {
        return GameController.DeployableUnitType.Buldog;
    }

    public override void LoadData(DeployableDefenceScriptableObject dataSource)
    {
        deployData = (BuldogInfo)dataSource;
    }

    protected override bool DeployUnitAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParameters)
    {
        Transform parent = GameObject.FindGameObjectWithTag("DefenderObjects").transform;
        point.y = 2f;
        GameObject buldog = Instantiate(deployData.prefab, parent);
        // Shifts the spawn along +z by deploySpeed × delta; e.g. deploySpeed 4 and delta 0.25 add
        // 1.
        buldog.transform.position = point + new Vector3(0, 0, deployData.deploySpeed * delta);
        localSpawnPosition = buldog.transform.position; 
        // The seed becomes the object name, which the controller also uses as the prefix of its
        // bullet seeds.
        buldog.name = seed;
        VulnerableObject vObject = buldog.GetComponent<VulnerableObject>();
        vObject.objectProps = deployData;
        buldog.GetComponent<DamageDealer>().objectProps = deployData;
        BuldogController controller = buldog.GetComponent<BuldogController>();
        controller.Init(deployData);
        // Destruction reports the unit out of play through the controller.
        vObject.actionOnDestroyed = controller.FormationOutOfPlay;

        // Always reports success; force and deployDelay are not used here.
        return true;
    }

    protected override bool DeployUnitWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParams)
    {
        return DeployUnitAt(GenerateRandomDeployLocation(), seed, force, delta, out Vector3 ignored, deployDelay, extraParams);
    }

    public override void Reset()
    {
    }
}
