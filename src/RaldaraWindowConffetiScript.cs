/*
 * Starts every confetti particle system in the array at once; an empty array does nothing.
 */
using UnityEngine;

public class RaldaraWindowConffetiScript : MonoBehaviour {

	[Header("confetti particles")]
	public ParticleSystem[] confettiParticlesArray;

	public void StartEmitConfetti() {
		for (int i = 0; i < confettiParticlesArray.Length; i++) {
			confettiParticlesArray[i].Play();
		}
	}
}
