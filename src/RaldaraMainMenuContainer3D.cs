/*
 * Shows only the level 3D view at the given index and hides the rest; an index past the end shows
 * view 0, and a negative one hides them all.
 */
using UnityEngine;

public class RaldaraMainMenuContainer3D : MonoBehaviour {

	[Header("heroes menu models container")]
	public Transform PlayersContainer;

	[Header("3D view for each level")]
	public GameObject[] levels3DViewsArray;

	public void ShowLevel3DView(int levelID) {
		if (levelID >= levels3DViewsArray.Length) {
			levelID = 0;
		}

		for (int i = 0; i < levels3DViewsArray.Length; i++) {
			levels3DViewsArray[i].SetActive(i == levelID);
		}
	}
}
