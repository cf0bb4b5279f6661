/*
 * Turns the model to face the sign of direction by flipping its x scale, then restarts the go
 * animation from its first frame.
 */
using UnityEngine;

public class RaldaraPlayerModel : MonoBehaviour {

	[Header("go animation")]
	public Animator modelAnimator;
	public string goAnimationName = "Go";

	public void PlayGoAnimation(int direction) {
		transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * direction, transform.localScale.y, transform.localScale.z);
		modelAnimator.Play(goAnimationName, -1, 0f);
	}
}
