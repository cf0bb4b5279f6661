/*
 * Tests of what the game does, each played through the example host's scene with taps, clicks and waits.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using tweety;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Drives the game through World by sending scripted input strings such as "tap", "wait 0.5" and
/// "click Type.Method". The tests then assert on the game manager's state, the GUI objects, the
/// values in ObscuredPrefs and PlayerPrefs, and the text collected in World.Log. The helpers
/// StartRun, Fall and Die are shared by the run tests: StartRun gets past the tutorial, and Fall
/// and Die advance the world in small waits until a height is passed or the run ends. Saved state
/// is checked by writing values, calling World.Restart and reading them back from the manager it
/// returns. The heights and wait lengths are tied to the track layout and timings of the example
/// scene.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Returns a manager already in Gameplay. The Play click alone leaves the game in Tutorial, as
	/// TapsTurnThePlayer... shows, and the extra tap starts the run.
	/// </summary>
	internal static RaldaraGameManager StartRun() {
		RaldaraGameManager game = World.StartGame();
		World.Play("click RaldaraGuiController.MainMenuOnPlayClick", "tap");
		return game;
	}

	/// <summary>
	/// PlayerJump counts as running as well as Gameplay, so Fall and Die keep stepping through jump
	/// zones instead of stopping at the first jump.
	/// </summary>
	internal static bool Running(RaldaraGameManager game) {
		return game.currentGameState == RALDARA_GAME_STATE.Gameplay || game.currentGameState == RALDARA_GAME_STATE.PlayerJump;
	}

	// Taps every 0.4 s, a zigzag down the middle, until the player is below the given height or the run stops (at most a minute).
	internal static void Fall(RaldaraGameManager game, float belowY, Action eachFrame = null) {
		// The loop stops as soon as the run leaves Gameplay/PlayerJump or the player passes
		// belowY, whichever comes first. Frame starts at 1, so the first tap comes on frame 24,
		// then on frames 48, 72 and so on, with 23 short waits between taps. The bound frame <
		// 3600 allows at most 3599 steps.
		for (int frame = 1; Running(game) && game.playerContainer.transform.position.y > belowY && frame < 3600; frame++) {
			// Each tap flips the horizontal direction, as the tap test asserts. The regular taps
			// therefore swing the player back and forth instead of letting it drift sideways into
			// an obstacle.
			World.Play(frame % 24 == 0 ? "tap" : "wait 0.01");
			// Runs after each step. Tests use it to catch states that last only a few frames and
			// would be gone by the time Fall returns.
			if (eachFrame != null) eachFrame();
		}
	}

	// Drifts without taps until the run stops (at most 10 s).
	internal static void Die(RaldaraGameManager game) {
		// Without taps the player keeps one direction, which in the example scene ends the run.
		// The loop stops at the first non-running state or after 600 waits of 0.01.
		for (int frame = 0; Running(game) && frame < 600; frame++) World.Play("wait 0.01");
	}

	// A second start on the day after the daily reward of that day (of the week starting on day 1) was collected.
	internal static RaldaraGameManager StartTheDayAfter(int collectedDay) {
		// The prefs are written after a first start and only take effect through the Restart
		// below, which builds a new manager that loads them.
		World.StartGame();
		// Stores a timestamp one day in the past as a FILETIME long, the same format the
		// daily-reward assertion reads back with FromFileTimeUtc.
		ObscuredPrefs.SetLong("kdrt8", DateTime.UtcNow.AddDays(-1).ToFileTimeUtc());
		ObscuredPrefs.SetInt("kcd1", collectedDay);
		ObscuredPrefs.SetInt("kcsd1", 1);
		return World.Restart();
	}

	[Fact]
	public void StartLoadsDataAndShowsTheMainMenu() {
		World.StartGame();
		// These values are read only when the game starts, hence the Restart right after.
		ObscuredPrefs.SetInt("kcm0", 150);
		ObscuredPrefs.SetBool("kmo0", false);
		RaldaraGameManager game = World.Restart();

		Assert.Equal(RALDARA_GAME_STATE.MainMenu, game.currentGameState);
		Assert.True(game.guiController.guiMainMenuScript.gameObject.activeSelf);
		// The 150 written under kcm0 above is expected to appear in the money counter.
		Assert.Equal("150", game.guiController.guiTopMenu.moneyCounterText.text);
		Assert.True(game.guiController.guiMainMenuScript.guiNewHeroNotification.gameObject.activeSelf);
		Assert.True(game.guiController.guiMainMenuScript.removeAdsButton.activeSelf);
		Assert.True(game.audioEngine.musicAudioSource.mute);
		Assert.False(game.playerScript.gameObject.activeSelf);
		Assert.True(Tweety.Initialized);
		Assert.Contains("tweety</color>: successfully initialized", World.Log);
		// The pattern accepts 00:09 or 00:10, so the test passes whether or not a second ticks
		// between the restart and this check.
		Assert.Matches("00:(09|10)", game.guiController.guiFreeGiftButtons.notReadyCounter.text);
		Assert.True(game.guiController.guiGDPRMenu.gameObject.activeSelf);
		// Counts both the first start and the restart.
		Assert.Equal(2, game.runs);
	}

	[Fact]
	public void GdprConsentIsSavedAndNotAskedAgain() {
		RaldaraGameManager game = World.StartGame();
		World.Play("click RaldaraGuiGDPRMenu.OnPrivacyPolicyButtonClick");
		Assert.Contains("Application.OpenURL: http://studio-privacy.example/privacy_policy", World.Log);

		World.Play("click RaldaraGuiGDPRMenu.OnOKButtonClick");
		Assert.False(game.guiController.guiGDPRMenu.gameObject.activeSelf);
		// The consent must survive a restart, so the menu stays hidden on the new manager too.
		Assert.False(World.Restart().guiController.guiGDPRMenu.gameObject.activeSelf);
	}

	[Fact]
	public void TapsTurnThePlayerSpeedUpTheFallAndCountMeters() {
		RaldaraGameManager game = World.StartGame();
		World.Play("click RaldaraGuiController.MainMenuOnPlayClick");
		// Without the extra tap of StartRun, the Play click only reaches the tutorial.
		Assert.Equal(RALDARA_GAME_STATE.Tutorial, game.currentGameState);
		Assert.Same(game.audioEngine.gameLevelMusic, game.audioEngine.musicAudioSource.clip);
		RaldaraGuiTutorialScript tutorial = game.guiController.guiGameplayScript.guiTutorialScript;
		Assert.True(tutorial.tutorialHeroGameObject.activeInHierarchy);

		World.Play("tap");
		Assert.Equal(RALDARA_GAME_STATE.Gameplay, game.currentGameState);
		Assert.False(tutorial.tutorialHeroGameObject.activeSelf);

		// These six taps come after the tap that started Gameplay. Each one is checked against the
		// direction and speed captured just before it.
		for (int tap = 1; tap <= 6; tap++) {
			float direction = game.currentPlayerDirX, speed = game.currentPlayerSpeedY;
			World.Play("wait 0.2", "tap");
			// Direction is a signed value that each tap negates. For example, 1 becomes -1, and
			// the model's x scale below must follow it.
			Assert.Equal(-direction, game.currentPlayerDirX);
			// Each tap must leave the vertical speed value lower than before the tap.
			Assert.True(game.currentPlayerSpeedY < speed);
			Assert.Equal(game.currentPlayerDirX, game.playerScript.currentPlayerModel.transform.localScale.x);
			// The tutorial overlay stays visible for the first five loop taps and is hidden after
			// the sixth, when tap == 6.
			Assert.Equal(tap < 6, tutorial.gameObject.activeSelf);
			// The move sound cycles through three clips. Taps 1, 4 use index 0, taps 2, 5 use
			// index 1, and taps 3, 6 use index 2.
			Assert.Same(game.audioEngine.moveAudioClips[(tap - 1) % 3], game.audioEngine.moveAudioSource.clip);
		}

		float fallSpeed = game.currentPlayerSpeedY;
		World.Play("wait 3");
		// After three seconds without a tap, the speed value must have grown again.
		Assert.True(game.currentPlayerSpeedY > fallSpeed);
		// Score is four times the distance fallen, truncated. For example, y = -12.3 gives 49.2,
		// which becomes 49, and both the score and the counter text must show 49.
		int meters = (int)Math.Abs(game.playerContainer.transform.position.y * 4);
		Assert.Equal(meters, (int)game.currentScore);
		Assert.Equal(meters.ToString(), game.guiController.guiGameplayScript.scoreCounterText.text);
	}

	[Fact]
	public void CoinsAddMoneyAndSixLettersStartTimberMode() {
		RaldaraGameManager game = StartRun();
		RaldaraPlayerScript player = game.playerScript;
		// Each Fall target is a height just past the pickups the next assertions check.
		Fall(game, -1.3f);
		Assert.Equal(5, (int)game.currentMoney);
		Assert.True(player.moneyParticles.isPlaying);
		// The money particles are moved to the pickup's height, compared to two decimal places.
		Assert.Equal(-1f, player.moneyParticles.transform.position.y, 2);

		Fall(game, -2);
		Assert.Equal(1, (int)game.currentCollectedLetter);
		RaldaraGuiTimberLetters letters = game.guiController.guiGameplayScript.guiTimberLetters;
		Assert.True(letters.gameObject.activeSelf);
		// The 0.3 s wait lets the letter's collect animation finish: its copy is hidden and the
		// letter in the bar is shown.
		World.Play("wait 0.3");
		Assert.True(letters.lettersGameObjectsArray[0].activeSelf);
		Assert.False(letters.lettersForCollectAnimationArray[0].gameObject.activeSelf);

		Fall(game, -11.8f);
		// Timber mode is checked 0.3 s after the fall reaches -11.8, once all the letters have
		// been collected.
		World.Play("wait 0.3");
		Assert.True(player.isInTimberMode);
		Assert.True(player.timberModeFX.activeSelf);
		Assert.Same(game.audioEngine.timberModeMusic, game.audioEngine.musicAudioSource.clip);
		Assert.Same(game.audioEngine.timberVoiceSFX, game.audioEngine.timberAudioSource.clip);
		Assert.True(letters.lettersRectMask2D.enabled);

		// After 10 s timber mode has ended, the letter count is back to 0 and the level music
		// plays again.
		World.Play("wait 10");
		Assert.False(player.isInTimberMode);
		Assert.Equal(0, (int)game.currentCollectedLetter);
		Assert.Same(game.audioEngine.gameLevelMusic, game.audioEngine.musicAudioSource.clip);
	}

	[Fact]
	public void AnObstacleEndsTheRunAndTheContinueMenuFollows() {
		RaldaraGameManager game = StartRun();
		Vector3 cameraStart = game.cameraGameObject.transform.position;
		Die(game);
		Assert.Equal(RALDARA_GAME_STATE.PlayerDie, game.currentGameState);
		Assert.Same(game.audioEngine.deathAudioClip, game.audioEngine.moveAudioSource.clip);
		// On the first run, the score becomes the best score, which is saved under kbs1 and
		// reported to the leaderboard.
		Assert.Equal((int)game.currentScore, (int)game.currentBestScore);
		Assert.Equal((int)game.currentBestScore, ObscuredPrefs.GetInt("kbs1"));
		Assert.Contains("Social.ReportScore leaderboard.best_score " + game.currentBestScore, World.Log);
		World.Play("wait 0.1");
		// Shortly after death, the camera's x is expected to differ from its start.
		Assert.NotEqual(cameraStart.x, game.cameraGameObject.transform.position.x);

		// The run is still in PlayerDie 0.9 s after Die returns and in ContinueMenu by 1.1 s. That
		// is why other tests wait 1.1 s before using the continue menu.
		World.Play("wait 0.8");
		Assert.Equal(RALDARA_GAME_STATE.PlayerDie, game.currentGameState);
		World.Play("wait 0.2");
		Assert.Equal(RALDARA_GAME_STATE.ContinueMenu, game.currentGameState);
		Assert.True(game.guiController.guiContinueMenuScript.gameObject.activeSelf);
		// By the time the continue menu is shown, the camera is back at its starting x.
		Assert.Equal(cameraStart.x, game.cameraGameObject.transform.position.x);
	}

	[Fact]
	public void TheTrackGoesOnAndChangesLevelWithJumpAndSpeedZones() {
		RaldaraGameManager game = StartRun();
		RaldaraBackgroundContainerScript[] containers = game.backgroundContainersEngine.BackgroundContainerScriptArray;
		bool jumped = false, modelBounced = false;
		// Jump state and the model's raised local y last only a few frames, so the callback ORs
		// them in on every step.
		Fall(game, -5.6f, () => {
			jumped |= game.currentGameState == RALDARA_GAME_STATE.PlayerJump;
			modelBounced |= game.playerScript.currentPlayerModel.transform.localPosition.y > 0.5f;
		});
		Assert.True(jumped && modelBounced);
		Assert.True(game.playerScript.speedUpFX.isPlaying);
		// Once past the jump, the model is back at local y 0.
		Assert.Equal(0, game.playerScript.currentPlayerModel.transform.localPosition.y);

		Fall(game, -5.8f);
		Assert.True(game.playerScript.slowDownFX.isPlaying);
		Assert.Same(game.audioEngine.slowdownAudioClip, game.audioEngine.collectablesAudioSource.clip);

		Fall(game, -18.2f);
		Assert.True(Running(game));
		// Container 0 has been moved further down the track to y -22, compared to three decimal
		// places. Its level id, like every container's, is now 1.
		Assert.Equal(-22, containers[0].transform.position.y, 3);
		Assert.True(containers[0].backgroundLevelsArray[0].changeLevelBackgroundGameObject.activeSelf);
		Assert.All(containers, container => Assert.Equal(1, container.currentBackgroundLevelID));
		Assert.Equal(145, game.currentLevelChangeScore);

		// The name of the obstacle pack in use is kept so the next check can show that a different
		// pack has been chosen.
		string lastPack = game.lastUsedObstaclesGameObject.name;
		Fall(game, -26.2f);
		Assert.Equal(-30, containers[1].transform.position.y, 3);
		Assert.True(containers[1].backgroundLevelsArray[1].gameObject.activeSelf);
		Assert.False(containers[1].backgroundLevelsArray[0].gameObject.activeSelf);
		Assert.NotEqual(lastPack, game.lastUsedObstaclesGameObject.name);
		// Exactly one pack in the new level is active, and it is the one the manager last used.
		Assert.True(containers[1].backgroundLevelsArray[1].obstaclesArray.Single(pack => pack.activeSelf).name == game.lastUsedObstaclesGameObject.name);
		// The run must survive to -46.5, after which Die checks that an obstacle still ends it.
		Fall(game, -46.5f);
		Assert.True(Running(game));
		Die(game);
		Assert.Equal(RALDARA_GAME_STATE.PlayerDie, game.currentGameState);
	}

	[Fact]
	public void TheContinueMenuShowsProgressAndContinuesForAVideo() {
		RaldaraGameManager game = StartRun();
		Die(game);
		World.Play("wait 1.1");
		RaldaraGuiContinueMenuScript menu = game.guiController.guiContinueMenuScript;
		Assert.Equal(game.currentScore.ToString(), menu.currentScoreText.text);
		// Continuing for coins is shown as costing 30.
		Assert.Equal("30", menu.continueForCoinsText.text);
		Assert.Equal("LVL 1", menu.level1CaptionText.text);
		Assert.Equal("LVL 2", menu.level2CaptionText.text);
		// Progress to level 2 is the score as a percentage of 200, using integer division. For
		// example, a score of 37 gives 3700 / 200 = 18, shown as "18%".
		Assert.Equal((int)game.currentScore * 100 / 200 + "%", menu.levelPercentText.text);
		Assert.True(menu.currentLevelImageContainer.levelIconsArray[0].activeSelf);
		Assert.True(menu.nextLevelImageContainer.levelIconsArray[1].activeSelf);
		// In this run the menu offers the video continue and hides the coin continue.
		Assert.True(menu.buttonAdsContinueGameObject.activeSelf);
		Assert.False(menu.buttonYesContinueGameObject.activeSelf);

		int score = game.currentScore;
		World.Play("click RaldaraGuiController.ContinueMenuContinueForAdClick");
		Assert.Contains("rewarded video shown", World.Log);
		Assert.Equal(RALDARA_GAME_STATE.Gameplay, game.currentGameState);
		Assert.False(menu.gameObject.activeSelf);
		// Continuing puts the player back at y 0 while keeping the score from before.
		Assert.Equal(0, game.playerContainer.transform.position.y);
		Assert.Equal(score, (int)game.currentScore);

		// After the continue has been used once, a second death goes straight to GameOver.
		Die(game);
		World.Play("wait 1.1");
		Assert.Equal(RALDARA_GAME_STATE.GameOver, game.currentGameState);
	}

	[Fact]
	public void GameOverShowsTheRunAndTheInterstitialAfterItsDelay() {
		RaldaraGameManager game = StartRun();
		Die(game);
		World.Play("wait 1.1", "click RaldaraGuiController.ContinueMenuNotContinue");
		RaldaraGuiGameOverScript gameOver = game.guiController.guiGameOverScript;
		Assert.Equal(RALDARA_GAME_STATE.GameOver, game.currentGameState);
		Assert.Equal(game.currentScore.ToString(), gameOver.scoreCounterText.text);
		Assert.Equal("BEST " + game.currentBestScore, gameOver.bestCounterText.text);
		Assert.Equal("+ " + game.moneyCollectedInGame, gameOver.moneyCollectedInGameText.text);
		Assert.True(gameOver.removeAdsButton.activeSelf);
		Assert.True(game.guiController.guiDailyRewardsMenu.gameObject.activeSelf);
		// Both values are 1 after the first finished run, matching the total_plays report below.
		Assert.Equal(1, ObscuredPrefs.GetInt("ktpl0"));
		Assert.Equal(1, ObscuredPrefs.GetInt("kble0"));
		Assert.Contains("Social.ReportScore leaderboard.total_plays 1", World.Log);
		Assert.Contains("Analytics.CustomEvent sessionEnd", World.Log);

		// The 31 s wait between the first and second game over is what lets the second game over
		// show the interstitial.
		World.Play("click RaldaraGuiDailyRewardsMenu.OnDailyRewardCloseMenuClick", "wait 31", "click RaldaraGuiController.OnRestartLevelClick");
		// A restart goes back to the tutorial, so a tap is needed before Die.
		Assert.Equal(RALDARA_GAME_STATE.Tutorial, game.currentGameState);
		Assert.True(game.guiController.guiGameplayScript.guiTutorialScript.gameObject.activeSelf);
		World.Play("tap");
		Die(game);
		World.Play("wait 1.1", "click RaldaraGuiController.ContinueMenuNotContinue");
		Assert.Contains("interstitial shown", World.Log);

		World.Play("click RaldaraGuiController.GoToMainMenuFromGameOverClick");
		Assert.True(game.guiController.guiMainMenuScript.gameObject.activeSelf);
		Assert.True(game.guiController.guiMainMenuScript.mainMenuContainer3D.levels3DViewsArray[0].activeSelf);
		Assert.False(game.playerScript.gameObject.activeSelf);
	}

	[Fact]
	public void PauseStopsAndRestartsTime() {
		RaldaraGameManager game = StartRun();
		// With useDevPauseMode still at its starting value, the pause button freezes the player:
		// position stays the same through a second of waiting and a tap. A second click resumes
		// the fall.
		World.Play("click RaldaraGuiController.OnGameplayPauseButtonClick");
		float y = game.playerContainer.transform.position.y;
		World.Play("wait 1", "tap");
		Assert.Equal(y, game.playerContainer.transform.position.y);
		World.Play("click RaldaraGuiController.OnGameplayPauseButtonClick", "wait 0.5");
		Assert.True(game.playerContainer.transform.position.y < y);

		// With dev pause mode off, the same button sets Time.timeScale to 0 and opens the settings
		// menu with its pause caption. HideSettingsMenu sets it back to 1.
		game.useDevPauseMode = false;
		World.Play("click RaldaraGuiController.OnGameplayPauseButtonClick");
		Assert.Equal(0, Time.timeScale);
		Assert.True(game.guiController.guiSettingsMenuScript.pauseCaptionGameObject.activeInHierarchy);
		Assert.False(game.guiController.guiGameplayScript.guiPauseButton.activeSelf);
		World.Play("click RaldaraGuiController.HideSettingsMenu");
		Assert.Equal(1, Time.timeScale);
		Assert.True(game.guiController.guiGameplayScript.guiPauseButton.activeSelf);
	}

	[Fact]
	public void SettingsAreSavedAndComeBack() {
		RaldaraGameManager game = World.StartGame();
		RaldaraGuiSettingsMenu settings = game.guiController.guiSettingsMenuScript;
		// Each setting button is clicked once. Music and SFX become muted, the controls switch to
		// two buttons, and the language moves to index 1.
		World.Play("click RaldaraGuiController.ShowSettingsMenu", "click RaldaraGuiSettingsMenu.OnMusicButtonClick", "click RaldaraGuiSettingsMenu.OnSFXButtonClick",
			"click RaldaraGuiSettingsMenu.OnControlsButtonClick", "click RaldaraGuiSettingsMenu.OnLanguageChangeClick");
		Assert.True(game.audioEngine.musicAudioSource.mute && game.audioEngine.moveAudioSource.mute);
		Assert.True(settings.musicButtonNoIcon.activeSelf && settings.sfxButtonNoIcon.activeSelf);
		Assert.Equal("2 hands\ncontrol", settings.controlButtonCaption.text);
		Assert.Equal(1, game.languageEngine.currentLanguage);

		// All four settings must come back from storage on the new manager.
		game = World.Restart();
		Assert.False(game.settingIsMusicOn || game.settingIsSFXOn);
		Assert.True(game.audioEngine.musicAudioSource.mute && game.audioEngine.collectablesAudioSource.mute);
		Assert.True(game.settingUseTwoButton);
		Assert.Equal(1, game.languageEngine.currentLanguage);
		// In two-button mode, "tap left" sets direction -1 and "key right" sets +1, instead of
		// each tap just flipping it.
		World.Play("click RaldaraGuiController.MainMenuOnPlayClick", "tap", "tap left");
		Assert.Equal(-1, game.currentPlayerDirX);
		World.Play("key right");
		Assert.Equal(1, game.currentPlayerDirX);
	}

	[Fact]
	public void CharacterSelectBrowsesUnlocksAndSelectsHeroes() {
		RaldaraGameManager game = World.StartGame();
		RaldaraGuiCharacterSelectMenu menu = game.guiController.guiCharacterSelectMenuScript;
		World.Play("click RaldaraGuiController.ShowCharacterSelectMenuFromMainScreen");
		Assert.Equal("Timberman", menu.selectedCharacterName.text);
		Assert.Equal("LEVEL 01", menu.levelBoxesArray[0].packName.text);
		Assert.Equal("1/3", menu.levelBoxesArray[0].charactersCounter.text);
		// The first hero of the first pack has no left neighbour, so the left arrow is hidden.
		Assert.False(menu.leftArrowGameObject.activeSelf);
		Assert.True(menu.selectHeroButton.unlockedContainerGameObject.activeSelf);

		World.Play("click RaldaraGuiCharacterSelectMenu.OnRightArrowClick");
		Assert.Equal("Lumberjack", menu.selectedCharacterName.text);
		Assert.StartsWith("100 ", menu.selectHeroButton.priceText.text);

		// 150 minus the price of 100 leaves 50. The unlock is also written to PlayerPrefs under
		// kuc5.
		game.currentMoney = 150;
		World.Play("click RaldaraGuiCharacterSelectMenu.OnSelectButtonClick");
		Assert.True(game.heroEngine.HeroesDefinitionsArray[1].isUnlocked);
		Assert.Equal(50, (int)game.currentMoney);
		Assert.Equal("1I1I0I0I0I0", PlayerPrefs.GetString("kuc5"));
		Assert.True(menu.conffetiScript.confettiParticlesArray[0].isPlaying);

		// The third hero in the pack is not bought with money. Selecting it opens a URL and shows
		// a like icon. The right arrow is hidden because no hero follows it in this pack.
		World.Play("click RaldaraGuiCharacterSelectMenu.OnRightArrowClick", "click RaldaraGuiCharacterSelectMenu.OnSelectButtonClick");
		Assert.True(menu.selectHeroButton.facebookLikeIconGameObject.activeSelf);
		Assert.False(menu.rightArrowGameObject.activeSelf);
		Assert.Contains("Application.OpenURL: https://www.facebook.com/ExampleGamePage/", World.Log);
		// After 1.1 s the third hero counts as unlocked, so the counter reads 3/3.
		World.Play("wait 1.1");
		Assert.Equal("3/3", menu.levelBoxesArray[0].charactersCounter.text);

		// With every hero of level 1 unlocked, the level 2 box is unlocked.
		World.Play("click SimpleScrollSnap.GoToPanel 1");
		Assert.True(menu.levelBoxesArray[1].isUnlocked);

		// Going back to the first panel and one hero left lands on hero 1, which selecting then
		// makes current. Its menu model, play model and shadow are switched in, the id is saved
		// under ksh1, and the menu closes.
		World.Play("click SimpleScrollSnap.GoToPanel 0", "click RaldaraGuiCharacterSelectMenu.OnLeftArrowClick", "click RaldaraGuiCharacterSelectMenu.OnSelectButtonClick");
		Assert.Same(game.heroEngine.HeroesDefinitionsArray[1], game.selectedHeroDefinition);
		Assert.True(game.heroEngine.HeroesDefinitionsArray[1].menu3dPlayerModel.activeSelf);
		Assert.False(game.heroEngine.HeroesDefinitionsArray[0].menu3dPlayerModel.activeSelf);
		Assert.Same(game.heroEngine.HeroesDefinitionsArray[1].playerModel, game.playerScript.currentPlayerModel);
		Assert.True(game.heroEngine.shadowsContainersArray[0].shadowsArray[1].activeSelf);
		Assert.Equal(1, ObscuredPrefs.GetInt("ksh1"));
		Assert.False(menu.gameObject.activeSelf);
		Assert.True(game.guiController.guiMainMenuScript.gameObject.activeSelf);
	}

	[Fact]
	public void TheFreeGiftCountsDownThenDoublesAfterAVideo() {
		RaldaraGameManager game = World.StartGame();
		RaldaraGuiFreeGiftButtons buttons = game.guiController.guiFreeGiftButtons;
		// The timer is set two hours ahead as a FILETIME long, so after a short wait the counter
		// shows 01 or 02 hours.
		game.freeGiftsEngine.LoadTimerFromDataEngine(DateTime.UtcNow.AddHours(2).ToFileTimeUtc());
		World.Play("wait 0.1");
		Assert.Matches("0[12]:[0-5][0-9]:[0-5][0-9]", buttons.notReadyCounter.text);

		// Setting the timer to now makes the gift ready within the 1.1 s wait.
		game.freeGiftsEngine.LoadTimerFromDataEngine(DateTime.UtcNow.ToFileTimeUtc());
		World.Play("wait 1.1");
		Assert.True(buttons.readyFreeGiftButton.activeSelf);
		Assert.All(buttons.sparksFxArray, spark => Assert.True(spark.activeSelf));

		World.Play("click RaldaraGuiFreeGiftButtons.OnFreeGiftReadyClick");
		RaldaraGuiFreeGiftMenu menu = game.guiController.guiFreeGiftMenu;
		// The gift is 50 coins until the video is watched, which doubles it to 100 and hides the
		// video button.
		Assert.Equal("50", menu.moneyToCollectText.text);
		Assert.True(menu.ads2XButton.activeSelf);
		World.Play("click RaldaraGuiController.OnFreeGiftRewardClick");
		Assert.Equal("100", menu.moneyToCollectText.text);
		Assert.False(menu.ads2XButton.activeSelf);

		World.Play("click RaldaraGuiController.HideGuiFreeGiftMenu", "wait 0.1");
		// Coins are added only when the gift menu is closed. The timer then restarts and is back
		// in the 01–02 hour range.
		Assert.Equal(100, (int)game.currentMoney);
		Assert.Matches("0[12]:[0-5][0-9]", buttons.notReadyCounter.text);
		Assert.Equal(100, game.freeGiftsEngine.GetCurrentFreeGift());
	}

	[Fact]
	public void TheDailyRewardOfDaySevenGivesTheHero() {
		// With day 6 collected yesterday, the menu opens on day 7. The day 1 box is ticked and the
		// day 7 box offers a hero.
		RaldaraGameManager game = StartTheDayAfter(6);
		RaldaraGuiDailyRewardsMenu menu = game.guiController.guiDailyRewardsMenu;
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal(7, menu.currentDay);
		Assert.True(menu.rewardBoxesArray[0].okTickGameObject.activeSelf);
		Assert.True(menu.rewardBoxesArray[6].boxIsActive.activeSelf);
		Assert.True(menu.rewardBoxesArray[6].heroesToUnlockArray[0].activeInHierarchy);
		Assert.Equal("Day 7", menu.rewardBoxesArray[6].dayText.text);

		World.Play("click RaldaraGuiDailyRewardsMenu.OnDailyRewardCloseMenuClick");
		RaldaraHeroDefinition dailyHero = game.heroEngine.HeroesDefinitionsArray[Scene.DailyHero];
		Assert.True(dailyHero.isUnlocked);
		Assert.Same(dailyHero, game.selectedHeroDefinition);
		// The day 7 reward is the hero, so money stays at 0. The collected day 7 is saved, and the
		// next reward time is set more than 23 hours ahead.
		Assert.Equal(0, (int)game.currentMoney);
		Assert.Equal(7, ObscuredPrefs.GetInt("kcd1"));
		Assert.True(DateTime.FromFileTimeUtc(ObscuredPrefs.GetLong("kdrt8")) > DateTime.UtcNow.AddHours(23));
		Assert.False(menu.gameObject.activeSelf);

		// the second week's day 7 gives the second daily hero
		RaldaraHeroDefinition secondHero = game.heroEngine.HeroesDefinitionsArray[1];
		// Gives the engine two daily heroes and the day 7 box a second hero object. With
		// currentDay 14, which is the second week's day 7, the reward picks the second entry.
		menu.dailyRewardsEngine.daileyRewardHeroes = new[] { dailyHero, secondHero };
		menu.rewardBoxesArray[6].heroesToUnlockArray = new[] { menu.rewardBoxesArray[6].heroesToUnlockArray[0], new GameObject(secondHero.heroName) };
		menu.currentDay = 14;
		menu.ShowMenu();
		World.Play("click RaldaraGuiDailyRewardsMenu.OnDailyRewardCloseMenuClick");
		Assert.Same(secondHero, game.selectedHeroDefinition);
	}

	[Fact]
	public void TheCoinShopShowsStorePricesAndTheStoreDeclines() {
		// Starts without World.StartGame, with the products flagged as not loaded, so the first
		// shop click does not open the shop. After the 0.1 s wait the second click does.
		World.Fresh();
		Session.Start();
		RaldaraIAPManager.productsLoaded = false;
		RaldaraGameManager game = RaldaraGameManager.refToThis;
		World.Play("click RaldaraGuiController.OnOpenBuyMoreMoneyClick");
		Assert.False(game.guiController.guiBuyMoreMoneyMenu.gameObject.activeSelf);

		World.Play("wait 0.1", "click RaldaraGuiController.OnOpenBuyMoreMoneyClick");
		RaldaraGuiBuyMoreMoneyMenu shop = game.guiController.guiBuyMoreMoneyMenu;
		Assert.True(shop.gameObject.activeSelf);
		// Prices come from the store's product data, one per shop item.
		Assert.Equal(new[] { "$0.99", "$2.99", "$7.99" }, shop.buyMoreMoneyItemsArray.Select(item => item.paymentText.text));
		Assert.True(shop.buyMoreMoneyItemsArray.All(item => item.gameObject.activeSelf));

		// Buying item 1 is declined by the store, so money stays at 0 and the decline is logged.
		World.Play("click RaldaraGuiBuyMoreMoneyItem.OnBuyProductClick 1", "wait 0.1");
		Assert.Equal(0, (int)game.currentMoney);
		Assert.Contains("purchase of com.example.raldara.coins1500 declined", World.Log);
	}

	[Fact]
	public void NoAdsAndTheSubscriptionWhenPaid() {
		RaldaraGameManager game = World.StartGame();
		World.Play("click RaldaraGuiController.OnNoAdsMenuShowClick");
		Assert.True(game.guiController.guiNoAdsMenu.gameObject.activeSelf);
		Assert.Equal("$4.99 / week", game.guiController.guiNoAdsMenu.buySpecialOfferButtonText.text);
		// The first purchase attempt leaves ads on. Setting useFakeStoreAlways makes Unity IAP use
		// its fake store, and the same click then succeeds.
		World.Play("click RaldaraGuiController.OnRemoveAdsBuyClick", "wait 0.1");
		Assert.False(game.adsRemoved);

		StandardPurchasingModule.Instance().useFakeStoreAlways = true;
		World.Play("click RaldaraGuiController.OnRemoveAdsBuyClick", "wait 0.1");
		Assert.True(game.adsRemoved);
		Assert.False(game.guiController.guiMainMenuScript.removeAdsButton.activeSelf);
		Assert.False(game.guiController.guiNoAdsMenu.gameObject.activeSelf);

		World.Play("click RaldaraGuiController.OnSpecialOfferButtonClick", "click RaldaraGuiSpecialOfferMenu.OnSubscriptionBuyClick", "wait 0.1");
		Assert.True(game.isSubscriptionOn);
		// An active subscription makes six heroes count as unlocked.
		Assert.Equal(6, game.CountUnlockedHeroes());
		game.ChangeCurrentHero(game.heroEngine.HeroesDefinitionsArray[4]);
		// Turning the subscription off moves the current hero from 4 back to hero 0 and saves 0
		// under ksh1. Restore purchases turns the subscription back on.
		game.TurnOffSubscription();
		Assert.Same(game.heroEngine.HeroesDefinitionsArray[0], game.heroEngine.currentHeroDerfinition);
		Assert.Equal(0, ObscuredPrefs.GetInt("ksh1"));
		World.Play("click RaldaraGuiSettingsMenu.OnRestorePurchasesClick");
		Assert.True(game.isSubscriptionOn);

		// After a restart, ad removal persists but the subscription does not, and only one hero
		// counts as unlocked.
		game = World.Restart();
		Assert.True(game.adsRemoved);
		Assert.False(game.isSubscriptionOn);
		Assert.Equal(1, game.CountUnlockedHeroes());
	}

	[Fact]
	public void TheLeaderboardButtonOpensTheLeaderboard() {
		World.StartGame();
		World.Play("click RaldaraGuiController.OnLeaderboardButtonClick");
		Assert.Contains("Social.ShowLeaderboardUI", World.Log);
	}

	[Fact]
	public void EventsGoToAnalyticsAndFacebook() {
		RaldaraGameManager game = StartRun();
		Die(game);
		World.Play("wait 1.1", "click RaldaraGuiController.ContinueMenuNotContinue");
		game.currentMoney = 100;
		game.TryUnlockHeroForMoney(game.heroEngine.HeroesDefinitionsArray[1]);
		StandardPurchasingModule.Instance().useFakeStoreAlways = true;
		game.iapManager.BuyNoAdsAndFreeContinue();
		World.Play("wait 0.1");

		// FB initialization must be logged before the appStart event.
		Assert.True(World.Log.IndexOf("FB: initialized") < World.Log.IndexOf("appStart"));
		Assert.Contains("Analytics.CustomEvent appStart runs=1,", World.Log);
		Assert.Contains("FB.LogAppEvent appStart 1 runs=1,", World.Log);
		Assert.Contains("FB.LogAppEvent sessionStart 1 runs=1, session=1,", World.Log);
		Assert.Contains("FB.LogAppEvent sessionEnd 1 runs=1, session=1,", World.Log);
		// Comes from the TryUnlockHeroForMoney call above, which spends the 100 coins set just
		// before it.
		Assert.Contains("heroID=1, heroPrice=100", World.Log);
		Assert.Contains("FB.LogAppEvent buyHero", World.Log);
		Assert.Contains("FB.LogAppEvent purchase 1 iap=com.example.raldara.noads", World.Log);
	}

	[Fact]
	public void ProgressIsSavedAndRestored() {
		RaldaraGameManager game = World.StartGame();
		// These fields are saved by SaveGameData. The later Save* calls and RemoveAds store the
		// remaining values one by one.
		game.currentBestScore = 77;
		game.currentMoney = 120;
		game.currentCollectedLetter = 3;
		game.totalTimberMode = 2;
		game.heroEngine.HeroesDefinitionsArray[4].isUnlocked = true;
		game.dataEngine.SaveGameData();
		game.dataEngine.SaveSelectedHeroID(4);
		game.dataEngine.SaveCurrentTotalPlays(9);
		game.dataEngine.SaveCurrentBestLevel(3);
		game.dataEngine.SaveIsSubscriptionOn(true);
		game.dataEngine.SaveGDPROK(true);
		game.RemoveAds();
		game.freeGiftsEngine.OnGetFreeGiftRestartTimer();

		game = World.Restart();
		Assert.Equal(77, (int)game.currentBestScore);
		Assert.Equal(120, (int)game.currentMoney);
		Assert.Equal(3, (int)game.currentCollectedLetter);
		Assert.Equal(2, game.totalTimberMode);
		Assert.True(game.heroEngine.HeroesDefinitionsArray[4].isUnlocked);
		Assert.Same(game.heroEngine.HeroesDefinitionsArray[4], game.heroEngine.currentHeroDerfinition);
		// With hero 4 selected, the main menu shows the 3D view at index 1.
		Assert.True(game.guiController.guiMainMenuScript.mainMenuContainer3D.levels3DViewsArray[1].activeSelf);
		Assert.Equal(9, game.totalPlays);
		Assert.Equal(3, game.bestLevel);
		Assert.Equal(2, game.runs);
		Assert.True(game.adsRemoved && game.wasGDPROK);
		// Although true was saved for the subscription, the restarted game reads it as off.
		Assert.False(game.isSubscriptionOn);
		Assert.Matches("0[12]:[0-5][0-9]", game.guiController.guiFreeGiftButtons.notReadyCounter.text);
	}

	[Fact]
	public void TheSelectedHerosLevelDecoratesTheMainMenu() {
		RaldaraGameManager game = World.StartGame();
		RaldaraFXHueTexture hue = game.hueBacgroundTextureFX;
		// In texture mode, level 1 swaps the background sprite to the level's sprite and shows
		// that level's 3D view.
		game.ChangeCurrentStartLevel(1);
		Assert.True(game.guiController.guiMainMenuScript.mainMenuContainer3D.levels3DViewsArray[1].activeSelf);
		Assert.False(game.guiController.guiMainMenuScript.mainMenuContainer3D.levels3DViewsArray[0].activeSelf);
		Assert.Same(hue.levelSpritesArray[1], hue.usedSpriteRenderer.sprite);

		// Without textures, the hue shift animates: 0.01 after the first 0.01 s, then stops at 0.3
		// with a shade shift of -0.1, and change mode turns off.
		hue.useTexturesMode = false;
		game.ChangeCurrentStartLevel(1);
		World.Play("wait 0.01");
		Assert.Equal(0.01f, hue.hueShift);
		World.Play("wait 0.5");
		Assert.Equal(0.3f, hue.hueShift);
		Assert.Equal(-0.1f, hue.shadeShift);
		Assert.False(hue.changeHueModeIsOn);

		// With animation off, level 5 sets the hue shift to 0 at once and shows the 3D view at
		// index 0.
		hue.animateHueChange = false;
		game.ChangeCurrentStartLevel(5);
		Assert.Equal(0f, hue.hueShift);
		Assert.True(game.guiController.guiMainMenuScript.mainMenuContainer3D.levels3DViewsArray[0].activeSelf);
	}

	[Fact]
	public void SmallSceneScripts() {
		RaldaraGameManager game = StartRun();
		SpriteRenderer ghost = ((Component)UnityEngine.Object.FindObjectsOfType(typeof(RaldaraSpriteGhostAnimator), false)[0]).GetComponent<SpriteRenderer>();
		float alpha = ghost.color.a;
		World.Play("wait 0.01");
		// The ghost's alpha drops by 0.008 during a 0.01 s wait, compared to four decimal places.
		Assert.Equal(alpha - 0.008f, ghost.color.a, 4);

		RaldaraBackgroundLevelScript level = game.backgroundContainersEngine.BackgroundContainerScriptArray[0].currentBackgroundLevel;
		GameObject pack = level.obstaclesArray[1];
		RaldaraCollectable coin = pack.GetComponent<RaldaraReaspawnCollectablesScript>().collectablesArray[0];
		// Turning the pack off and on reruns its OnEnable logic. With the coin's show chance at 0,
		// it stays hidden.
		coin.gameObject.SetActive(false);
		coin.showChancePercent = 0;
		pack.SetActive(false);
		pack.SetActive(true);
		Assert.False(coin.gameObject.activeSelf);
		World.Play("wait 0.01");
		GameObject obstacle = pack.GetComponent<RaldaraBackgroundObjectsZSortScript>().gameObjectsToZSortArray[0];
		// After a frame, each sorted object's z is 3 + 0.011 × y. For example, y = -10 gives z =
		// 2.89.
		Assert.Equal(3 + 0.011f * obstacle.transform.position.y, obstacle.transform.position.z, 4);
		// With a show chance of 100, re-enabling the pack always shows the coin.
		coin.showChancePercent = 100;
		pack.SetActive(false);
		pack.SetActive(true);
		Assert.True(coin.gameObject.activeSelf);

		World.Play("click RaldaraFXJumpCloudScript.HideCloud");
		// HideCloud must leave exactly one jump cloud inactive.
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(RaldaraFXJumpCloudScript), true), cloud => !((Component)cloud).gameObject.activeSelf);
		World.Play("click RaldaraGuiFreeGiftBox.RunConffetiEvent");
		Assert.True(((RaldaraGuiFreeGiftBox)UnityEngine.Object.FindObjectsOfType(typeof(RaldaraGuiFreeGiftBox), true)[0]).windowConfettiScript.confettiParticlesArray[0].isPlaying);
	}
}
