/*
 * Saves the world position at Awake so RestoreStartPosition can put the object back there.
 */
using UnityEngine;

public class RaldaraPlayerContainer : MonoBehaviour {

	private Vector3 startPosition;

	void Awake () {
		startPosition = transform.position;
	}

	public void RestoreStartPosition() {
		transform.position = startPosition;
	}
}
