/*
 * Asks the game manager to place each listed object on the Z axis and enables it, first in Start
 * and again every time this object is re-enabled.
 */
using UnityEngine;

public class RaldaraBackgroundObjectsZSortScript : MonoBehaviour {

	public GameObject[] gameObjectsToZSortArray;

	bool wasInit;

	void Start () {
		SortAllGameObjects();
		wasInit = true;
	}

	void OnEnable()
	{
		// Unity calls OnEnable before Start on first activation, so this flag leaves the first
		// sort to Start alone.
		if(wasInit) 
		{
			SortAllGameObjects();
		}
	}

	public void SortAllGameObjects() 
	{
		for (int i = 0; i < gameObjectsToZSortArray.Length; i++) 
		{
			RaldaraGameManager.refToThis.PositionGameObjectOnAxisZ(gameObjectsToZSortArray[i]);
			gameObjectsToZSortArray[i].SetActive(true);
		}
	}
}
