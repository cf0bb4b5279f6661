/*
 * Moves one segment of a chain of scrolling background containers and decides which background
 * level and obstacle pack it shows. When MoveNextContainerToSpawn is called on a container whose
 * spawnNextContainer is set, the linked next container jumps to this one's spawn point and
 * refreshes itself. On each respawn or continue reset, reaching the game manager's level-change
 * score puts the container in level-change mode with no obstacles, raises that threshold, and
 * advances this container and the two after it to the next level. Otherwise a random obstacle pack
 * is shown. The game manager's lastUsedObstaclesGameObject is shared by all containers to avoid
 * repeating a pack.
 */
using UnityEngine;

public class RaldaraBackgroundContainerScript : MonoBehaviour {

	public RaldaraBackgroundContainerScript nextContainer;
	public Transform spawnPoint;
	public bool spawnNextContainer;

	public bool useRandomObstacles;

	public int currentBackgroundLevelID;

	public RaldaraBackgroundLevelScript currentBackgroundLevel;
	public RaldaraBackgroundLevelScript[] backgroundLevelsArray;

	/// <summary>
	/// The obstacle pack currently enabled on this container. Awake needs currentBackgroundLevel to
	/// be assigned and to have at least one pack.
	/// </summary>
	private GameObject currentObstaclesPack;

	private Vector3 startPosition;

	void Awake ()
	{
		// Captures the scene position before anything moves it; both reset methods return the
		// container here.
		startPosition = transform.position;
		currentObstaclesPack = currentBackgroundLevel.obstaclesArray[0];
		
	}

	void Start () {
		
	}

	public void RestoreStartPosition(int levelID) 
	{
		transform.position = startPosition;
		// Everything from the old level is hidden first, including packs not tracked in
		// currentObstaclesPack, so no obstacle from a previous run stays active on a level that
		// may be reused.
		currentObstaclesPack.SetActive(false);

		DisableAllObstaclesOnCurrentBackgroundLevel();
		DisableNotCurrentLevels();

		currentBackgroundLevel.gameObject.SetActive(false);

		// The array index picks the level, but currentBackgroundLevelID is taken from the level's
		// own levelID. ChangeBackgroundLevelToNext later uses that ID as an array index, so the
		// two stay in step only if each level's levelID equals its position.
		currentBackgroundLevel = backgroundLevelsArray[levelID];
		currentBackgroundLevelID = currentBackgroundLevel.levelID;

		currentBackgroundLevel.gameObject.SetActive(true);

		currentObstaclesPack = currentBackgroundLevel.obstaclesArray[0];
		currentObstaclesPack.SetActive(true);

		currentBackgroundLevel.GoToNormalMode();
		// Pack 0 stays only when useRandomObstacles is false, which the container engine sets for
		// the first two containers.
		LoadRandomObstacles(false);
		
	}

	public void MoveToStartPositionForContinue()
	{
		transform.position = startPosition;
		bool wasLevelChanged = false;

		DisableNotCurrentLevels();
		currentBackgroundLevel.gameObject.SetActive(true);

		// This is forced on, so a continued run gets random obstacles on every container
		// regardless of the engine's flags.
		useRandomObstacles = true;

		// The score check runs once per container as it is placed, and IncreaseLevelChangeScore
		// raises the threshold right away. As a result, only the first container to cross it
		// enters level-change mode.
		if(RaldaraGameManager.refToThis.currentScore >= RaldaraGameManager.refToThis.currentLevelChangeScore) {

			currentBackgroundLevel.GoToLevelChangeMode();
			LoadRandomObstacles(true);

			RaldaraGameManager.refToThis.IncreaseLevelChangeScore();

			wasLevelChanged = true;

		} else {
			currentBackgroundLevel.GoToNormalMode();
			
			LoadRandomObstacles(false);
		}

		// The level advance happens after obstacles are chosen. This container shows its current
		// level's level-change background now and the next level's art from its next placement.
		// The two following containers advance as well, before they are next placed.
		if(wasLevelChanged) {
			ChangeBackgroundLevelToNext ();	
			nextContainer.ChangeBackgroundLevelToNext ();	
			nextContainer.nextContainer.ChangeBackgroundLevelToNext ();	
		}
	}

	public void MoveNextContainerToSpawn()
	{
		if (spawnNextContainer) {
			
			nextContainer.RespawnContainer (spawnPoint);

		}
	}

