/*
 * Repeatedly spawns chosenEffect at this object's position, keeps each copy for loopTimeLimit
 * seconds, destroys it, then starts the cycle again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.Characters.ThirdPerson;

namespace MelneNix {
	
	public class loopScript : MonoBehaviour {
		
		public GameObject chosenEffect;
		public float loopTimeLimit = 2f;
		
		void Start() {
			PlayEffect ();
		}
		
		public void PlayEffect() {
			StartCoroutine ("EffectLoop");
		}
		
		IEnumerator EffectLoop() {
			GameObject effectPlayer = Instantiate ( chosenEffect, transform.position, transform.rotation ) as GameObject;
			yield return new WaitForSeconds (loopTimeLimit);
			Destroy (effectPlayer);

			// Each pass starts a new coroutine instead of looping inside this one.
			PlayEffect ();
		}
	}
}
