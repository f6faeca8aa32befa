using UnityEngine;

public class spriteAnimator : MonoBehaviour {

	public bool isLefySwipe;
	// Use this for initialization
	void Start () {
		// The Animator must define a "LeftSwipe" trigger. It fires once on Start.
		GetComponent<Animator> ().SetTrigger ("LeftSwipe");
	}
}
