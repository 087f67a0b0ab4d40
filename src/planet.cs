using UnityEngine;

/// <summary>
/// One of the nine bodies whose mass pulls the ships.
/// </summary>
public class planet : MonoBehaviour {

	public float mass;
}
