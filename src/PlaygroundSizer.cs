/*
 * Lays out a three-column play screen, in edit mode as well as play mode. Each frame the middle
 * column is as wide as its height times middleAspectRatio. The remaining width is split evenly
 * between the left and right columns, each kept at or above its minimum. When GameController's
 * window configuration differs from the cached mode, it switches the ratio, minimums, masks and
 * side panels, and activates the matching camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlaygroundSizer : MonoBehaviour
{
    public RectTransform left;
    public RectTransform right;
    public RectTransform middle;
    public RectTransform fullScreen;

    /// <summary>
    /// Middle width per unit of height. For example, a height of 1000 with a ratio of 1.2 gives a
    /// width of 1200.
    /// </summary>
    public float middleAspectRatio;
    public GameController.WindowConfigurationType mode;

    /// <summary>
    /// The three size fields below are recalculated every Update, so values typed into them do not
    /// persist.
    /// </summary>
    public float allHeight;
    public float middleWidth;
    public float allWidth;

    public GameObject attackerPlaygroundMask;
    public GameObject defenderPlaygroundMask;

    public GameObject attackerSpecificLeft;
    public GameObject defenderSpecificLeft;
    public GameObject attackerSpecificRight;
    public GameObject defenderSpecificRight;

    public GameController gameController;

    /// <summary>
    /// Has no initializer, so it is 0 unless set in the inspector.
    /// </summary>
    public float minLeftWidthDefender;

    public float minLeftWidth = 100;
    public float minRightWidth = 100;

    public float minLeftWidthAttacker = 100;
    public float minRightWidthAttacker = 190;
    public float minRightWidthDefender = 190;

    public float normalAttackerRatio = 1.2f;
    public float normalDefenderRatio = 0.71f;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any inspector value with this object's own RectTransform.
        fullScreen = GetComponent<RectTransform>();
    }

    public void PerformWindowSetup()
    {
        
        if (gameController.windowConfigurationType == GameController.WindowConfigurationType.Attacker)
        {
            gameController.attackerCamera.gameObject.SetActive(true);
            gameController.defenderCameraMonitor.gameObject.SetActive(false);
        }
        else
        {
            gameController.attackerCamera.gameObject.SetActive(false);
            gameController.defenderCameraMonitor.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Since mode is serialized, if it already equals the controller's value no switch happens,
        // and the scene must already match that mode.
        if(gameController != null && mode != gameController.windowConfigurationType)
        {
            mode = gameController.windowConfigurationType;

            if (mode == GameController.WindowConfigurationType.Defender)
            {
                SwitchToDefenderMode();
            }
            else
            {
                SwitchToAttackerMode();
            }

            PerformWindowSetup();
        }

        allHeight = fullScreen.rect.height;
        middleWidth = allHeight * middleAspectRatio;

        allWidth = fullScreen.rect.width;

        // Example: 1920 wide by 1000 high at ratio 1.2 gives a middle of 1200 and sides of 360
        // each. At 1300 wide the sides compute to 50 and are raised to their minimums, so the
        // total can exceed the screen width.
        left.sizeDelta = new Vector2(Mathf.Max(minLeftWidth, (allWidth - middleWidth) / 2), allHeight);
        right.sizeDelta = new Vector2(Mathf.Max(minRightWidth, (allWidth - middleWidth) / 2), allHeight);
        middle.sizeDelta = new Vector2(middleWidth, allHeight);
    }

    public void SwitchToDefenderMode()
    {
        middleAspectRatio = normalDefenderRatio;

        minRightWidth = minRightWidthDefender;
        minLeftWidth = minLeftWidthDefender;

        attackerPlaygroundMask.SetActive(false);
        defenderPlaygroundMask.SetActive(true);

        attackerSpecificLeft.SetActive(false);
        defenderSpecificLeft.SetActive(true);
        attackerSpecificRight.SetActive(false);
        defenderSpecificRight.SetActive(true);
    }

    public void SwitchToAttackerMode()
    {
        middleAspectRatio = normalAttackerRatio;

        minRightWidth = minRightWidthAttacker;
        minLeftWidth = minLeftWidthAttacker;

        attackerPlaygroundMask.SetActive(true);
        defenderPlaygroundMask.SetActive(false);

        attackerSpecificLeft.SetActive(true);
        defenderSpecificLeft.SetActive(false);
        attackerSpecificRight.SetActive(true);
        defenderSpecificRight.SetActive(false);
    }
}
