/*
 * The rules, branches and error paths that the game rests on.
 */
using System;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using tweety;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each test starts the game through World or GameTests, drives it with scripted click, tap and
/// wait steps, and checks state, prefs or World.Log lines.
/// </summary>
public class GameRulesTests
{
	[Fact]
	public void SpeedZonesChangeTheFallSpeedWithinTheirBounds() {
		RaldaraGameManager game = GameTests.StartRun();
		game.currentPlayerSpeedY = -1f;
		// Against setSpeedUp(-3), -1 must stay, -3 must become -3.5 and -4.3 must stop at -4.5;
		// setSpeedUp(-1) must bring -4.5 back to -1 yet leave -0.5 as it is.
		game.setSpeedUp(-3);
		Assert.Equal(-1f, game.currentPlayerSpeedY);
		game.currentPlayerSpeedY = -3f;
		game.setSpeedUp(-3);
		Assert.Equal(-3.5f, game.currentPlayerSpeedY);
		game.currentPlayerSpeedY = -4.3f;
		game.setSpeedUp(-3);
		Assert.Equal(-4.5f, game.currentPlayerSpeedY);
		game.setSpeedUp(-1);
		Assert.Equal(-1f, game.currentPlayerSpeedY);
		game.currentPlayerSpeedY = -0.5f;
		game.setSpeedUp(-1);
		Assert.Equal(-0.5f, game.currentPlayerSpeedY);
	}

	[Fact]
	public void WithoutMetersEachTapIsOnePoint() {
		RaldaraGameManager game = World.StartGame();
		// Three taps after Play must score 2, and the counter must show it.
		game.useMeters = false;
		World.Play("click RaldaraGuiController.MainMenuOnPlayClick", "tap", "wait 3", "tap", "tap");
		Assert.Equal(2, (int)game.currentScore);
		Assert.Equal("2", game.guiController.guiGameplayScript.scoreCounterText.text);
	}

	[Fact]
	public void TimberModeLetsThePlayerThroughObstaclesAndFlickersBeforeItEnds() {
		RaldaraGameManager game = GameTests.StartRun();
		RaldaraPlayerScript player = game.playerScript;
		game.currentCollectedLetter = 5;
		GameTests.Fall(game, -2);
		// After 4 s the player must be over 1.5 units off centre and the letters mask under 400
		// wide.
		World.Play("wait 4");
		Assert.True(Math.Abs(player.transform.position.x) > 1.5f);
		Assert.True(game.guiController.guiGameplayScript.guiTimberLetters.maskRectTransform.sizeDelta.x < 400);

		World.Play("wait 5");
		bool flickered = false;
		// Sixty 0.01 s steps cover 9 to 9.6 s after the fall; one frame with the FX hidden while
		// timber mode is still on counts as a flicker.
		for (int frame = 0; frame < 60; frame++) {
			World.Play("wait 0.01");
			flickered |= !player.timberModeFX.activeSelf && player.isInTimberMode;
		}
		Assert.True(flickered);
	}

	[Fact]
	public void ContinuesNeedTheirPriceAndAreCountedPerRun() {
		RaldaraGameManager game = GameTests.StartRun();
		GameTests.Die(game);
		World.Play("wait 1.1");
		// With 29 coins the menu must stay; with 30, play must resume and leave 0 coins.
		game.currentMoney = 29;
		World.Play("click RaldaraGuiController.ContinueMenuContinueForMoneyClick");
		Assert.Equal(RALDARA_GAME_STATE.ContinueMenu, game.currentGameState);
		game.currentMoney = 30;
		World.Play("click RaldaraGuiController.ContinueMenuContinueForMoneyClick");
		Assert.Equal(RALDARA_GAME_STATE.Gameplay, game.currentGameState);
		Assert.Equal(0, (int)game.currentMoney);

		// Lets the same run offer the continue menu again.
		game.unlimitedContinues = true;
		GameTests.Die(game);
		World.Play("wait 1.1");
		Assert.Equal(RALDARA_GAME_STATE.ContinueMenu, game.currentGameState);

		// With ads removed and the menu off, death must go straight to GameOver with no
		// interstitial logged.
		game.adsRemoved = true;
		World.Play("click RaldaraGuiController.ContinueMenuContinueYesClick");
		game.useContinueMenu = false;
		GameTests.Die(game);
		World.Play("wait 1.1");
		Assert.Equal(RALDARA_GAME_STATE.GameOver, game.currentGameState);
		Assert.DoesNotContain("interstitial shown", World.Log);
	}

