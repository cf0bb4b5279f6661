/*
 * Shows the weekly daily rewards window and tracks which day is being claimed. Days are grouped
 * into seven-day weeks that begin at currentStartDay. The first six days of a week pay day ×
 * moneyPerDay; the seventh day unlocks that week's hero while the engine's hero list lasts, and
 * after that it pays coins too. CheckIfDailyRewardsMenuIsReady advances the day and opens the
 * window when the engine reports a reward is due; closing the window gives the reward and saves
 * both day counters through the engine.
 */
using UnityEngine;

public class RaldaraGuiDailyRewardsMenu : MonoBehaviour {
	public RaldaraDailyRewardsEngine dailyRewardsEngine;

	public RaldaraGuiDailyRewardsBox[] rewardBoxesArray;
	public RaldaraWindowConffetiScript conffetiScript;

	public int moneyPerDay = 100;
	public int currentStartDay = 1;
	public int currentDay = 1;
	public int currentHeroId = -1;
	public int currentMoneyReward;

	/// <summary>
	/// This class only ever clears this flag. When it is true, the 3D main menu is hidden while the
	/// window is open and restored on hide.
	/// </summary>
	public bool show3DMenuOnHide;

	public void ShowMenu() {
		if (show3DMenuOnHide) {
			RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.SetActive(false);
		}
		// Moves to the next week when the current day has passed the shown week; for example,
		// start 1 with day 8 becomes start 8.
		if (currentDay > currentStartDay + 6)
		{
			currentStartDay = currentStartDay + 7;
		}
		// Zero-based week number used to index daileyRewardHeroes: start 1 gives week 0, start 8
		// gives week 1.
		int currentWeekIndex = (currentStartDay - 1) / 7;

		// On the seventh day of a week that still has a hero, the coin reward is 0 and
		// currentHeroId is the week index. Once the heroes run out, the day pays coins; with
		// moneyPerDay 100, day 14 pays 1400.
		if (currentDay == currentStartDay + 6)
		{
			if (currentWeekIndex < dailyRewardsEngine.daileyRewardHeroes.Length)
			{
				currentMoneyReward = 0;
				currentHeroId = currentWeekIndex;
			} else
            {
				currentMoneyReward = currentDay * moneyPerDay;
				currentHeroId = -1;
			}
		}

		// Earlier days pay day × moneyPerDay, so day 3 pays 300. If currentDay is still beyond the
		// week after the roll (e.g. day 16 with start 1 becomes start 8), neither branch runs and
		// the previous reward values stay.
		if (currentDay < currentStartDay + 6)
		{
			currentMoneyReward = currentDay * moneyPerDay;
			currentHeroId = -1;
		}

		// The seven slots show consecutive days, and each slot's amount uses its own day number
		// times moneyPerDay, matching the reward rule above.
		rewardBoxesArray[0].ShowBox(currentStartDay, currentDay, currentStartDay * moneyPerDay);
		rewardBoxesArray[1].ShowBox(currentStartDay + 1, currentDay, (currentStartDay + 1) * moneyPerDay);
		rewardBoxesArray[2].ShowBox(currentStartDay + 2, currentDay, (currentStartDay + 2) * moneyPerDay);
		rewardBoxesArray[3].ShowBox(currentStartDay + 3, currentDay, (currentStartDay + 3) * moneyPerDay);
		rewardBoxesArray[4].ShowBox(currentStartDay + 4, currentDay, (currentStartDay + 4) * moneyPerDay);
		rewardBoxesArray[5].ShowBox(currentStartDay + 5, currentDay, (currentStartDay + 5) * moneyPerDay);
		// While a hero remains for this week index, the last slot shows the hero preview with no
		// coins.
		if (currentWeekIndex < dailyRewardsEngine.daileyRewardHeroes.Length) {
			rewardBoxesArray[6].ShowBox(currentStartDay + 6, currentDay, 0, currentWeekIndex);
		} else {
			rewardBoxesArray[6].ShowBox(currentStartDay + 6, currentDay, (currentStartDay + 6) * moneyPerDay);
		}
		

		// Confetti and gift music play while the window is open; HideMenu switches to the game
		// over music.
		gameObject.SetActive(true);
		conffetiScript.StartEmitConfetti();
		conffetiScript.gameObject.SetActive(true);
		RaldaraGameManager.refToThis.audioEngine.PlayGiftMusic();
	}

	public void HideMenu()
	{
		if (show3DMenuOnHide)
        {
			RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.SetActive(true);
			show3DMenuOnHide = false;
		}
		conffetiScript.gameObject.SetActive(false);
		gameObject.SetActive(false);
		RaldaraGameManager.refToThis.audioEngine.PlayGameOverMusic();
	}

	/// <summary>
	/// Coins and the hero unlock are granted independently. The hero branch also selects the new
	/// hero and has the controller restore the screen behind. The data is saved in every case.
	/// </summary>
	public void GiveCurrentReward()
	{
		if (currentMoneyReward > 0) {
			RaldaraGameManager.refToThis.AddMoneyFromFreeGift(currentMoneyReward);
		}

		if (currentHeroId > -1 && currentHeroId < dailyRewardsEngine.daileyRewardHeroes.Length) {
			RaldaraGameManager.refToThis.UnlockHeroForFree(dailyRewardsEngine.daileyRewardHeroes[currentHeroId]);
			RaldaraGameManager.refToThis.ChangeCurrentHero(dailyRewardsEngine.daileyRewardHeroes[currentHeroId], true);
			RaldaraGameManager.refToThis.guiController.BackFromDailyRewardOnNewHeroUnlock();
		}

		SaveDailyRewardsData();
	}

	private void SaveDailyRewardsData()
	{
		dailyRewardsEngine.SetNewTargetDateAndSave(currentDay, currentStartDay);
	}

	/// <summary>
	/// The day is advanced before ShowMenu so the window shows the new day.
	/// </summary>
	public void CheckIfDailyRewardsMenuIsReady()
	{
		if (dailyRewardsEngine.CheckIfItsTimeForDailyReward() == true)
        {
			IncreaseMenuDay();
			ShowMenu();
		}
	}

	/// <summary>
	/// The day advances only when the engine reports it was set; otherwise currentDay is left
	/// unchanged. Reaching start + 7 rolls the week, e.g. day 7 → 8 with start 1 sets start 8.
	/// </summary>
	private void IncreaseMenuDay()
    {
		if (dailyRewardsEngine.wasEngineSet == true)
		{
			currentDay++;
			if (currentDay >= currentStartDay + 7)
            {
				currentStartDay = currentStartDay + 7;
			}
		}
	}

	/// <summary>
	/// The reward is given and saved before the window hides.
	/// </summary>
	public void OnDailyRewardCloseMenuClick() {
		GiveCurrentReward();
		HideMenu();
	}
}
