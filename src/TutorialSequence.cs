/*
 * Gives each tutorial screen a common lifecycle: Activate and DeActivate set a flag and call the
 * subclass hooks, and Unity's per-frame Update forwards to DoUpdate only while that flag is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class TutorialSequence : MonoBehaviour {

    private bool currentScreen;

     public void Activate()
    {
        currentScreen = true;
        DoActivate();
    }

    public void DeActivate()
    {
       currentScreen = false;
       DoDeActivate();
    }

    private void Update()
    {
        if (currentScreen)
        {
            DoUpdate();
        }
    }

    protected abstract void DoActivate();

    protected abstract void DoDeActivate();

    protected abstract void DoUpdate();
}
