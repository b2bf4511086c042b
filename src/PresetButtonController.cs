/*
 * Represents one preset button in the battle planner. ChangeName renames both the object and its
 * label, then rebuilds the parent layout at once so the new width applies. Activate makes the
 * button non-interactable and DeActivate undoes that. Every pointer click is reported to
 * BattlePlannerController.SelectPreset with false. This handler is a component of its own rather
 * than the Button's onClick, so it still runs while the button is non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PresetButtonController : MonoBehaviour, IPointerClickHandler
{
    public Button button;
    public Text buttonText;

    public void ChangeName(string name)
    {
        button.name = name;
        buttonText.text = name;
        // The parent must be a RectTransform, or the cast throws.
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)this.transform.parent);
    }

    public string GetName()
    {
        return buttonText.text;
    }

    public void Activate()
    {
        button.interactable = false;
    }

    public void DeActivate()
    {
        button.interactable = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        this.GetComponentInParent<BattlePlannerController>().SelectPreset(this, false);
    }
}
