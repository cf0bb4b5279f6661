/*
 * Resets every background container at the start of a run or on a continue. The first two
 * containers in the array are set to neither spawn the next container nor pick random obstacles,
 * and all later ones are set to do both. The flags are set before each container resets because
 * RestoreStartPosition reads useRandomObstacles when choosing its obstacle pack.
 */
using UnityEngine;

public class RaldaraBackgroundContainerEngine : MonoBehaviour {
	public RaldaraBackgroundContainerScript[] BackgroundContainerScriptArray;
		public void RestartContainersPositions(int levelID) {
			for (int i = 0; i < BackgroundContainerScriptArray.Length; i++) 
			{
				if(i < 2) 
				{
					BackgroundContainerScriptArray[i].spawnNextContainer = false;
					BackgroundContainerScriptArray[i].useRandomObstacles = false;
				} else {

					BackgroundContainerScriptArray[i].spawnNextContainer = true;
					BackgroundContainerScriptArray[i].useRandomObstacles = true;
				}

				BackgroundContainerScriptArray[i].RestoreStartPosition(levelID);
			}
		}

		/// <summary>
		/// Uses the same flag layout as a fresh restart, but containers keep their current
		/// background levels. MoveToStartPositionForContinue then forces useRandomObstacles on for
		/// every container, so only spawnNextContainer from this layout takes effect.
		/// </summary>
		public void RestartContainersPositionsForContinue() {
			for (int i = 0; i < BackgroundContainerScriptArray.Length; i++) 
			{
				if(i < 2) 
				{
					BackgroundContainerScriptArray[i].spawnNextContainer = false;
					BackgroundContainerScriptArray[i].useRandomObstacles = false;
				} else {

					BackgroundContainerScriptArray[i].spawnNextContainer = true;
					BackgroundContainerScriptArray[i].useRandomObstacles = true;
				}

				BackgroundContainerScriptArray[i].MoveToStartPositionForContinue();
			}
		}
}
