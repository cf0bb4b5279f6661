/*
 * Holds the in-game HUD references that the controller reads and writes: the score and money
 * counters, the timber letters, the tutorial and the pause button.
 */
using UnityEngine;
using TMPro;

public class RaldaraGuiGameplayScript : MonoBehaviour {
	public TextMeshProUGUI scoreCounterText;
	public TextMeshPro scoreIngameCounterText;
	public TextMeshProUGUI moneyCounterText;
	public RaldaraGuiTimberLetters guiTimberLetters;
	public RaldaraGuiTutorialScript guiTutorialScript;
	public GameObject guiPauseButton;
}
