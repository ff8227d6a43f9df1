/*
 * Holds the jump, turn and order audio clips; Instance finds the component on the scene object
 * named "Manager" once and caches it.
 */
using UnityEngine;

namespace manager {
	public class SoundManager : MonoBehaviour {
		//<singleton>
		private static SoundManager oneInstance = null;
		public static SoundManager Instance {
			get {
				// Later calls reuse the cached component instead of searching the scene again.
				if (oneInstance == null) {
					oneInstance = GameObject.Find("Manager").GetComponent<SoundManager>(); 
				}
				return oneInstance;
			}
		}

		public AudioClip AudioClipJump;
		public AudioClip AudioClipTurn;
		public AudioClip AudioClipGiviingOrder;
	}
}
