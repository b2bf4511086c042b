/*
 * Colours a slider's knob from its value each frame: below 0.3 the knob is red fading in, and
 * above that it shifts from red through yellow to green.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldIconColorController : MonoBehaviour {

    Image knob;
    Slider slider;

	// Use this for initialization
	void Start () {
        slider = GetComponent<Slider>();
        knob = slider.targetGraphic.GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
        // Mathf.Lerp clamps its fraction, so 0.3 gives red, 0.65 yellow and 1 green, while 0.15
        // gives half-transparent red.
        if (slider.value < 0.3f) {
            knob.color = new Color(1, 0, 0, Mathf.Lerp(0, 1, slider.value / 0.3f));
        } else {
            knob.color = new Color(Mathf.Lerp(1, 0, (slider.value - 0.65f) / 0.35f), Mathf.Lerp(0, 1, (slider.value - 0.30f) / 0.35f), 0, 1);
        }
		
	}
}
