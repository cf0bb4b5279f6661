/*
 * Toggles a background level between its normal backgrounds and a single level-change background.
 * isInLevelChangeMode starts false, so GoToNormalMode on a level that was never switched does
 * nothing and its backgrounds stay as set in the scene. Each mode method returns early when the
 * level is already in that mode.
 */
using UnityEngine;

public class RaldaraBackgroundLevelScript : MonoBehaviour {

	[Header ("unique level ID")]
	public int levelID;

	[Header ("obstacles packs on level")]
	public GameObject[] obstaclesArray;

	[Header ("different backgrounds for level")]
	public GameObject[] gameBackgroundsArray;

	[Header ("GameObject with background used for level change")]
	public GameObject changeLevelBackgroundGameObject;

	private bool isInLevelChangeMode;

	public void GoToNormalMode() 
	{
		if (isInLevelChangeMode == false) 
		{
			return;
		}

		changeLevelBackgroundGameObject.SetActive(false);

		// Only one randomly chosen background is enabled; the others were all disabled on entering
		// level-change mode.
		gameBackgroundsArray [Random.Range (0, gameBackgroundsArray.Length)].SetActive (true);

		isInLevelChangeMode = false;
	}

	public void GoToLevelChangeMode() 
	{
		if (isInLevelChangeMode == true) 
		{
			return;
		}

		for (int i = 0; i < gameBackgroundsArray.Length; i++) 
		{
			gameBackgroundsArray [i].SetActive (false);
		}

		changeLevelBackgroundGameObject.SetActive(true);

		isInLevelChangeMode = true;
	}
}
