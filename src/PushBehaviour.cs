/*
 * A component whose only method, Start, has an empty body.
 */
using UnityEngine;

public class PushBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
}
