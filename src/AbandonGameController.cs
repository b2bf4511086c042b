/*
 * Shows the abandon panel's give-up options each time it is enabled, finding the GameController by
 * tag. In the final round only forfeit is shown. Otherwise forfeit is shown next to the give-up
 * option for this window's role.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbandonGameController : MonoBehaviour
{
    public GameObject attackerGivesUp;
    public GameObject defenderGivesUp;
    public GameObject forfeit;

    private void OnEnable()
    {
        Debug.Log("On enable...");
        GameController gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        if (gc.networkController.finalRound)
        {
            forfeit.SetActive(true);
            attackerGivesUp.SetActive(false);
            defenderGivesUp.SetActive(false);
        }
        else
        {
            // Any configuration other than Attacker is treated as the defender here.
            if (gc.windowConfigurationType == GameController.WindowConfigurationType.Attacker)
            {
                attackerGivesUp.SetActive(true);
                defenderGivesUp.SetActive(false);
            }
            else
            {
                attackerGivesUp.SetActive(false);
                defenderGivesUp.SetActive(true);
            }
            forfeit.SetActive(true);
        }
    }

}
