/*
 * Serves as a special-ability icon. Init sets its sprite. On hover it gains its own Canvas with
 * override sorting at 9999, so it draws above neighbouring icons, plus a GraphicRaycaster so it
 * still receives pointer events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SAIconController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Image unitImage;

    private Canvas canvas;
    private GraphicRaycaster raycaster;

    public void Init(Sprite sprite)
    {
        unitImage.sprite = sprite;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        canvas = this.gameObject.GetComponent<Canvas>();

        // If a Canvas already exists, no raycaster is added and only its sorting is changed.
        if (canvas == null)
        {
            canvas = this.gameObject.AddComponent<Canvas>();
            raycaster = this.gameObject.AddComponent<GraphicRaycaster>();
        }

        canvas.overrideSorting = true;
        canvas.sortingOrder = 9999;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Exiting turns the override off and removes both components, so the icon falls back into
        // normal draw order.
        if (canvas != null)
        {
            canvas.overrideSorting = false;
            Destroy(raycaster);
            Destroy(canvas);
        }
    }
}
