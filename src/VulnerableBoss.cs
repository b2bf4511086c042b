/*
 * Boss health that starts temporarily invulnerable, hides its health bar while invulnerable and
 * otherwise sizes two bar images to the hp left and lost. On destruction it notifies the boss
 * controller and the game controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class VulnerableBoss : VulnerableObject
{
    #region public variables
    public Image remainingHealth;
    public Image missingHealth;
    public RectTransform healthBar;
    #endregion

    #region public methods
    void Start()
    {
        temporaryInvulnerability = true;
        Setup();
    }

    void Update()
    {
        // The bar's parent is toggled only when it disagrees with the invulnerability flag.
        if (temporaryInvulnerability && healthBar.parent.gameObject.activeSelf)
        {
            healthBar.parent.gameObject.SetActive(false);
        }
        else if (!temporaryInvulnerability && !healthBar.parent.gameObject.activeSelf)
        {
            healthBar.parent.gameObject.SetActive(true);
        }
        if (healthBar.parent.gameObject.activeSelf)
        {
            // The missing share of maximum hp times the bar width goes to the missing image and
            // the rest to the remaining image, so the two widths add up to the bar.
            var missingHealthRatio = (objectProps.hp - hp) / objectProps.hp;
            var missingHealthPoints = missingHealthRatio * healthBar.rect.width;
            remainingHealth.rectTransform.sizeDelta = new Vector2(healthBar.rect.width - missingHealthPoints, remainingHealth.rectTransform.sizeDelta.y);
            missingHealth.rectTransform.sizeDelta = new Vector2(missingHealthPoints, missingHealth.rectTransform.sizeDelta.y);
        }
    }

    public override void ObjectDestroyed()
    {
        // The canvas is removed, the controller on this object runs its destroyed actions and the
        // base cleanup scores the kill; the game controller is told last, so its report holds it.
        GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        Destroy(healthBar.GetComponentInParent<Canvas>().gameObject);
        base.SendMessage("PerformBossDestroyedAtions");
        base.ObjectDestroyed();
        gameController.BossDestroyed(((BasicBossData)objectProps).bossType);
    }
    #endregion
}
