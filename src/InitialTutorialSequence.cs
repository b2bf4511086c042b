/*
 * Shows the opening choice screen. Activation selects an empty boss list and takes the ship from
 * the player. Every frame the weapon is kept off, and if control or a hidden cursor has come back,
 * the cursor is freed and control removed again. ChooseAttacker and ChooseDefender hand over to
 * TutorialController, and deactivation returns control to the player.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InitialTutorialSequence : TutorialSequence
{
    private GameObject canvasPrefab;
    public GameObject mainPanel;
    public TutorialController controller;
    private GameController gameController;

    protected override void DoActivate()
    {
        mainPanel.SetActive(true);
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        BossesList bosses = new BossesList();
        bosses.bosses = new int[0];

        gameController.worldMover.SelectBosses(bosses);

        gameController.eventCore.shipControls.shipControlledByPlayer = false;
    }

    protected override void DoUpdate()
    {
        gameController.eventCore.shipControls.currentWeaponry.SwitchWeaponOff();

        if (gameController.eventCore.shipControls.shipControlledByPlayer || !Cursor.visible)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Cursor.lockState = CursorLockMode.Confined;
            gameController.eventCore.shipControls.shipControlledByPlayer = false;
        }
    }

    public void ChooseAttacker()
    {
        controller.ActivateAttackerTraining();
    }

    public void ChooseDefender()
    {
        controller.ActivateDefenderTraining();
    }

    protected override void DoDeActivate()
    {
        mainPanel.SetActive(false);
        gameController.eventCore.shipControls.shipControlledByPlayer = true;
    }
}
