using UnityEngine;

public class win : MonoBehaviour {

	private float timer;
	// Use this for initialization
	void Start () {
		timer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		// The win screen returns to the title after 3 seconds.
		if(timer >= 3) Application.LoadLevel("title");
	}
}
