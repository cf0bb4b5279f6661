/*
 * Fills in the game over screen: the score, the best score labelled in the current language, the
 * money collected in the run, the new hero hint and the remove ads button. Picking the label works
 * by matching object references between two arrays indexed by currentLanguage.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RaldaraGuiGameOverScript : MonoBehaviour {
	public TextMeshProUGUI scoreCounterText;
	public TextMeshProUGUI bestCounterText;
	/// <summary>
	/// A UnityEngine.UI Text field that receives the same best-score string as bestCounterText.
	/// </summary>
	public Text asianText;
    public RaldaraGuiNewHeroNotification guiNewHeroNotification;
    public GameObject removeAdsButton;

	public GameObject[] textFieldsForLanguageArray;
	public string[] bestLanguageStringArray;
	public TextMeshProUGUI moneyCollectedInGameText;

	public GameObject[] bestTextsGameObjectsArray;

	/// <summary>
	/// The screen is activated first so that the notification check and the text writes run on an
	/// active object.
	/// </summary>
	public void ShowGameOver() {
        gameObject.SetActive(true);
        guiNewHeroNotification.CheckNewHeroUnlock();
        scoreCounterText.text = RaldaraGameManager.refToThis.currentScore.ToString();
		ShowCurrentLanguageTexts();
		moneyCollectedInGameText.text = "+ " + RaldaraGameManager.refToThis.moneyCollectedInGame.ToString();

        // The remove ads button is hidden when ads were removed, ads are turned off, or a
        // subscription is active.
        if (RaldaraGameManager.refToThis.adsRemoved || RaldaraGameManager.refToThis.dontUseAds || RaldaraGameManager.refToThis.isSubscriptionOn)
        {
            removeAdsButton.SetActive(false);
        }
        else
        {
            removeAdsButton.SetActive(true);
        }
    }

	public void ShowCurrentLanguageTexts()
	{
		for (int i = 0; i < bestTextsGameObjectsArray.Length; i++)
		{
			// Compares references: the element of bestTextsGameObjectsArray that is the same
			// object as the current language's entry in textFieldsForLanguageArray is shown, and
			// the rest are hidden. currentLanguage must be a valid index into that array and into
			// bestLanguageStringArray.
			if (bestTextsGameObjectsArray[i] == textFieldsForLanguageArray[RaldaraGameManager.refToThis.languageEngine.currentLanguage])
			{
				bestTextsGameObjectsArray[i].SetActive(true);
			}
			else
			{
				bestTextsGameObjectsArray[i].SetActive(false);
			}
		}
		// The text is the language's label, a space, then the best score.
		bestCounterText.text = bestLanguageStringArray[RaldaraGameManager.refToThis.languageEngine.currentLanguage] + " " + RaldaraGameManager.refToThis.currentBestScore.ToString();
		asianText.text = bestLanguageStringArray[RaldaraGameManager.refToThis.languageEngine.currentLanguage] + " " + RaldaraGameManager.refToThis.currentBestScore.ToString();
	}

	public void HideGameOver() {
        gameObject.SetActive(false);
    }
}
