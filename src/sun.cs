/*
 * Shows a laughing or sad sun sprite for three seconds when called, and then goes back to the
 * regular sprite. Ships call Laught when they hit the sun and Sad when two ships collide.
 */
using UnityEngine;

public class sun : MonoBehaviour {

	public Sprite sun_regular;
	public Sprite sun_laught;
	public Sprite sun_sad;

	private bool isLaughting;
	private float laughingTime;

	void Start () {
	
	}
	
	void Update () {

		// Rire
		laughingTime -= Time.deltaTime;
		// Sad also sets isLaughting, so either face reverts when its timer runs out, and a new
		// call restarts the three seconds.
		if (isLaughting && laughingTime < 0.0f) {
			isLaughting = false;
			gameObject.GetComponent<SpriteRenderer>().sprite = sun_regular;
		}
	}

	//! Le soleil rie
	public void Laught() {
		isLaughting = true;
		laughingTime = 3.0f;
		gameObject.GetComponent<SpriteRenderer>().sprite = sun_laught;
	}

	//! Le soleil est triste
	public void Sad() {
		isLaughting = true;
		laughingTime = 3.0f;
		gameObject.GetComponent<SpriteRenderer>().sprite = sun_sad;
	}
}
