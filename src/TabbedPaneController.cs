/*
 * Keeps track of one selected tab. Selecting a tab calls Deselect on the previous tab's header and
 * Select on the new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabbedPaneController : MonoBehaviour {

	private GameObject selectedTab;

	void Start () {

	}
	
	void Update () {
	
	}

	public void SelectTab(GameObject tab) {
		if(selectedTab != null) {
			selectedTab.GetComponent<TabHeaderController>().Deselect();
		}
		tab.GetComponent<TabHeaderController>().Select();
		selectedTab = tab;
	}
}
