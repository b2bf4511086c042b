/*
 * Each frame, places the ship icon along a progress bar according to worldMover.progressToBoss.
 * Whenever the number of bosses left to spawn changes and is not zero, it shows the next boss's
 * sprite and rebuilds the slot list. Killed bosses come first and are marked, followed by those
 * still to spawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossMonitor : MonoBehaviour
{
    public Transform bossesLeftPanel;
    public GameObject bossSlotPrefab;
    public RectTransform shipImage;
    public RectTransform distanceToBossPanel;
    public Image bossImage;
    public WorldMover worldMover;
    /// <summary>
    /// Starts at -1, which no Count can equal, so the first frame with any pending boss triggers a
    /// rebuild.
    /// </summary>
    private int bossesCount = -1;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        float ratio = worldMover.progressToBoss;

        // Keeps a 5-unit margin at each end and leaves room for the ship and boss images. Example:
        // panel 500, ship 40, boss 60 gives rightX = 395, and a ratio of 0.5 gives newX = 5 + 390
        // * 0.5 = 200.
        float leftX = 5;
        float rightX = distanceToBossPanel.rect.width - shipImage.rect.width - bossImage.transform.GetComponent<RectTransform>().rect.width - 5;

        float newX = leftX + ((rightX - leftX) * ratio);

        shipImage.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(newX, 0);

        // When the count reaches zero, nothing is rebuilt and the boss image keeps its last
        // sprite.
        if (bossesCount != worldMover.bossesLeftToSpawn.Count && worldMover.bossesLeftToSpawn.Count > 0)
        {
            bossesCount = worldMover.bossesLeftToSpawn.Count;
            bossImage.sprite = worldMover.bossesLeftToSpawn[0].buttonSprite;
            UpdateBossList();
        }
    }

    private void UpdateBossList()
    {
        foreach (Transform child in bossesLeftPanel)
        {
            Destroy(child.gameObject);
        }

        // Order on screen follows the lists: killed bosses, then the ones still to spawn.
        foreach (BasicBossData boss in worldMover.bossesKilled)
        {
            GameObject newSlot = Instantiate(bossSlotPrefab, bossesLeftPanel);
            BossSlotController slotController = newSlot.GetComponent<BossSlotController>();
            slotController.SetSprite(boss.buttonSprite);
            slotController.BossWasKilled();
        }

        foreach (BasicBossData boss in worldMover.bossesLeftToSpawn)
        {
            GameObject newSlot = Instantiate(bossSlotPrefab, bossesLeftPanel);
            BossSlotController slotController = newSlot.GetComponent<BossSlotController>();
            slotController.SetSprite(boss.buttonSprite);
        }
    }
}
