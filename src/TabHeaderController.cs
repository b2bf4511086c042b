using UnityEngine;

/// <summary>
/// Called by TabbedPaneController when its tab gets or loses the selection.
/// </summary>
public class TabHeaderController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Select() {
		
	}

	public void Deselect() {

	}
}
