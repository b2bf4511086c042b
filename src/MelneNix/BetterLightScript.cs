/*
 * Fades the Light on this object linearly to zero over life seconds, then destroys the object if
 * killAfterLife is set.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MelneNix {
public class BetterLightScript : MonoBehaviour {

	private Light li;
	private float initIntensity;
	[Header("Seconds to dim the light")]
	public float life=0.2f;
	public bool killAfterLife=true;


	// Use this for initialization
	void Start () {
		if(gameObject.GetComponent<Light>()){
			li=gameObject.GetComponent<Light>();
			initIntensity=li.intensity;
		}
		else{
			print ("No light object found on "+gameObject.name);
		}
	}

	// Update is called once per frame
	void Update () {
		if(gameObject.GetComponent<Light>()){
			// Each second removes initIntensity/life. For example, intensity 2 with life 0.2 loses
			// 10 per second and reaches zero after 0.2 s.
			li.intensity-=initIntensity*(Time.deltaTime/life);
			if(killAfterLife && li.intensity<=0){
				Destroy(gameObject);
			}
		}
	}
}

}
