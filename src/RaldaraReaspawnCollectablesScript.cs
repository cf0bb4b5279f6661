/*
 * Rerolls the appearance of every listed collectable in Start and on each later re-enable, so a
 * reused obstacle pack shows a fresh mix. The flag keeps the first roll from running twice, since
 * OnEnable runs before Start.
 */
using UnityEngine;

public class RaldaraReaspawnCollectablesScript : MonoBehaviour {

	public RaldaraCollectable[] collectablesArray;

	bool wasInit;

	void Start () {
		RespawnAllCollectables();
		wasInit = true;
	}

	void OnEnable()
	{
		if(wasInit) 
		{
			RespawnAllCollectables();
		}
	}

	void RespawnAllCollectables() 
	{
		for (int i = 0; i < collectablesArray.Length; i++) 
		{
			collectablesArray[i].TrySpawnCollectable();
		}
	}
}
