/*
 * Toggles a beam object and a bloom object on and off, with each pair of methods switching only
 * its own editor-assigned graphic.
 */
using UnityEngine;

public class HeavyCruiserController : MonoBehaviour
{
    public GameObject beamGraphic;
    public GameObject bloomGraphic;

    public void BeamOn()
    {
        beamGraphic.SetActive(true);
    }

    public void BeamOff()
    {
        beamGraphic.SetActive(false);
    }

    public void BloomOn()
    {
        bloomGraphic.SetActive(true);
    }

    public void BloomOff()
    {
        bloomGraphic.SetActive(false);
    }
}