	void RespawnContainer(Transform spawnPosition) 
	{
		bool wasLevelChanged = false;

		gameObject.transform.position = spawnPosition.position;

		DisableNotCurrentLevels();
		currentBackgroundLevel.gameObject.SetActive(true);

		// A respawned container always passes the chain on, even if it was one of the first two
		// set not to.
		spawnNextContainer = true;

		useRandomObstacles = true;

		if(RaldaraGameManager.refToThis.currentScore >= RaldaraGameManager.refToThis.currentLevelChangeScore) {

			currentBackgroundLevel.GoToLevelChangeMode();
			LoadRandomObstacles(true);

			RaldaraGameManager.refToThis.IncreaseLevelChangeScore();

			wasLevelChanged = true;

		} else {
			currentBackgroundLevel.GoToNormalMode();
			
			LoadRandomObstacles(false);
		}

		if(wasLevelChanged) {
			ChangeBackgroundLevelToNext ();	
			nextContainer.ChangeBackgroundLevelToNext ();	
			nextContainer.nextContainer.ChangeBackgroundLevelToNext ();	
		}
	}
	
	public void LoadRandomObstacles(bool isItLevelChange) 
	{
		// In level-change mode the current pack is hidden and no new pack is chosen.
		if (isItLevelChange == true) {
			currentObstaclesPack.SetActive (false);
			return;
		}
		
		if (useRandomObstacles == true) {

			bool wasObstacleChanged = false;

			// Random.Range with ints excludes the upper bound, giving an index from 0 to Length-1.
			int randomChoice = Random.Range(0,currentBackgroundLevel.obstaclesArray.Length);

			// Packs are compared by name against the last one any container used, so consecutive
			// placements avoid the same layout. The shared record is updated only when the pick
			// differs.
			if (RaldaraGameManager.refToThis.lastUsedObstaclesGameObject != null) {
				if (RaldaraGameManager.refToThis.lastUsedObstaclesGameObject.name != currentBackgroundLevel.obstaclesArray [randomChoice].name) {
					RaldaraGameManager.refToThis.lastUsedObstaclesGameObject = currentBackgroundLevel.obstaclesArray [randomChoice];
					wasObstacleChanged = true;
				} else {
					wasObstacleChanged = false;
				}
			} else {
				RaldaraGameManager.refToThis.lastUsedObstaclesGameObject = currentBackgroundLevel.obstaclesArray [randomChoice];
				wasObstacleChanged = true;
			}

			// Rerolling happens only on levels with more than two packs; with one or two packs, a
			// repeat of the last pack is accepted.
			if (currentBackgroundLevel.obstaclesArray.Length > 2) {
				while (wasObstacleChanged == false) {
					randomChoice = Random.Range (0, currentBackgroundLevel.obstaclesArray.Length);

					if (RaldaraGameManager.refToThis.lastUsedObstaclesGameObject.name != currentBackgroundLevel.obstaclesArray [randomChoice].name) {
						RaldaraGameManager.refToThis.lastUsedObstaclesGameObject = currentBackgroundLevel.obstaclesArray [randomChoice];
						wasObstacleChanged = true;
					} else {
						wasObstacleChanged = false;
					}
				}
			}
			
			currentObstaclesPack.SetActive(false);
			currentObstaclesPack = currentBackgroundLevel.obstaclesArray[randomChoice];
			currentObstaclesPack.SetActive(true);
		}
	}

	void DisableAllObstaclesOnCurrentBackgroundLevel() 
	{
		for (int i = 0; i < currentBackgroundLevel.obstaclesArray.Length; i++) 
		{
			currentBackgroundLevel.obstaclesArray [i].SetActive (false);
		}
	}

	void DisableNotCurrentLevels() 
	{
		for (int i = 0; i < backgroundLevelsArray.Length; i++) 
		{
			if (backgroundLevelsArray [i] != currentBackgroundLevel && backgroundLevelsArray [i].gameObject.activeInHierarchy == true) 
			{
				backgroundLevelsArray [i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Only the reference is switched; activation happens on the next respawn or continue reset.
	/// Example with three levels: ID 2 becomes 3, which wraps to 0.
	/// </summary>
	void ChangeBackgroundLevelToNext() 
	{
		currentBackgroundLevelID++;

		if(currentBackgroundLevelID >= backgroundLevelsArray.Length) 
		{
			currentBackgroundLevelID = 0;
		}

		currentBackgroundLevel = backgroundLevelsArray[currentBackgroundLevelID];
	}
}