	[Fact]
	public void TheContinueTimerRunsOutAndRunsAgainAfterAFailedVideo() {
		RaldaraGameManager game = GameTests.StartRun();
		GameTests.Die(game);
		World.Play("wait 1.1");
		RaldaraGuiContinueMenuScript menu = game.guiController.guiContinueMenuScript;
		TweetyAdsManager.ShowRewardedVideo();
		TweetyAdsManager.ShowRewardedVideo();
		World.Play("click RaldaraGuiController.ContinueMenuContinueForAdClick");
		Assert.Equal(RALDARA_GAME_STATE.ContinueMenu, game.currentGameState);
		menu.TimerRunningOn(false); // a video that reports its failure only after it played
		World.Play("wait 12");
		game.ContinueVideoFailed();
		World.Play("wait 0.1");
		Assert.Equal(RALDARA_GAME_STATE.ContinueMenu, game.currentGameState);
		// The pink bar must grow over the next 5 s, so the timer runs again; 5 s more must end in
		// GameOver.
		float bar = menu.pinkBarMaskRectTransform.sizeDelta.x;
		World.Play("wait 5");
		Assert.True(menu.pinkBarMaskRectTransform.sizeDelta.x > bar);
		World.Play("wait 5");
		Assert.Equal(RALDARA_GAME_STATE.GameOver, game.currentGameState);
		Assert.False(menu.gameObject.activeSelf);
	}

	[Fact]
	public void AHerosStartLevelSetsScoreTrackAndLevelChangeScore() {
		RaldaraGameManager game = World.StartGame();
		// Hero 4's run must start at score 200, threshold 250 and background level 2 in every
		// container.
		game.isSubscriptionOn = true;
		game.ChangeCurrentHero(game.heroEngine.HeroesDefinitionsArray[4]);
		World.Play("click RaldaraGuiController.MainMenuOnPlayClick");
		Assert.Equal(200, (int)game.currentScore);
		Assert.Equal(250, game.currentLevelChangeScore);
		Assert.All(game.backgroundContainersEngine.BackgroundContainerScriptArray, container => Assert.Equal(2, container.currentBackgroundLevelID));
		// One step must take the threshold from 250 to 355 while the level stays 2.
		game.IncreaseLevelChangeScore();
		Assert.Equal(355, game.currentLevelChangeScore);
		Assert.Equal(2, game.CalculateCurrentGameLevel());

		RaldaraGuiContinueLevelImageContainer icons = game.guiController.guiContinueMenuScript.currentLevelImageContainer;
		icons.ShowLevelIcon(5);
		Assert.True(icons.levelIconsArray[0].activeSelf);
		Assert.False(icons.levelIconsArray[1].activeSelf);
	}

	[Fact]
	public void FreeGiftsGoRoundAndIntervalsSkipTheFirstAfterwards() {
		RaldaraGameManager game = World.StartGame();
		RaldaraFreeGiftsEngine gifts = game.freeGiftsEngine;
		// The fifth call gives 50 again, so gifts go round four amounts.
		Assert.Equal(new[] { 50, 100, 150, 200, 50 }, new[] { gifts.GetCurrentFreeGift(), gifts.GetCurrentFreeGift(), gifts.GetCurrentFreeGift(), gifts.GetCurrentFreeGift(), gifts.GetCurrentFreeGift() });
		foreach (int seconds in new[] { 120, 600, 120, 600 }) {
			gifts.OnGetFreeGiftRestartTimer();
			// The saved ready time, a UTC file time, must lie 120, 600, 120 and then 600 s ahead,
			// allowing 2 s of run time.
			double saved = (DateTime.FromFileTimeUtc(ObscuredPrefs.GetLong("kfgt1")) - DateTime.UtcNow).TotalSeconds;
			Assert.InRange(saved, seconds - 2, seconds);
		}
		Assert.False(gifts.IsFreeGiftReady());
	}

	[Fact]
	public void DailyRewardsRollOverToTheNextWeek() {
		RaldaraGameManager game = GameTests.StartTheDayAfter(7);
		RaldaraGuiDailyRewardsMenu menu = game.guiController.guiDailyRewardsMenu;
		// Seven days on, a new week must start at day 8, with coins in the seventh box.
		Assert.Equal(8, menu.currentDay);
		Assert.Equal(8, menu.currentStartDay);
		Assert.Equal("Day 8", menu.rewardBoxesArray[0].dayText.text);
		Assert.True(menu.rewardBoxesArray[6].coinsGameObject.activeSelf);
		World.Play("click RaldaraGuiDailyRewardsMenu.OnDailyRewardCloseMenuClick");
		// Closing must pay 800 coins and save day 8 under kcsd1.
		Assert.Equal(800, (int)game.currentMoney);
		Assert.Equal(8, ObscuredPrefs.GetInt("kcsd1"));

		// Once the day's reward is taken, a restart must not reopen the menu.
		game = World.Restart();
		Assert.False(game.guiController.guiDailyRewardsMenu.gameObject.activeSelf);
	}

