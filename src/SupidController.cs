/*
 * When tog is set, Update alternately starts or stops the particle system and spawns a copy of
 * inst at (0,1,0), which is destroyed after five seconds.
 */
using UnityEngine;

public class SupidController : MonoBehaviour
{
    public bool tog;
    public ParticleSystem ps;
    private bool isOn;
    public GameObject inst;

    void Update()
    {
        if (tog)
        {
            // Clearing the flag first makes each setting of tog act once rather than every frame.
            tog = false;
            if (isOn) {
                Debug.Log("Stop");
                ps.Stop();
            } else {
                Debug.Log("Play");
                ps.Emit(1);
                ps.Play();
            }
            isOn = !isOn;
            GameObject go = Instantiate<GameObject>(inst);
            go.transform.position = new Vector3(0,1,0);
            Destroy(go, 5f);
        }
    }
}
