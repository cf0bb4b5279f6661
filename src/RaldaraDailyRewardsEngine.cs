/*
 * Tracks when the next daily reward becomes available. It stores the target as a UTC time and
 * persists it through the game manager's data engine as a Windows file-time number.
 */
using System;
using UnityEngine;

public class RaldaraDailyRewardsEngine : MonoBehaviour
{
    private DateTime timerTargetDate;

	public bool wasEngineSet;

	public RaldaraHeroDefinition[] daileyRewardHeroes;

	public bool CheckIfItsTimeForDailyReward() 
	{
		// Only calendar dates are compared. Example: if the target is set at 23:00 UTC, it becomes
		// 23:00 the next day, so the reward is available from 00:00 UTC, one hour later. An unset
		// target is DateTime.MinValue, so the check passes.
		if(DateTime.UtcNow.Date >= timerTargetDate.Date) 
		{
			return true;
		}

		return false;
	}

	public void SetNewTargetDateAndSave(int currentDay, int currentStartDay) {
		timerTargetDate = DateTime.UtcNow.AddDays(1);
		RaldaraGameManager.refToThis.dataEngine.SaveDailyRewardTime(timerTargetDate.ToFileTimeUtc(),currentDay,currentStartDay);
		wasEngineSet = true;
	}

	public void LoadTargetTimeFromDataEngine(long loadedTimerLong) {
		// Reverses the ToFileTimeUtc conversion used when saving.
		timerTargetDate = DateTime.FromFileTimeUtc(loadedTimerLong);
		Debug.Log(timerTargetDate.ToString());
		wasEngineSet = true;
	}
}
