/*
 * One slot in the boss list. It sets the boss sprite and, when told the boss was killed, shows an
 * overlay that nothing here hides again.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossSlotController : MonoBehaviour
{
    public Image bossImage;
    public GameObject bossKilledOverimage;

    public void SetSprite(Sprite sprite)
    {
        bossImage.sprite = sprite;
    }

    public void BossWasKilled()
    {
        bossKilledOverimage.SetActive(true);
    }
}
