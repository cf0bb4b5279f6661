/*
 * Runs the player's side of play. It keeps one hero model active, plays the particle effects, and
 * turns the TIMBER mode effect on, off or flickering. It also passes trigger contacts on to the
 * game manager, but only while the state is Gameplay or PlayerJump.
 */
using UnityEngine;

public class RaldaraPlayerScript : MonoBehaviour {

	[Header("player models, one for each hero")]
	public RaldaraPlayerModel currentPlayerModel;
	public RaldaraPlayerModel[] playerModelsArray;

	[Header("FX")]
	public ParticleSystem speedUpFX;
	public ParticleSystem slowDownFX;
	public ParticleSystem moneyParticles;
	public GameObject timberModeFX;

	[Header("TIMBER mode flicker step")]
	public float timberModeFlickerTime = 0.1f;

	public bool isInTimberMode = false;

	private Vector3 startPosition;

	/// <summary>
	/// Saved at Awake as a local position, so RestoreStartPosition restores it relative to the
	/// parent.
	/// </summary>
	void Awake () {
		startPosition = transform.localPosition;
	}

	public void RestoreStartPosition() {
		transform.localPosition = startPosition;
	}

	/// <summary>
	/// Only the matching model stays active; a target that is not in the array hides every model
	/// and still becomes the current one.
	/// </summary>
	public void ChangeCurrentPlayerModelTo(RaldaraPlayerModel targetPlayerModel) {
		for (int i = 0; i < playerModelsArray.Length; i++) {
			playerModelsArray[i].gameObject.SetActive(playerModelsArray[i] == targetPlayerModel);
		}
		currentPlayerModel = targetPlayerModel;
	}

	public void ShowSpeedUpFX() {
		speedUpFX.Play();
	}

	public void ShowSlowDownFX() {
		slowDownFX.Play();
	}

	public void ShowMoneyParticles(Vector3 particlesPosition) {
		moneyParticles.transform.position = particlesPosition;
		moneyParticles.Play();
	}

	public void RunTimberModeForPlayer() {
		isInTimberMode = true;
		// Stops any flicker that is running, so the effect stays steadily on.
		CancelInvoke("FlickerTimberModeFX");
		timberModeFX.SetActive(true);
	}

	public void RunTimberModeFlickerAnimation() {
		// Toggles the effect every timberModeFlickerTime seconds until RunTimberModeForPlayer or
		// DisableTimberModeForPlayer cancels it.
		InvokeRepeating("FlickerTimberModeFX", timberModeFlickerTime, timberModeFlickerTime);
	}

	private void FlickerTimberModeFX() {
		timberModeFX.SetActive(!timberModeFX.activeSelf);
	}

	public void DisableTimberModeForPlayer() {
		CancelInvoke("FlickerTimberModeFX");
		timberModeFX.SetActive(false);
		isInTimberMode = false;
	}

	void OnTriggerEnter2D(Collider2D other) {
		RALDARA_GAME_STATE gameState = RaldaraGameManager.refToThis.currentGameState;
		if (gameState != RALDARA_GAME_STATE.Gameplay && gameState != RALDARA_GAME_STATE.PlayerJump) {
			return;
		}

		// A collectable is handled before any tag is checked, so its tag is never looked at.
		RaldaraCollectable collectable = other.GetComponent<RaldaraCollectable>();

		if (collectable != null) {
			collectable.CollectCollectable();
		} else if (other.CompareTag("Obstacle")) {
			// Obstacles end the run only in Gameplay: a jump or TIMBER mode lets the player pass
			// through.
			if (gameState == RALDARA_GAME_STATE.Gameplay && !isInTimberMode) {
				RaldaraGameManager.refToThis.OnPlayerCollisionWithObstacle();
				RaldaraGameManager.refToThis.MakeCameraShake();
			}
		} else if (other.CompareTag("Jump")) {
			RaldaraGameManager.refToThis.TurnOnJump(true);
		} else if (other.CompareTag("SpeedUp")) {
			RaldaraGameManager.refToThis.setSpeedUp(-3);
		} else if (other.CompareTag("SlowDown")) {
			RaldaraGameManager.refToThis.setSpeedUp(-1);
		} else if (other.CompareTag("Respawn")) {
			// The Respawn collider must have a RaldaraBackgroundContainerScript on itself or a
			// parent, or this throws.
			other.GetComponentInParent<RaldaraBackgroundContainerScript>().MoveNextContainerToSpawn();
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		// Leaving a Jump trigger ends the jump only if the state is still PlayerJump.
		if (other.CompareTag("Jump") && RaldaraGameManager.refToThis.currentGameState == RALDARA_GAME_STATE.PlayerJump) {
			RaldaraGameManager.refToThis.TurnOnJump(false);
		}
	}
}