	[Fact]
	public void HeroUnlocksLoadWithoutLockingAndCountersKeepTheLarger() {
		RaldaraGameManager game = World.StartGame();
		game.currentMoney = 80;
		game.heroEngine.HeroesDefinitionsArray[2].isUnlocked = true;
		game.dataEngine.SaveGameData();
		// One flag per position joined by I; positions 0 and 2 set.
		Assert.Equal("1I0I1I0I0I0", PlayerPrefs.GetString("kuc5"));

		// Loading a shorter string with position 0 cleared must only add unlocks: heroes 0 to 2
		// unlocked, hero 3 still locked.
		PlayerPrefs.SetString("kuc5", "0I1");
		// Loading keeps the larger coin count: 500 beats the saved 80, 10 does not.
		game.currentMoney = 500;
		game.dataEngine.LoadGameData();
		Assert.True(game.heroEngine.HeroesDefinitionsArray[0].isUnlocked && game.heroEngine.HeroesDefinitionsArray[1].isUnlocked && game.heroEngine.HeroesDefinitionsArray[2].isUnlocked);
		Assert.False(game.heroEngine.HeroesDefinitionsArray[3].isUnlocked);
		Assert.Equal(500, (int)game.currentMoney);
		game.currentMoney = 10;
		game.dataEngine.LoadGameData();
		Assert.Equal(80, (int)game.currentMoney);
	}

