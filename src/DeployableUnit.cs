/*
 * Abstract base for deployable units. The public DeployAt and DeployWithNoLocation forward to
 * protected abstract implementations, so callers use the public pair while subclasses supply the
 * placement. Subclasses also report their type, load data from an asset, reset, and generate a
 * random location and extra parameters. The GameController is looked up on Start.
 */
using UnityEngine;

public abstract class DeployableUnit : MonoBehaviour {
    private GameController gameController;

    public abstract Vector3 GenerateRandomDeployLocation();
    public abstract float[] GenerateExtraDeployParameters();

    protected abstract bool DeployUnitAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParameters);
    public abstract void Reset();
    protected abstract bool DeployUnitWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParameters);

    public abstract GameController.DeployableUnitType GetDeployableType();
    public abstract void LoadData(DeployableDefenceScriptableObject dataSource);

    void Start() {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    void Update() {

    }

    /// <summary>
    /// Returns the subclass result unchanged. The override must assign localSpawnPosition.
    /// </summary>
    public bool DeployAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParameters) {
        return DeployUnitAt(point, seed, force, delta, out localSpawnPosition, deployDelay, extraParameters);
    }

    public bool DeployWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParameters) {
        return DeployUnitWithNoLocation(seed, force, delta, deployDelay, extraParameters);
    }
}
