/*
 * Shows the free gift coin amount, can double it after an ad, and grants it on close. ShowMenu
 * reads the amount from the engine and hides the 3D main menu if it is visible. HideMenu restores
 * the 3D menu, adds the money and restarts the engine's gift timer.
 */
using UnityEngine;
using TMPro;

public class RaldaraGuiFreeGiftMenu : MonoBehaviour {
	public RaldaraFreeGiftsEngine freeGiftsEngine;
	public TextMeshProUGUI moneyToCollectText;

	private int moneyToShow;

	private bool show3DMenuOnHide;

	public GameObject ads2XButton;

	public void ShowMenu() {
		moneyToShow = freeGiftsEngine.GetCurrentFreeGift();

		ShowCurrentMoneyFromGift();

		// The double button appears only when the manager reports that ads are available.
		if (RaldaraGameManager.refToThis.AreAdsAvailable()) {
			ads2XButton.SetActive(true);
		} else {
			ads2XButton.SetActive(false);
		}

		// Remembers whether the 3D menu was visible, so HideMenu restores it only in that case.
		if (RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.activeInHierarchy)
		{
			show3DMenuOnHide = true;
			RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.SetActive(false);
		} else
		{
			show3DMenuOnHide = false;
		}

		this.gameObject.SetActive(true);
		RaldaraGameManager.refToThis.audioEngine.PlayGiftMusic();
	}

	public void HideMenu()
	{
		if (show3DMenuOnHide)
		{
			RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.SetActive(true);
			show3DMenuOnHide = false;
		}
		// Closing grants whatever amount is shown, doubled or not, and then restarts the gift
		// timer.
		RaldaraGameManager.refToThis.AddMoneyFromFreeGift(moneyToShow);
		freeGiftsEngine.OnGetFreeGiftRestartTimer();

		this.gameObject.SetActive(false);
		RaldaraGameManager.refToThis.audioEngine.PlayGameOverMusic();
	}

	/// <summary>
	/// Doubles the shown amount, so 50 becomes 100, and hides the button so it cannot be pressed
	/// again in this showing. The object is switched off and back on to restart its enable cycle.
	/// </summary>
	public void Show2xMenu()
	{
		ads2XButton.SetActive(false);

		moneyToShow = moneyToShow * 2;

		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);

		ShowCurrentMoneyFromGift();
	}

	private void ShowCurrentMoneyFromGift()
    {
		moneyToCollectText.text = moneyToShow.ToString();
	}
}
