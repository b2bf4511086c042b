using UnityEngine;

public class GameObjectToUiTracker : MonoBehaviour
{
    public Transform trackedObject;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (trackedObject == null)
            return;

        // Puts this UI element at the screen point of the tracked object each frame; nothing
        // happens while no target is set.
        transform.position = Camera.main.WorldToScreenPoint(trackedObject.position);
    }
}