	[Fact]
	public void TheLanguageIsDetectedUnlessSavedAndCyclesThroughTheList() {
		CultureInfo culture = CultureInfo.CurrentUICulture;
		try {
			// Japanese must select language 4, skip the GDPR menu and show the best score as Asian
			// text instead of the counter.
			CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
			RaldaraGameManager game = World.StartGame();
			Assert.Equal(4, game.languageEngine.currentLanguage);
			Assert.False(game.guiController.guiGDPRMenu.gameObject.activeSelf);
			game.guiController.guiGameOverScript.ShowCurrentLanguageTexts();
			Assert.Equal("ベスト 0", game.guiController.guiGameOverScript.asianText.text);
			Assert.False(game.guiController.guiGameOverScript.bestCounterText.gameObject.activeSelf);

			// Three clicks from 4 must wrap round to 0, whose day word is Day.
			World.Play("click RaldaraGuiSettingsMenu.OnLanguageChangeClick", "click RaldaraGuiSettingsMenu.OnLanguageChangeClick", "click RaldaraGuiSettingsMenu.OnLanguageChangeClick");
			Assert.Equal(0, game.languageEngine.currentLanguage);
			Assert.Equal("Day", game.languageEngine.GetLanguageKeyDay());

			CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
			Assert.Equal(0, World.StartGame().languageEngine.currentLanguage);
		} finally {
			// Put back even when an assert fails, so later tests on this thread keep their
			// culture.
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void AchievementsAreReportedOnceReached() {
		RaldaraGameManager game = World.StartGame();
		game.bestLevel = 3;
		game.socialEngine.CheckAchievementsOnGameOver();
		Assert.Contains("Social.ReportProgress achievement.level_2 100", World.Log);
		Assert.DoesNotContain("achievement.level_5", World.Log);

		game.UnlockHeroForFree(game.heroEngine.HeroesDefinitionsArray[1]);
		// Hero 0 starts unlocked, so heroes_3 must come only with the second free unlock.
		Assert.DoesNotContain("achievement.heroes_3", World.Log);
		game.UnlockHeroForFree(game.heroEngine.HeroesDefinitionsArray[2]);
		Assert.Contains("Social.ReportProgress achievement.heroes_3 100", World.Log);

		World.Play("click RaldaraGuiController.ShowCharacterSelectMenuFromMainScreen", "click SimpleScrollSnap.GoToPanel 1");
		Assert.Contains("Social.ReportProgress achievement.pack_2 100", World.Log);
	}

	[Fact]
	public void TooFewCoinsOpenTheCoinShopAndADailyHeroCantBeBought() {
		RaldaraGameManager game = World.StartGame();
		RaldaraGuiCharacterSelectMenu menu = game.guiController.guiCharacterSelectMenuScript;
		// With the starting coins, selecting the hero right of the first must open the coin shop.
		World.Play("click RaldaraGuiController.ShowCharacterSelectMenuFromMainScreen", "click RaldaraGuiCharacterSelectMenu.OnRightArrowClick", "click RaldaraGuiCharacterSelectMenu.OnSelectButtonClick");
		Assert.True(game.guiController.guiBuyMoreMoneyMenu.gameObject.activeSelf);

		game.UnlockHeroForFree(game.heroEngine.HeroesDefinitionsArray[1]);
		game.UnlockHeroForFree(game.heroEngine.HeroesDefinitionsArray[2]);
		// Panel 1 must then show the daily hero, and select must not unlock it.
		World.Play("click RaldaraGuiController.OnBackFromMoreMoneyMenuClick", "click SimpleScrollSnap.GoToPanel 1");
		Assert.Equal("Daily Hero", menu.selectedCharacterName.text);
		Assert.True(menu.selectHeroButton.dailyRewardContainerGameObject.activeSelf);
		World.Play("click RaldaraGuiCharacterSelectMenu.OnSelectButtonClick");
		Assert.False(game.heroEngine.HeroesDefinitionsArray[Scene.DailyHero].isUnlocked);
	}

	[Fact]
	public void CoinsComeAfterAVideoOrAPaidPurchase() {
		RaldaraGameManager game = World.StartGame();
		World.Play("wait 1", "click RaldaraGuiController.OnOpenBuyMoreMoneyClick", "click RaldaraGuiBuyMoreMoneyItem.OnBuyProductClick 3");
		Assert.Equal(50, (int)game.currentMoney);
		Assert.Equal("50", game.guiController.guiBuyMoreMoneyMenu.moneyCounterText.text);

		// With the fake store forced, item 1 must add 1500 after 0.1 s.
		StandardPurchasingModule.Instance().useFakeStoreAlways = true;
		World.Play("click RaldaraGuiBuyMoreMoneyItem.OnBuyProductClick 1", "wait 0.1");
		Assert.Equal(1550, (int)game.currentMoney);
	}

	[Fact]
	public void ALockedPackShowsItsDetailsAndASubscriptionOpensEveryHero() {
		RaldaraGameManager game = World.StartGame();
		RaldaraGuiCharacterSelectMenu menu = game.guiController.guiCharacterSelectMenuScript;
		World.Play("click RaldaraGuiController.ShowCharacterSelectMenuFromMainScreen", "click SimpleScrollSnap.GoToPanel 1");
		// Panel 1 starts as a locked pack: details, counter and weekly price show and the select
		// button hides.
		Assert.True(menu.lockedLevelDetailsView.gameObject.activeSelf);
		Assert.Equal("1/3", menu.lockedLevelDetailsView.toUnlockCounter.text);
		Assert.Equal("$4.99 / week", menu.lockedLevelDetailsView.specialOferBuyText.text);
		Assert.True(menu.lockedLevelDetailsView.heroesViewArray[1].activeSelf);
		Assert.False(menu.selectHeroButton.gameObject.activeSelf);
		Assert.True(game.guiController.guiMainMenuScript.mainMenuContainer3D.levels3DViewsArray[1].activeSelf);

		// The subscription must close the details and make hero 4 selectable.
		game.OnAllCharactersSubscriptionBuy();
		Assert.False(menu.lockedLevelDetailsView.gameObject.activeSelf);
		World.Play("click RaldaraGuiCharacterSelectMenu.OnRightArrowClick", "click RaldaraGuiCharacterSelectMenu.OnSelectButtonClick");
		Assert.Same(game.heroEngine.HeroesDefinitionsArray[4], game.selectedHeroDefinition);

		World.Play("click RaldaraGuiController.ShowCharacterSelectMenuFromMainScreen", "click RaldaraGuiController.BackFromCharacterSelectMenu");
		// The select menu opened from game over must return there, and the subscription must hide
		// remove-ads.
		World.Play("click RaldaraGuiController.MainMenuOnPlayClick", "tap");
		GameTests.Die(game);
		World.Play("wait 1.1", "click RaldaraGuiController.ContinueMenuNotContinue", "click RaldaraGuiController.ShowCharacterSelectMenuFromGameOver", "click RaldaraGuiController.BackFromCharacterSelectMenu");
		Assert.True(game.guiController.guiGameOverScript.gameObject.activeSelf);
		Assert.False(game.guiController.guiGameOverScript.removeAdsButton.activeSelf);
	}

	[Fact]
	public void ALetterShowsTheNextLetterToCollectAndHidesOnceAllAreIn() {
		RaldaraGameManager game = GameTests.StartRun();
		// The watched letter is the second collectable of the first obstacle in container 0.
		RaldaraCollectable letter = game.backgroundContainersEngine.BackgroundContainerScriptArray[0].currentBackgroundLevel.obstaclesArray[0].GetComponent<RaldaraReaspawnCollectablesScript>().collectablesArray[1];
		game.currentCollectedLetter = 2;
		// With 2 collected, the letter must show image 2 and hide image 0 after one step.
		World.Play("wait 0.01");
		Assert.True(letter.imagesGameOjectsArray[2].activeSelf);
		Assert.False(letter.imagesGameOjectsArray[0].activeSelf);
		// With all 6 in, the letter object must hide.
		game.currentCollectedLetter = 6;
		World.Play("wait 0.01");
		Assert.False(letter.gameObject.activeSelf);
	}
}
