/*
 * Plain data holder pairing a UI Button with a float time.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreInput {
	public Button InputSource{ get; set; }
	public float InputTime { get; set; }
}
