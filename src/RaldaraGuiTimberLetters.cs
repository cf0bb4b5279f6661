/*
 * Shows the row of collected letters, which slides down into view and back up. In timber mode the
 * same row becomes a countdown bar. Awake records the scene position and parks the container 500
 * units higher. ShowLetters slides the row in and schedules HideLetters. RunTimberTimer enables
 * the mask, and Update then shrinks the mask's width in step with the game manager's
 * timberModeTime. HideLetters does nothing while isInTimberMode is set, so StopTimberTimer clears
 * that flag before calling it. Collect animations fly a letter from a world object to its slot,
 * then refresh the row and ask the game manager to check timber mode.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;


public class RaldaraGuiTimberLetters : MonoBehaviour
{
	public GameObject[] lettersGameObjectsArray;

	public RectTransform emptyImageRectTransform;

	public RectTransform maskRectTransform;

	public RectMask2D lettersRectMask2D;

	public RectTransform[] lettersForCollectAnimationArray;

	/// <summary>
	/// Seconds the row stays visible after ShowLetters before it slides away.
	/// </summary>
	private float timeToShowLetters = 3f;

	private float letterCollectTime = 0.25f;

	private float lettersContainerFlyTime = 0.25f;


	//not from editor
	private float currentMaskValue;
	private bool useMaskAnimation;

	private float lettersAnimationStartTime;
	private float lettersAnimationCurrentTime;
	private float currentLettersDeltaTime;

	private Vector3 startContainerPosition;
	private Vector3 hideContainerPosition;

	private bool isInTimberMode;


	public void ShowLetters()
	{
		lettersRectMask2D.enabled = false;

		this.gameObject.SetActive(true);

		this.gameObject.transform.DOLocalMove(startContainerPosition, lettersContainerFlyTime);

		// Cancelling first means repeated calls restart the countdown instead of queuing several
		// hides.
		CancelInvoke("HideLetters");
		Invoke("HideLetters", timeToShowLetters);
	}

	private void SetVisibilityOfLetters()
	{
		for (int q = 0; q < lettersGameObjectsArray.Length; q++)
		{
			// Slots with an index below currentCollectedLetter are shown; with 3 collected, slots
			// 0 to 2 are active.
			if (q < RaldaraGameManager.refToThis.currentCollectedLetter)
			{
				lettersGameObjectsArray[q].SetActive(true);
			}
			else
			{
				lettersGameObjectsArray[q].SetActive(false);
			}
		}
	}

	private void ShowAllLetters(bool isVisible)
	{
		for (int q = 0; q < lettersGameObjectsArray.Length; q++)
		{
			lettersGameObjectsArray[q].SetActive(isVisible);
		}
	}

	private void HideAllAnimatedLetters()
	{
		for (int q = 0; q < lettersForCollectAnimationArray.Length; q++)
		{
			lettersForCollectAnimationArray[q].gameObject.SetActive(false);
		}
	}

	public void RunTimberTimer()
	{
		isInTimberMode = true;
		this.gameObject.SetActive(true);

		ResetMaskSize();
		
		lettersRectMask2D.enabled = true;
		ShowAllLetters(true);
		
		// Anchors the countdown that Update measures against timberModeTime.
		lettersAnimationStartTime = Time.time;
		useMaskAnimation = true;
		// No automatic hide in timber mode; the row stays until StopTimberTimer.
		CancelInvoke("HideLetters");
	}

	public void StopTimberTimer()
	{
		ShowAllLetters(false);
		HideAllAnimatedLetters();
		isInTimberMode = false;

		// The timber flag was cleared just above, so this hide actually runs.
		HideLetters();
	}

	public void HideLetters()
	{
		if (!isInTimberMode)
		{
			CancelInvoke("HideLetters");

			// Deactivation and the mask reset wait for OnCompleteHide, after the slide ends.
			this.gameObject.transform.DOLocalMove(hideContainerPosition, lettersContainerFlyTime).OnComplete(OnCompleteHide);
		}
	}

	void Start()
	{
		useMaskAnimation = false;
		isInTimberMode = false;

		ResetMaskSize();

		SetVisibilityOfLetters();
	}


	void Awake()
	{
		// Captured before the next lines move the container, so it holds the position placed in
		// the scene.
		startContainerPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);

		hideContainerPosition = new Vector3(startContainerPosition.x, startContainerPosition.y + 500, startContainerPosition.z);

		this.gameObject.transform.localPosition = hideContainerPosition;
	}

	private void ResetMaskSize()
	{
		maskRectTransform.sizeDelta = new Vector2(emptyImageRectTransform.sizeDelta.x, maskRectTransform.sizeDelta.y);
	}

	void Update()
	{
		if (useMaskAnimation)
		{
			lettersAnimationCurrentTime = Time.time;

			currentLettersDeltaTime = lettersAnimationCurrentTime - lettersAnimationStartTime;

			// The fraction of time left, such as (10 - 4) / 10 = 0.6 with a 10 second timer after
			// 4 seconds, makes the mask 60% of the empty image's width. The value is clamped at 0
			// once the timer runs out.
			float percentOfTimeLeft = (RaldaraGameManager.refToThis.timberModeTime - currentLettersDeltaTime)/RaldaraGameManager.refToThis.timberModeTime;

			if (percentOfTimeLeft < 0f)
				percentOfTimeLeft = 0f;

			maskRectTransform.sizeDelta = new Vector2(percentOfTimeLeft * emptyImageRectTransform.sizeDelta.x, maskRectTransform.sizeDelta.y);
		}
	}

	public void ShowCollectAnimation(int letterIndex, Transform targetTransform)
	{
		// The collected object's screen position becomes the start point of the fly-in.
		Vector3 startPos = Camera.main.WorldToScreenPoint(targetTransform.position);
		lettersForCollectAnimationArray[letterIndex].gameObject.SetActive(true);
		lettersForCollectAnimationArray[letterIndex].position = startPos;

		// Both arrays are indexed by letterIndex, so they must line up slot for slot. The lambda
		// captures the index so completion hides the same flying letter.
		lettersForCollectAnimationArray[letterIndex].DOMove(lettersGameObjectsArray[letterIndex].transform.position, letterCollectTime).OnComplete(() => OnCompleteCollectAnimation(letterIndex));
	}


	private void OnCompleteCollectAnimation(int letterIndex)
	{
		lettersForCollectAnimationArray[letterIndex].gameObject.SetActive(false);

		// The row is refreshed only after the flying copy lands, so the slot appears when the copy
		// reaches it.
		SetVisibilityOfLetters();
		RaldaraGameManager.refToThis.CheckTimberModeOn();
	}


	private void OnCompleteHide()
	{
		this.gameObject.SetActive(false);
		lettersRectMask2D.enabled = false;
		useMaskAnimation = false;
		ResetMaskSize();
	}
}
