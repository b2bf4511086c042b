/*
 * Forwards door animation completion calls from the model object to the main BuldogController.
 */
using UnityEngine;

public class BuldogModelController : MonoBehaviour
{
    public BuldogController mainController;

    public void DoorsOpenAnimationComplete() {
        mainController.DoorsOpenAnimationComplete();
    }

    public void DoorsClosedAnimationComplete() {
        mainController.DoorsClosedAnimationComplete();
    }
}
