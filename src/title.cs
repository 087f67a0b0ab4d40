using UnityEngine;

public class title : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Si une touche est pressée
		if (Input.anyKey) {

		}
	}
}
