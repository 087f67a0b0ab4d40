using UnityEngine;

/// <summary>
/// An item that ships carry to the earth. While taken it follows its target; Respawn puts it back
/// where it started.
/// </summary>
public class item : MonoBehaviour {

	public int item_id;
	public bool isTaken;
	public GameObject target;

	private Vector3 startingPos;

	void Start () {
		startingPos = transform.position;
	}

	void Update () {
		if (isTaken) transform.position = target.transform.position;
	}

	public void Respawn () {
		isTaken = false;
		target = null;
		transform.position = startingPos;
	}
}
