/*
 * Fills a container with one icon per special ability of a given boss type. It first clears the
 * old icons, then instantiates the prefab once per ability and hands each one its sprite through
 * SAIconController.
 */
using UnityEngine;

public class BossDetailSpecialAbilityLister : MonoBehaviour
{
    public GameObject specialAbilityPrefab;
    public Sprite movementSprite;
    public Sprite projectileShootingSprite;
    public Sprite forwardBeamSprite;
    public Sprite lateralBeamSprite;

    public void ListSpecialAbilities(GameObject list, GameController.BossType bossType)
    {
        // Destroy is deferred to the end of the frame, so old children still exist during this
        // call and the new icons are appended after them.
        foreach (Transform child in list.transform)
        {
            Destroy(child.gameObject);
        }

        // Boss types without a case here leave the container empty.
        switch (bossType)
        {
            case GameController.BossType.SimpleBoss:
                InstantiateAndAssignSprite(movementSprite, list);
                InstantiateAndAssignSprite(projectileShootingSprite, list);
                break;
            case GameController.BossType.LaserBoss:
                InstantiateAndAssignSprite(movementSprite, list);
                InstantiateAndAssignSprite(forwardBeamSprite, list);
                InstantiateAndAssignSprite(lateralBeamSprite, list);
                break;
        }
    }

    private void InstantiateAndAssignSprite(Sprite sprite, GameObject list)
    {
        // The prefab must carry an SAIconController. Without one, GetComponent returns null and
        // Init throws.
        GameObject instancedObject = Instantiate(specialAbilityPrefab, list.transform);
        SAIconController instanceController = instancedObject.GetComponent<SAIconController>();
        instanceController.Init(sprite);
    }
}
