/*
 * Makes the object pulse each frame by scaling X and Y between 1.0 and 1.1, out of phase with each
 * other.
 */
using UnityEngine;

public class ButtonWiggle : MonoBehaviour {

	private float counter;
	private float scaleX;
	private float scaleY;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		counter = counter + 0.01f;
		scaleX = (Mathf.Sin(counter * 10) + 1) / 2 * 0.1f + 1;
		scaleY = (Mathf.Cos(counter * 10) + 1) / 2 * 0.1f + 1;

		transform.localScale = new Vector3(scaleX , scaleY , 1.0f);

		// 31.415928 × 10 ≈ 100π, fifty full periods, so the reset causes no visible jump.
		if(counter > 31.415928f)
			counter = 0.0f;
	}
}
