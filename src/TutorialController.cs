/*
 * Drives the tutorial screens. Start disables the DefenderAI component, destroys every child of
 * the DefenderObjects object and activates the sequence under Canvas/InitialSequence.
 * LoadNewSequence deactivates the current sequence before finding and activating the named one
 * under Canvas, so only one sequence is updated at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialController : MonoBehaviour
{
    private DefenderAI defenderAI;
    private GameObject _defenderObjects;
    /// <summary>
    /// Looked up by tag on first use and cached; a null result is not kept, so later reads search
    /// again.
    /// </summary>
    private GameObject defenderObjects
    {
        get
        {
            if (_defenderObjects == null)
            {
                _defenderObjects = GameObject.FindGameObjectWithTag("DefenderObjects");
            }
            return _defenderObjects;
        }
    }

    public TutorialSequence activeSequence;

    public void ActivateDefenderTraining()
    {
    }

    public void ActivateAttackerTraining()
    {
        LoadNewSequence("AttackerSequence");
    }

    private void LoadNewSequence(string sequenceName)
    {
        activeSequence.DeActivate();
        activeSequence = transform.Find("Canvas/" + sequenceName).GetComponent<TutorialSequence>();
        activeSequence.Activate();
    }

    // Use this for initialization
    void Start ()
    {
        defenderAI = GameObject.FindGameObjectWithTag("AI").GetComponent<DefenderAI>();
        defenderAI.enabled = false;
        GameObject defObj = defenderObjects;

        // Clearing is skipped when no DefenderObjects object exists.
        if (defObj != null)
        {
            foreach (Transform child in defObj.transform)
            {
                Destroy(child.gameObject);
            }
        }

        activeSequence = transform.Find("Canvas/InitialSequence").GetComponent<TutorialSequence>();
        activeSequence.Activate();
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
