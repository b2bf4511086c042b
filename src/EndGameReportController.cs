/*
 * Fills the end-of-round report. ConfigureReport sets the title, picks the buttons for the ending
 * type, and shows the attacker or defender panel according to the local window configuration. It
 * then fills both panels from GameController's scores. The attacker list shows, per killed unit
 * type, the kills and the deployed units not killed. The defender list shows, per deployed type,
 * the deployed and surviving counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameReportController : MonoBehaviour
{
    public enum EndingType {  RoundOneNormal, RoundTwoNormal, RoundOneSomeoneQuit, RoundTwoSomeoneQuit, Forfeit};
    public EndGameTitleSetter title;
    public Button returnToMenuButton;
    public Button readyForNextRoundButton;
    public Text waitingForEnemy;

    public GameObject actualDefenderScore;
    public Text scoreDeployed;
    public Text bossesDeployed;
    public Text damageDone;
    public Transform defenderDeployedUnits;

    public GameObject actualAttackerScore;
    public Text scoreGained;
    public Text bossesDestroyed;
    public Text distanceTraveled;
    public Transform attackerDestroyedUnits;


    public GameObject killedUnitPrefab;
    public GameObject deployedUnitPrefab;

	/// <summary>
	/// Lets the distance be updated on its own; ConfigureReport overwrites it with the stored score
	/// value.
	/// </summary>
	public void RefreshDistance(float distance)
	{
		distanceTraveled.text = distance.ToString("0");
	}

    private void OnEnable()
    {
        // Frees the cursor whenever the report appears, so its buttons can be clicked.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    public void ConfigureReport(EndingType endingType, string playerName)
    {
        title.SetProperTitle(endingType, playerName);

        // Round-two endings and forfeits only offer a return to the menu. Round-one endings offer
        // readiness for the next round instead. The waiting label is hidden in both cases.
        switch (endingType)
        {
            case EndingType.RoundTwoNormal:
            case EndingType.RoundTwoSomeoneQuit:
            case EndingType.Forfeit:

                returnToMenuButton.gameObject.SetActive(true);
                readyForNextRoundButton.gameObject.SetActive(false);
                waitingForEnemy.gameObject.SetActive(false);
                break;

            default:
                returnToMenuButton.gameObject.SetActive(false);
                readyForNextRoundButton.gameObject.SetActive(true);
                waitingForEnemy.gameObject.SetActive(false);
                break;
        }

        GameController gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        // Only one panel is shown, but both are filled below.
        if (gc.windowConfigurationType == GameController.WindowConfigurationType.Attacker)
        {
            actualAttackerScore.SetActive(true);
            actualDefenderScore.SetActive(false);
        }
        else
        {
            actualAttackerScore.SetActive(false);
            actualDefenderScore.SetActive(true);
        }

        scoreGained.text = gc.attackerScore.score.ToString("0.00");
        bossesDestroyed.text = gc.attackerScore.bossesKilled.ToString("0");
        distanceTraveled.text = gc.attackerScore.distanceTraveled.ToString("0");

        foreach (Transform child in attackerDestroyedUnits.transform)
        {
            Destroy(child.gameObject);
        }

        // Each killed type must also be in killSprites and defenderScore.deployed, otherwise the
        // dictionary lookup throws. Example: 3 killed out of 5 deployed shows 3 and 2.
        foreach(GameController.DeployableUnitType type in gc.attackerScore.kills.Keys)
        {
            GameObject instance = Instantiate(killedUnitPrefab, attackerDestroyedUnits);
            KillListElementController controller = instance.GetComponent<KillListElementController>();
            int killed = gc.attackerScore.kills[type];

            controller.Setup(gc.attackerScore.killSprites[type], killed, gc.defenderScore.deployed[type] - killed);
        }

        scoreDeployed.text = gc.defenderScore.scoreDeployed.ToString("0.00");
        bossesDeployed.text = gc.defenderScore.bossesDeployed.ToString("0");
        damageDone.text = gc.defenderScore.damageDone.ToString("0");

        // Destroy is deferred, so old rows linger until the frame ends while the new ones are
        // added.
        foreach (Transform child in defenderDeployedUnits.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (GameController.DeployableUnitType type in gc.defenderScore.deployed.Keys)
        {
            GameObject instance = Instantiate(deployedUnitPrefab, defenderDeployedUnits);
            KillListElementController controller = instance.GetComponent<KillListElementController>();

            int survived;

            // A deployed type with no survival entry is shown with 0 survivors.
            if(gc.defenderScore.survived.ContainsKey(type))
            {
                survived = gc.defenderScore.survived[type];
            }
            else
            {
                survived = 0;
            }

            controller.Setup(gc.defenderScore.deploySprites[type], gc.defenderScore.deployed[type], survived);
        }
    }
}
