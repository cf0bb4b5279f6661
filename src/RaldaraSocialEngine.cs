/*
 * Signs the local user in at Start, then reports leaderboard scores and achievements through
 * Unity's Social API. Each achievement group is a pair of parallel arrays: IDs and thresholds. A
 * check reports as complete every achievement whose threshold the given value has reached, so
 * reached ones are sent again on each later check. A failed call is only logged.
 */
using UnityEngine;

public class RaldaraSocialEngine : MonoBehaviour {

	[Header("leaderboards IDs")]
	public string bestScoreLeaderboardID;
	public string bestLevelLeaderboardID;
	public string totalPlaysLeaderboardID;

	[Header("achievements for best level")]
	public string[] bestLevelAchievementsIDs;
	public int[] bestLevelAchievementsValues;

	[Header("achievements for TIMBER mode count")]
	public string[] timberModeAchievementsIDs;
	public int[] timberModeAchievementsValues;

	[Header("achievements for unlocked heroes count")]
	public string[] charactersAchievementsIDs;
	public int[] charactersAchievementsValues;

	[Header("achievements for unlocked level pack number")]
	public string[] levelPacksAchievementsIDs;
	public int[] levelPacksAchievementsValues;

	void Start () {
		Social.localUser.Authenticate(OnSocialCallback);
	}

	public void ReportBestScore(int bestScore) {
		Social.ReportScore(bestScore, bestScoreLeaderboardID, OnSocialCallback);
	}

	public void ReportBestLevel(int bestLevel) {
		Social.ReportScore(bestLevel, bestLevelLeaderboardID, OnSocialCallback);
	}

	public void ReportTotalPlays(int totalPlays) {
		Social.ReportScore(totalPlays, totalPlaysLeaderboardID, OnSocialCallback);
	}

	public void ShowLeaderboardUI() {
		Social.ShowLeaderboardUI();
	}

	public void CheckAchievementsOnGameOver() {
		// Compares against the best level as stored on the game manager at call time.
		ReportReachedAchievements(bestLevelAchievementsIDs, bestLevelAchievementsValues, RaldaraGameManager.refToThis.bestLevel);
	}

	public void CheckAchievementsOnTimberModeOn() {
		ReportReachedAchievements(timberModeAchievementsIDs, timberModeAchievementsValues, RaldaraGameManager.refToThis.totalTimberMode);
	}

	public void CheckAchievementsOnCharacterUnlock() {
		// Counts the unlocked heroes when it is called, so it must run after the unlock has been
		// recorded.
		ReportReachedAchievements(charactersAchievementsIDs, charactersAchievementsValues, RaldaraGameManager.refToThis.CountUnlockedHeroes());
	}

	public void CheckAchievementsOnLevelPackUnlock(int levelPackNumber) {
		ReportReachedAchievements(levelPacksAchievementsIDs, levelPacksAchievementsValues, levelPackNumber);
	}

	/// <summary>
	/// The values array must be at least as long as the IDs array. For example, with values {10,
	/// 25} and reachedValue 12, only the first ID is reported.
	/// </summary>
	private void ReportReachedAchievements(string[] achievementsIDs, int[] achievementsValues, int reachedValue) {
		for (int i = 0; i < achievementsIDs.Length; i++) {
			if (reachedValue >= achievementsValues[i]) {
				// 100.0 marks the achievement as fully complete.
				Social.ReportProgress(achievementsIDs[i], 100.0, OnSocialCallback);
			}
		}
	}

	private void OnSocialCallback(bool success) {
		if (!success) {
			Debug.Log("RaldaraSocialEngine : social call failed");
		}
	}
}
