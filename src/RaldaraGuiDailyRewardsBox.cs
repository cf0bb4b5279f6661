/*
 * Draws one day slot of the daily rewards week. ShowBox picks one of three looks by comparing the
 * slot's day with the current day, then shows either a coin prize or a hero preview.
 * RaldaraGuiDailyRewardsMenu calls it once for each of its seven slots.
 */
using UnityEngine;
using TMPro;

public class RaldaraGuiDailyRewardsBox : MonoBehaviour {
	public TextMeshProUGUI dayText;
	public TextMeshProUGUI moneyText;
	public GameObject boxWasRewarded;
	public GameObject boxIsActive;
	public GameObject boxNormal;
	public GameObject okTickGameObject;
	public GameObject coinsGameObject;

	public GameObject heroesContainer;
	public GameObject[] heroesToUnlockArray;

	public void ShowBox(int dayNumber, int currentDay, int prizeAmount, int heroIDToUnlock = -1)
	{
		dayText.text = RaldaraGameManager.refToThis.languageEngine.GetLanguageKeyDay() + " " + dayNumber;

		// Exactly one of the three state branches runs. Past days get the rewarded look with a
		// tick, today gets the active look, and later days get the normal look; for example,
		// dayNumber 3 with currentDay 5 shows as rewarded.
		if (dayNumber < currentDay)
        {
			boxWasRewarded.SetActive(true);
			boxIsActive.SetActive(false);
			boxNormal.SetActive(false);
			okTickGameObject.SetActive(true);
		}

		if (dayNumber == currentDay)
		{
			boxWasRewarded.SetActive(false);
			boxIsActive.SetActive(true);
			boxNormal.SetActive(false);
			okTickGameObject.SetActive(false);
		}

		if (dayNumber > currentDay)
		{
			boxWasRewarded.SetActive(false);
			boxIsActive.SetActive(false);
			boxNormal.SetActive(true);
			okTickGameObject.SetActive(false);
		}

		// A negative heroIDToUnlock, including the default -1, marks a coin slot.
		if (heroIDToUnlock < 0)
        {
			heroesContainer.SetActive(false);
			coinsGameObject.SetActive(true);
		} else {
			heroesContainer.SetActive(true);
			coinsGameObject.SetActive(false);
			ShowHeroToUnlock(heroIDToUnlock);
		}

		// A prize of zero hides the amount text, which is how hero slots passed 0 show no coins.
		// The sprite tag draws an inline coin icon in TextMeshPro.
		if (prizeAmount > 0)
		{
			moneyText.gameObject.SetActive(true);
			moneyText.text = prizeAmount.ToString() + " <sprite=\"gui_coin_icon_v2\" index=0>";
		}
		else
		{
			moneyText.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only the entry whose index equals heroID is shown, so an id outside the array leaves every
	/// entry hidden.
	/// </summary>
	public void ShowHeroToUnlock(int heroID)
	{
		for (int i = 0; i < heroesToUnlockArray.Length; i++)
        {
			if (i == heroID)
            {
				heroesToUnlockArray[i].SetActive(true);
			} else
            {
				heroesToUnlockArray[i].SetActive(false);
			}
		}
	}
}
