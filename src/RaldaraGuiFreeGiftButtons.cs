/*
 * Switches the free gift button between a ready state with sparks and a countdown state. In the
 * ready state, the spark objects appear one every half second through a repeating Invoke of
 * ShowNextSpark; every show or hide path cancels that repeat first, so only one sequence runs at a
 * time. The countdown text is built from the hours, minutes and seconds passed in.
 */
using UnityEngine;
using TMPro;

public class RaldaraGuiFreeGiftButtons : MonoBehaviour
{
	public RaldaraFreeGiftsEngine freeGiftsEngine;
	public GameObject readyFreeGiftButton;
	public GameObject notReadyFreeGiftButton;
	public TextMeshProUGUI notReadyCounter;

	public GameObject[] sparksFxArray;

	private string hToShow;
	private string mToShow;
	private string sToShow;

	/// <summary>
	/// Index of the next spark to reveal; reset to 0 whenever a sequence starts.
	/// </summary>
	private int showedSparks = 0;

	public void ShowReadyButton()
	{
		readyFreeGiftButton.SetActive(true);
		notReadyFreeGiftButton.SetActive(false);

		ShowAllSparks();
	}

	private void HideAllSparks() {
		for (int i = 0; i < sparksFxArray.Length; i++) {
			sparksFxArray[i].SetActive(false);
		}
	}

	private void ShowAllSparks()
	{
		// Cancelling, hiding and resetting first means a second call restarts from the first spark
		// instead of stacking a second repeat.
		this.CancelInvoke("ShowNextSpark");
		HideAllSparks();
		showedSparks = 0;
		this.InvokeRepeating("ShowNextSpark", 0f, 0.5f);
	}

	/// <summary>
	/// With three sparks, the calls at 0, 0.5 and 1.0 s show them, and the call at 1.5 s cancels
	/// the repeat.
	/// </summary>
	private void ShowNextSpark() {
		if (showedSparks < sparksFxArray.Length) {
			sparksFxArray[showedSparks].SetActive(true);
			showedSparks++;
		} else {
			this.CancelInvoke("ShowNextSpark");	
		}
	}

	public void ShowNotReadyButton(int hoursToShow, int minutesToShow, int secondsToShow)
	{
		this.CancelInvoke("ShowNextSpark");

		readyFreeGiftButton.SetActive(false);
		notReadyFreeGiftButton.SetActive(true);

		// Each part is zero-padded to two digits, so 5 becomes "05"; values of 10 or more are
		// printed unchanged.
		if (hoursToShow < 10)
        {
			hToShow = "0" + hoursToShow.ToString();
		} else
        {
			hToShow = hoursToShow.ToString();
		}

		if (minutesToShow < 10) {
			mToShow = "0" + minutesToShow.ToString();
		} else {
			mToShow = minutesToShow.ToString();
		}

		if (secondsToShow < 10) {
			sToShow = "0" + secondsToShow.ToString();
		} else {
			sToShow = secondsToShow.ToString();
		}

		// Hours are dropped when zero: 0h 4m 7s shows "04:07", while 1h 4m 7s shows "01:04:07".
		if (hoursToShow == 0)
        {
			notReadyCounter.text = mToShow + ":" + sToShow;
		} else
        {
			notReadyCounter.text = hToShow + ":" + mToShow + ":" + sToShow;
		}
	}

	public void ShowButtons()
    {
		gameObject.SetActive(true);

		// Sparks restart only if the ready button is visible once this object is active.
		if (readyFreeGiftButton.activeInHierarchy == true)
        {
			ShowAllSparks();
		}
	}

	public void HideButtons()
    {
		// The spark repeat is cancelled before the object is deactivated.
		this.CancelInvoke("ShowNextSpark");
		gameObject.SetActive(false);
	}

	public void OnFreeGiftReadyClick()
	{
		freeGiftsEngine.ShowFreeGiftMenu();
	}
}
