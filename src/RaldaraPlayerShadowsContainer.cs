/*
 * Activates only the shadow at shadowID and hides the rest; an id outside the array hides them
 * all.
 */
using UnityEngine;

public class RaldaraPlayerShadowsContainer : MonoBehaviour {

	[Header("shadows by type: 0 - big, 1 - small")]
	public GameObject[] shadowsArray;

	public void ShowShadowsForID(int shadowID) {
		for (int i = 0; i < shadowsArray.Length; i++) {
			shadowsArray[i].SetActive(i == shadowID);
		}
	}
}
