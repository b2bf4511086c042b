/*
 * On hover, gives this UI element its own Canvas with override sorting at order 9999 so it draws
 * above its neighbours. A GraphicRaycaster is added alongside so the element still receives
 * pointer events. On exit, sorting is turned off and both components are destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BringToFrontOnMouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private Canvas canvas;
    private GraphicRaycaster raycaster;

    public void OnPointerEnter(PointerEventData eventData)
    {
        canvas = this.gameObject.GetComponent<Canvas>();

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
        if (canvas != null)
        {
            canvas.overrideSorting = false;
            Destroy(raycaster);
            Destroy(canvas);
        }
    }
}
