/*
 * Keeps the index of the current language, which picks entries in both languagesArray and
 * dayKeysArray. A saved index always wins: once SetLanguageFromSaveData has run, auto-detection
 * does nothing. Otherwise the system language's position in languagesArray is used, or 0 when it
 * is not listed. Stepping to the next language wraps to 0 after the last one and saves the
 * settings.
 */
using UnityEngine;

public class RaldaraLanguageEngine : MonoBehaviour {

	[Header("languages in index order")]
	public SystemLanguage[] languagesArray;

	[Header("word for Day in each language")]
	public string[] dayKeysArray;

	[Header("current language index")]
	public int currentLanguage = 0;

	private bool wasLanguageLoaded = false;

	public void SetLanguageFromSaveData(int savedLanguage) {
		currentLanguage = savedLanguage;
		wasLanguageLoaded = true;
	}

	public void AutoDetectLanguageIfNotSet() {
		if (wasLanguageLoaded) {
			return;
		}

		currentLanguage = System.Array.IndexOf(languagesArray, Application.systemLanguage);
		if (currentLanguage < 0) {
			currentLanguage = 0;
		}
	}

	public void ChangeLanguageToNext() {
		currentLanguage++;
		if (currentLanguage >= languagesArray.Length) {
			currentLanguage = 0;
		}
		RaldaraGameManager.refToThis.dataEngine.SaveGameSettings();
	}

	/// <summary>
	/// dayKeysArray needs an entry for every index of languagesArray, or this throws.
	/// </summary>
	public string GetLanguageKeyDay() {
		return dayKeysArray[currentLanguage];
	}
}
