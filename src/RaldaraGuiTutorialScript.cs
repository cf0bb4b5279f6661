/*
 * Toggles tutorial hints. ShowTutorial turns on the hero and the bottom buttons, and
 * HideFirstTutorial turns off only the hero, leaving the buttons shown.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;


public class RaldaraGuiTutorialScript : MonoBehaviour
{
	public GameObject tutorialHeroGameObject;

	public GameObject tutorialDownButtonsGameObject;


	public void ShowTutorial()
	{
		tutorialHeroGameObject.SetActive(true);
		tutorialDownButtonsGameObject.SetActive(true);
	}

	public void HideFirstTutorial()
	{
		tutorialHeroGameObject.SetActive(false);
	}
}
