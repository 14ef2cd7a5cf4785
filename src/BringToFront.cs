/*
 * Moves its object to the last sibling position on every enable, so it draws above its siblings.
 */
using UnityEngine;

public class BringToFront : MonoBehaviour {

	void OnEnable () {
		transform.SetAsLastSibling();
	}
}
