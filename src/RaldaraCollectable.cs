/*
 * Drives one pickup in a level: either a coin or a letter from the collected-letter sequence. Each
 * time its pack is re-enabled, it rolls whether to appear, and on pickup it adds money through the
 * game manager and hides itself. A letter pickup also follows the manager's currentCollectedLetter
 * every frame and shows only the matching image. It hides itself once the index passes the last
 * image, and it bobs the visible image up and down.
 */
using UnityEngine;

public class RaldaraCollectable : MonoBehaviour {
	
	public RALDARA_COLLECTABLE_TYPE collectableType;
	public int showChancePercent = 100;
	public int moneyValue;
	public Transform collectableFxObjectSpawnPoint;

	public GameObject[] imagesGameOjectsArray;

	/// <summary>
	/// -1 never matches a letter index, so resetting to it forces an image refresh on the next
	/// Update.
	/// </summary>
	private int lastLettersCheck = -1;

	private bool animateTimberLetters = true;

	/// <summary>
	/// Bobbing bounds and speeds for the letter image's local y, in units per second. The current
	/// speed flips between the up and down values.
	/// </summary>
	private float timberLetterYMax = 0.01f;
	private float timberLetterYMin = -0.045f;
	private float timberLetterSpeed = 0.14f;
	private float timberLetterUpSpeed = 0.14f;
	private float timberLetterDownpeed = -0.22f;

	public void TrySpawnCollectable() 
	{
		// Random.Range with ints excludes 101, so chance is 1 to 100. A showChancePercent of 30
		// shows the pickup on 30 of 100 rolls, 100 always shows it, and 0 never does.
		int chance = Random.Range(1,101);

		if(chance <= showChancePercent) 
		{
			gameObject.SetActive(true);

			lastLettersCheck = -1;

		} else {
			gameObject.SetActive(false);
		}
	}

	void SetCollectableImageForType() 
	{
		if(collectableType == RALDARA_COLLECTABLE_TYPE.TimberLetter) 
		{
			if(lastLettersCheck != RaldaraGameManager.refToThis.currentCollectedLetter) 
			{
				TurnOffAllImagesGameObjects(RaldaraGameManager.refToThis.currentCollectedLetter);
				lastLettersCheck = RaldaraGameManager.refToThis.currentCollectedLetter;
			}
		}
	}

	void TurnOffAllImagesGameObjects(int indexToShow) 
	{
		for (int i = 0; i < imagesGameOjectsArray.Length; i++) 
		{
			if(i == indexToShow) 
			{
				imagesGameOjectsArray[i].SetActive(true);
			} else {
				imagesGameOjectsArray[i].SetActive(false);
			}
		}

		// When the manager's letter index is past the last image, no image is shown and the pickup
		// is hidden.
		if(indexToShow >= imagesGameOjectsArray.Length) 
		{
			gameObject.SetActive(false);
		}
	}

	public void CollectCollectable() 
	{
		if(collectableType == RALDARA_COLLECTABLE_TYPE.Money) 
		{
			// Non-positive values skip the money call, but the pickup is still hidden.
			if(moneyValue > 0) {
				RaldaraGameManager.refToThis.AddMoney(moneyValue);
			}
			gameObject.SetActive(false);

			RaldaraGameManager.refToThis.playerScript.ShowMoneyParticles(transform.position);
		}

		if(collectableType == RALDARA_COLLECTABLE_TYPE.TimberLetter) 
		{
			if(moneyValue > 0) {
				RaldaraGameManager.refToThis.AddMoney(moneyValue);
			}

			RaldaraGameManager.refToThis.CollectCollectableTimberLetter(transform);
			gameObject.SetActive(false);
		}
		
	}

	void MoveTimberLetterAnimation() 
	{
		// Stops indexing once the letter index has moved past the last image.
		if(RaldaraGameManager.refToThis.currentCollectedLetter >= imagesGameOjectsArray.Length) 
		{
			return;
		}

		// Only the image for the current letter moves. Example: at y 0.005 rising at 0.14 per
		// second with deltaTime 0.05, y becomes 0.012, which is above 0.01, so the speed flips to
		// -0.22 and the image falls toward -0.045.
		imagesGameOjectsArray[RaldaraGameManager.refToThis.currentCollectedLetter].transform.localPosition = new Vector3(imagesGameOjectsArray[RaldaraGameManager.refToThis.currentCollectedLetter].transform.localPosition.x,imagesGameOjectsArray[RaldaraGameManager.refToThis.currentCollectedLetter].transform.localPosition.y+(timberLetterSpeed*Time.deltaTime),imagesGameOjectsArray[RaldaraGameManager.refToThis.currentCollectedLetter].transform.localPosition.z);

		if(imagesGameOjectsArray[RaldaraGameManager.refToThis.currentCollectedLetter].transform.localPosition.y < timberLetterYMin && timberLetterSpeed < 0) {
			timberLetterSpeed = timberLetterUpSpeed;
		}

		if(imagesGameOjectsArray[RaldaraGameManager.refToThis.currentCollectedLetter].transform.localPosition.y > timberLetterYMax && timberLetterSpeed > 0) {
			timberLetterSpeed = timberLetterDownpeed;
		}
	}

	void Update() 
	{
		if(collectableType == RALDARA_COLLECTABLE_TYPE.TimberLetter) 
		{
			SetCollectableImageForType();

			if(animateTimberLetters == true) 
			{
				MoveTimberLetterAnimation();
			}
		}
	}
}
