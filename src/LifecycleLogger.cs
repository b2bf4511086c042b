using UnityEngine;

/// <summary>
/// Logs the object name when it starts and when it is destroyed, to trace lifetimes.
/// </summary>
public class LifecycleLogger : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Debug.Log("Start:" + gameObject.name);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
        Debug.Log("OnDestroy:" + gameObject.name);
    }
}
