using UnityEngine;

/// <summary>
/// A player's collection: element item_id shows once that item is delivered.
/// </summary>
public class collection : MonoBehaviour {

	public GameObject[] elements;
}
