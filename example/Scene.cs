/*
 * Does Unity's part of loading the game's scene: builds the GameObjects and sets the fields that the
 * Unity inspector would, then Host.LoadScene runs Awake and OnEnable. Art and sounds are blank
 * placeholders; a field that only needs an object of its own gets a child named after the field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DanielLochner.Assets.SimpleScrollSnap;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the whole scene from code, and Build orders the steps by their dependencies. The manager
/// components come first. Heroes come before the player and the 3D menu, because those steps store
/// their models on each hero definition. The GUI comes last because it reads the heroes, the 3D
/// menu and the free gift and daily reward engines.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Vertical size of each track container. BuildTrack places containers A, B and C with their
	/// tops at y = 2 - i * 8, which gives 2, -6 and -14, so each container's bottom meets the next
	/// one's top.
	/// </summary>
	public const float ContainerHeight = 8;
	/// <summary>
	/// The index into this array is the heroID. HeroPrices and HeroLevels are read by the same
	/// index in BuildHeroes, so all three arrays must keep the same length and order.
	/// </summary>
	public static readonly string[] HeroNames = { "Timberman", "Lumberjack", "Fan", "Daily Hero", "Woodcutter", "Axe Master" };
	private static readonly int[] HeroPrices = { 0, 100, 0, 0, 300, 500 };
	/// <summary>
	/// Start level of each hero. BuildCharacterSelect makes max + 1 = 2 level boxes from this
	/// array: heroes 0 to 2 go in level 0 and heroes 3 to 5 in level 1.
	/// </summary>
	private static readonly int[] HeroLevels = { 0, 0, 0, 1, 1, 1 };
	/// <summary>
	/// Indexes into HeroNames for the two heroes that get the special unlock flags. DailyHero is
	/// also the only hero in the daily reward engine's list.
	/// </summary>
	public const int FacebookHero = 2, DailyHero = 3;

	/// <summary>
	/// Index i of DayWords and BestWords holds the word for Languages[i]. BuildGui also walks this
	/// array to choose, for each language, which best-score text object is used.
	/// </summary>
	private static readonly SystemLanguage[] Languages = { SystemLanguage.English, SystemLanguage.German, SystemLanguage.Spanish, SystemLanguage.Russian, SystemLanguage.Japanese, SystemLanguage.Korean, SystemLanguage.ChineseSimplified };
	private static readonly string[] DayWords = { "Day", "Tag", "Día", "День", "日", "일", "天" };
	private static readonly string[] BestWords = { "BEST", "BESTE", "MEJOR", "ЛУЧШИЙ", "ベスト", "최고", "最佳" };

	// One obstacle pack a line, "kind x y" an item: Coin, Letter, Obstacle, Jump, Up (speed), Down (slow).
	// Every container has a wall on each side, outside its packs. The player starts 2 below the first container's top.
	private static readonly string[] PackLayouts = {
		"C 0 -3, L 0 -3.5, L 0 -4.5, L 0 -5.5, U 0 -6.3, J 0 -7, D 0 -7.6",
		"C 0 -3, O 1.1 -4, C 0 -5, L 0 -6, C 0 -7",
		"L 0 -3, U 0 -4, C 0 -5, D 0 -6, O -1.1 -7",
	};

	public static void Load() {
		Host.LoadScene(Build);
	}

	/// <summary>
	/// Runs as the callback passed to Host.LoadScene, so everything below exists before any
	/// component's Awake runs.
	/// </summary>
	private static void Build() {
		// All the engines sit on one GameObject so that the GetComponent calls below find each of
		// them. The last component listed is added but gets no field on the game manager here.
		GameObject manager = new GameObject("GameManager", typeof(RaldaraGameManager), typeof(RaldaraHeroEngine), typeof(RaldaraDataEngine), typeof(RaldaraAudioEngine),
			typeof(RaldaraSampleAdsManager), typeof(RaldaraSocialEngine), typeof(RaldaraIAPManager), typeof(RaldaraFreeGiftsEngine), typeof(RaldaraDailyRewardsEngine),
			typeof(RaldaraLanguageEngine), typeof(RaldaraAnalyticsEngine), typeof(RaldaraGDPR_Engine), typeof(RaldaraFacebookAnalytics));
		RaldaraGameManager game = manager.GetComponent<RaldaraGameManager>();
		game.heroEngine = manager.GetComponent<RaldaraHeroEngine>();
		game.dataEngine = manager.GetComponent<RaldaraDataEngine>();
		// Fill sets no array field, so the move clips are assigned by hand after it.
		game.audioEngine = Fill(manager.GetComponent<RaldaraAudioEngine>());
		game.audioEngine.moveAudioClips = new[] { new AudioClip { name = "move 1" }, new AudioClip { name = "move 2" }, new AudioClip { name = "move 3" } };
		game.raldaraAdsManager = manager.GetComponent<RaldaraSampleAdsManager>();
		game.socialEngine = manager.GetComponent<RaldaraSocialEngine>();
		game.iapManager = manager.GetComponent<RaldaraIAPManager>();
		game.freeGiftsEngine = manager.GetComponent<RaldaraFreeGiftsEngine>();
		game.dailyRewardsEngine = manager.GetComponent<RaldaraDailyRewardsEngine>();
		game.languageEngine = manager.GetComponent<RaldaraLanguageEngine>();
		game.analyticsEngine = manager.GetComponent<RaldaraAnalyticsEngine>();
		game.gdprEngine = manager.GetComponent<RaldaraGDPR_Engine>();
		SetEngineData(game);

		RaldaraHeroDefinition[] heroes = BuildHeroes(game.heroEngine);
		// This must be set before BuildGui, because every daily reward box makes one child for
		// each hero in this array.
		game.dailyRewardsEngine.daileyRewardHeroes = new[] { heroes[DailyHero] };
		// BuildPlayer assigns each hero's playerModel and the game's playerScript. The shadows
		// line below needs playerScript's transform.
		BuildPlayer(game, heroes);
		RaldaraMainMenuContainer3D menu3D = BuildMainMenu3D(heroes);
		// Makes one shadow set under the player and one under the menu's players container.
		game.heroEngine.shadowsContainersArray = new[] { Shadows(game.playerScript.transform), Shadows(menu3D.PlayersContainer) };

		game.hueBacgroundTextureFX = Make("LevelBackground", null, 0, 0, typeof(SpriteRenderer), typeof(RaldaraFXHueTexture)).GetComponent<RaldaraFXHueTexture>();
		game.hueBacgroundTextureFX.usedSpriteRenderer = game.hueBacgroundTextureFX.GetComponent<SpriteRenderer>();
		game.hueBacgroundTextureFX.levelSpritesArray = new[] { new Sprite { name = "level 1" }, new Sprite { name = "level 2" } };
		// One hue entry per level sprite, in the same order: level 1 keeps the default values and
		// level 2 shifts hue by 0.3 and shade by -0.1.
		game.hueBacgroundTextureFX.levelsHueValues = new[] { new RaldaraFXHueValueElement(), new RaldaraFXHueValueElement { hueShift = 0.3f, shadeShift = -0.1f } };
		game.hueBacgroundTextureFX.animateHueChange = true;

		game.backgroundContainersEngine = BuildTrack();
		// Runs last because the GUI needs menu3D, the heroes and the engines that were set above.
		game.guiController = BuildGui(game, menu3D, heroes);
	}

	private static void SetEngineData(RaldaraGameManager game) {
		// Parallel arrays: gift i gives freeGiftsArray[i] coins after freeGiftsTimesInSeconds[i]
		// seconds, for example 150 coins after 600 seconds.
		game.freeGiftsEngine.freeGiftsArray = new[] { 50, 100, 150, 200 };
		game.freeGiftsEngine.freeGiftsTimesInSeconds = new[] { 10, 120, 600, 3600 };
		game.languageEngine.languagesArray = Languages;
		game.languageEngine.dayKeysArray = DayWords;

		RaldaraSocialEngine social = game.socialEngine;
		social.bestScoreLeaderboardID = "leaderboard.best_score";
		social.bestLevelLeaderboardID = "leaderboard.best_level";
		social.totalPlaysLeaderboardID = "leaderboard.total_plays";
		// Each achievement ID array pairs by index with the value array that follows it, for
		// example achievement.level_5 with 5.
		social.bestLevelAchievementsIDs = new[] { "achievement.level_2", "achievement.level_5" };
		social.bestLevelAchievementsValues = new[] { 2, 5 };
		social.timberModeAchievementsIDs = new[] { "achievement.timber_1", "achievement.timber_10" };
		social.timberModeAchievementsValues = new[] { 1, 10 };
		social.charactersAchievementsIDs = new[] { "achievement.heroes_3", "achievement.heroes_6" };
		social.charactersAchievementsValues = new[] { 3, 6 };
		social.levelPacksAchievementsIDs = new[] { "achievement.pack_2" };
		social.levelPacksAchievementsValues = new[] { 2 };

		// The index in this array is the shopItemID. It must match the order of the coin shop
		// items (500, 1500, 5000) built in BuildGui, because ProcessPurchase goes from the product
		// back to a shop item by this index.
		game.iapManager.moreMoneyProductsIDs = new[] { "com.example.raldara.coins500", "com.example.raldara.coins1500", "com.example.raldara.coins5000" };
		game.iapManager.noAdsProductID = "com.example.raldara.noads";
		game.iapManager.allCharactersProductID = "com.example.raldara.allcharacters";
	}

	private static RaldaraHeroDefinition[] BuildHeroes(RaldaraHeroEngine heroEngine) {
		Transform heroesRoot = Make("Heroes", null).transform;
		// Makes each hero a child of the "Heroes" root, and heroID equals the hero's position in
		// the array.
		heroEngine.HeroesDefinitionsArray = HeroNames.Select((heroName, i) => {
			RaldaraHeroDefinition hero = Add<RaldaraHeroDefinition>(heroName, heroesRoot);
			hero.heroID = i;
			hero.heroName = heroName;
			hero.heroPrice = HeroPrices[i];
			hero.startLevelID = HeroLevels[i];
			// Alternates 0 and 1: heroes 0, 2 and 4 get 0, and heroes 1, 3 and 5 get 1.
			hero.shadowType = i % 2;
			// Only the first hero starts unlocked, and it is also the current hero set below.
			hero.isUnlocked = i == 0;
			hero.unlockForFacebook = i == FacebookHero;
			hero.unlockDailyReward = i == DailyHero;
			return hero;
		}).ToArray();
		heroEngine.currentHeroDerfinition = heroEngine.HeroesDefinitionsArray[0];
		return heroEngine.HeroesDefinitionsArray;
	}

	private static void BuildPlayer(RaldaraGameManager game, RaldaraHeroDefinition[] heroes) {
		game.playerContainer = Add<RaldaraPlayerContainer>("PlayerContainer", null);
		// The camera is a child of the player container at local y = -2, so it follows the
		// container rather than the player object.
		game.cameraGameObject = Make("Main Camera", game.playerContainer.transform, 0, -2, typeof(Camera));
		game.cameraGameObject.tag = "MainCamera";

		GameObject player = Make("Player", game.playerContainer.transform, 0, 0, typeof(RaldaraPlayerScript), typeof(Rigidbody2D), typeof(BoxCollider2D));
		player.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		game.playerScript = player.GetComponent<RaldaraPlayerScript>();
		// Created at the scene root, not under the player, and assigned before Fill so that Fill
		// leaves this field alone.
		game.playerScript.moneyParticles = Add<ParticleSystem>("MoneyParticles", null);
		Fill(game.playerScript);
		// Fill has just made timberModeFX as an empty child; it starts hidden.
		game.playerScript.timberModeFX.SetActive(false);
		// The Select also writes each hero's playerModel as a side effect. Every model is a filled
		// child of the player.
		game.playerScript.playerModelsArray = heroes.Select(hero => hero.playerModel = Fill(Add<RaldaraPlayerModel>("Model " + hero.heroName, player.transform))).ToArray();
		game.playerScript.currentPlayerModel = heroes[0].playerModel;
		// Only hero 0's model stays active, matching currentPlayerModel.
		foreach (RaldaraHeroDefinition hero in heroes.Skip(1)) hero.playerModel.gameObject.SetActive(false);
		Make("Ghost", player.transform, 0, 0, typeof(SpriteRenderer), typeof(RaldaraSpriteGhostAnimator));
	}

	private static RaldaraMainMenuContainer3D BuildMainMenu3D(RaldaraHeroDefinition[] heroes) {
		RaldaraMainMenuContainer3D menu3D = Add<RaldaraMainMenuContainer3D>("MainMenu3D", null);
		menu3D.PlayersContainer = Make("PlayersContainer", menu3D.transform).transform;
		foreach (RaldaraHeroDefinition hero in heroes) {
			hero.menu3dPlayerModel = Make("Menu " + hero.heroName, menu3D.PlayersContainer);
			// Only the first hero's menu model is shown at start.
			hero.menu3dPlayerModel.SetActive(hero.heroID == 0);
		}
		menu3D.levels3DViewsArray = new[] { Make("Level 1 view", menu3D.transform), Make("Level 2 view", menu3D.transform) };
		// Only the first level view starts active.
		menu3D.levels3DViewsArray[1].SetActive(false);
		return menu3D;
	}

	private static RaldaraPlayerShadowsContainer Shadows(Transform parent) {
		RaldaraPlayerShadowsContainer shadows = Add<RaldaraPlayerShadowsContainer>("Shadows", parent);
		shadows.shadowsArray = new[] { Make("Big shadow", shadows.transform), Make("Small shadow", shadows.transform) };
		// Only the first shadow starts active.
		shadows.shadowsArray[1].SetActive(false);
		return shadows;
	}

	// Three containers chained in a ring: passing one's respawn trigger moves the next one below it.
	private static RaldaraBackgroundContainerEngine BuildTrack() {
		RaldaraBackgroundContainerEngine track = Add<RaldaraBackgroundContainerEngine>("Track", null);
		// For the container at index i ("A", "B", "C") the top is at y = 2 - 8i. Its spawn point
		// is at its bottom, local y = -8. The respawn zone runs 20 wide across its middle at y =
		// -4. The two walls sit at x = ±1.75, are 0.5 wide and cover the full height.
		track.BackgroundContainerScriptArray = "ABC".Select((letter, i) => {
			RaldaraBackgroundContainerScript container = Add<RaldaraBackgroundContainerScript>("Container " + letter, track.transform, 0, 2 - i * ContainerHeight);
			container.spawnPoint = Make("SpawnPoint", container.transform, 0, -ContainerHeight).transform;
			Zone("Respawn", container.transform, 0, -ContainerHeight / 2, 20, 0.2f);
			Zone("Obstacle", container.transform, -1.75f, -ContainerHeight / 2, 0.5f, ContainerHeight);
			Zone("Obstacle", container.transform, 1.75f, -ContainerHeight / 2, 0.5f, ContainerHeight);
			// Four background levels per container, and only level 0 is active, as BackgroundLevel
			// sets.
			container.backgroundLevelsArray = Enumerable.Range(0, 4).Select(levelID => BackgroundLevel(levelID, container.transform)).ToArray();
			container.currentBackgroundLevel = container.backgroundLevelsArray[0];
			return container;
		}).ToArray();
		for (int i = 0; i < 3; i++) {
			// Links the containers in a ring with (i + 1) % 3: A to B, B to C and C back to A.
			track.BackgroundContainerScriptArray[i].nextContainer = track.BackgroundContainerScriptArray[(i + 1) % 3];
		}
		return track;
	}

	private static RaldaraBackgroundLevelScript BackgroundLevel(int levelID, Transform parent) {
		RaldaraBackgroundLevelScript level = Add<RaldaraBackgroundLevelScript>("Level " + levelID, parent);
		level.levelID = levelID;
		level.gameBackgroundsArray = new[] { Make("Background 1", level.transform), Make("Background 2", level.transform) };
		level.gameBackgroundsArray[1].SetActive(false);
		level.changeLevelBackgroundGameObject = Make("LevelChangeBackground", level.transform);
		level.changeLevelBackgroundGameObject.SetActive(false);
		// Each level gets its own copy of every pack, so the track holds 3 containers × 4 levels ×
		// 3 packs = 36 packs.
		level.obstaclesArray = PackLayouts.Select((layout, i) => ObstaclesPack("Pack " + i, layout, level.transform)).ToArray();
		level.gameObject.SetActive(levelID == 0);
		return level;
	}

	/// <summary>
	/// Parses one PackLayouts line. Money (C) and letter (L) items go into the pack's collectables.
	/// Only obstacles (O) go into the z-sort list. Jump, speed-up and slow-down zones are just
	/// children of the pack. The pack is returned hidden.
	/// </summary>
	private static GameObject ObstaclesPack(string name, string layout, Transform parent) {
		GameObject pack = Make(name, parent, 0, 0, typeof(RaldaraReaspawnCollectablesScript), typeof(RaldaraBackgroundObjectsZSortScript));
		List<GameObject> obstacles = new List<GameObject>();
		List<RaldaraCollectable> collectables = new List<RaldaraCollectable>();
		foreach (string item in layout.Split(", ")) {
			string[] parts = item.Split(' ');
			// Invariant culture makes "-3.5" parse with a dot whatever the machine's locale. A
			// kind letter not in the switch is parsed and then ignored.
			float x = float.Parse(parts[1], CultureInfo.InvariantCulture), y = float.Parse(parts[2], CultureInfo.InvariantCulture);
			switch (parts[0]) {
				case "C": collectables.Add(Collectable(RALDARA_COLLECTABLE_TYPE.Money, pack.transform, x, y)); break;
				case "L": collectables.Add(Collectable(RALDARA_COLLECTABLE_TYPE.TimberLetter, pack.transform, x, y)); break;
				case "O": obstacles.Add(Zone("Obstacle", pack.transform, x, y, 0.5f, 0.5f)); break;
				// The jump zone is 1.5 × 0.6, and its JumpCloud child sits at the zone's own
				// centre.
				case "J": Make("JumpCloud", Zone("Jump", pack.transform, x, y, 1.5f, 0.6f).transform, 0, 0, typeof(RaldaraFXJumpCloudScript)); break;
				case "U": Zone("SpeedUp", pack.transform, x, y, 3, 0.2f); break;
				case "D": Zone("SlowDown", pack.transform, x, y, 3, 0.2f); break;
			}
		}
		pack.GetComponent<RaldaraReaspawnCollectablesScript>().collectablesArray = collectables.ToArray();
		pack.GetComponent<RaldaraBackgroundObjectsZSortScript>().gameObjectsToZSortArray = obstacles.ToArray();
		pack.SetActive(false);
		return pack;
	}

	private static RaldaraCollectable Collectable(RALDARA_COLLECTABLE_TYPE type, Transform parent, float x, float y) {
		// Zone tags the object with its name. The next line sets the tag back to Untagged, so
		// coins and letters keep only their names.
		GameObject made = Zone(type == RALDARA_COLLECTABLE_TYPE.Money ? "Coin" : "Letter", parent, x, y, 3, 0.3f);
		made.tag = "Untagged";
		RaldaraCollectable collectable = made.AddComponent<RaldaraCollectable>();
		collectable.collectableType = type;
		collectable.moneyValue = type == RALDARA_COLLECTABLE_TYPE.Money ? 5 : 0;
		collectable.collectableFxObjectSpawnPoint = made.transform;
		// A letter gets six children named T, I, M, B, E and R. A coin gets an empty array, not
		// null.
		collectable.imagesGameOjectsArray = type == RALDARA_COLLECTABLE_TYPE.Money ? new GameObject[0] : "TIMBER".Select(letter => Make(letter.ToString(), made.transform)).ToArray();
		return collectable;
	}

	/// <summary>
	/// Makes a box collider centred at (x, y) in the parent's local space, with the same string as
	/// both name and tag.
	/// </summary>
	private static GameObject Zone(string tag, Transform parent, float x, float y, float width, float height) {
		GameObject zone = Make(tag, parent, x, y, typeof(BoxCollider2D));
		zone.tag = tag;
		zone.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
		return zone;
	}

	private static RaldaraGuiController BuildGui(RaldaraGameManager game, RaldaraMainMenuContainer3D menu3D, RaldaraHeroDefinition[] heroes) {
		// The GUI root has a RectTransform, so Make adds one to each child below it, and in turn
		// to theirs. The whole GUI tree therefore uses RectTransforms, which the cast in the
		// flying letters line relies on.
		RaldaraGuiController gui = Make("GUI", null, 0, 0, typeof(RectTransform), typeof(RaldaraGuiController)).GetComponent<RaldaraGuiController>();
		Transform canvas = gui.transform;

		gui.guiGameplayScript = Add<RaldaraGuiGameplayScript>("Gameplay", canvas);
		RaldaraGuiTimberLetters letters = Add<RaldaraGuiTimberLetters>("TimberLetters", gui.guiGameplayScript.transform, 0, 800);
		// Spaces the six letters 100 apart from x = -250 to 250, centred on the container: -250,
		// -150, -50, 50, 150, 250.
		letters.lettersGameObjectsArray = "TIMBER".Select((letter, i) => Make(letter.ToString(), letters.transform, -250 + 100 * i, 0)).ToArray();
		letters.lettersForCollectAnimationArray = "TIMBER".Select(letter => (RectTransform)Make("Flying " + letter, letters.transform).transform).ToArray();
		foreach (RectTransform flying in letters.lettersForCollectAnimationArray) flying.gameObject.SetActive(false);
		// Fill runs after the arrays are set. It creates the empty-image and mask rect transforms
		// that are sized just below.
		Fill(letters);
		letters.emptyImageRectTransform.sizeDelta = new Vector2(600, 80);
		letters.maskRectTransform.sizeDelta = new Vector2(600, 80);
		gui.guiGameplayScript.guiTimberLetters = Inactive(letters);
		gui.guiGameplayScript.guiTutorialScript = Inactive(Fill(Add<RaldaraGuiTutorialScript>("Tutorial", gui.guiGameplayScript.transform)));
		// Sub-screens are assigned before Fill so that Fill keeps them. Inactive then hides the
		// gameplay screen and returns it.
		Inactive(Fill(gui.guiGameplayScript));

		gui.guiGameOverScript = Add<RaldaraGuiGameOverScript>("GameOver", canvas);
		gui.guiGameOverScript.guiNewHeroNotification = Add<RaldaraGuiNewHeroNotification>("NewHeroNotice", gui.guiGameOverScript.transform);
		Inactive(Fill(gui.guiGameOverScript));
		// These text objects exist only after the Fill call just above created them.
		GameObject latinBest = gui.guiGameOverScript.bestCounterText.gameObject, asianBest = gui.guiGameOverScript.asianText.gameObject;
		gui.guiGameOverScript.bestTextsGameObjectsArray = new[] { latinBest, asianBest };
		// With the order of Languages this gives four Latin entries (English, German, Spanish,
		// Russian) and then three Asian ones (Japanese, Korean, ChineseSimplified).
		gui.guiGameOverScript.textFieldsForLanguageArray = Languages.Select(language => language == SystemLanguage.Japanese || language == SystemLanguage.Korean || language == SystemLanguage.ChineseSimplified ? asianBest : latinBest).ToArray();
		gui.guiGameOverScript.bestLanguageStringArray = BestWords;

		gui.guiMainMenuScript = Add<RaldaraGuiMainMenuScript>("MainMenu", canvas);
		gui.guiMainMenuScript.mainMenuContainer3D = menu3D;
		gui.guiMainMenuScript.guiNewHeroNotification = Add<RaldaraGuiNewHeroNotification>("NewHeroNotice", gui.guiMainMenuScript.transform);
		// The main menu is left active. Together with the top menu and the free gift buttons, it
		// is what shows at start; every other screen is hidden.
		Fill(gui.guiMainMenuScript);

		gui.guiTopMenu = Fill(Add<RaldaraGuiTopMenu>("TopMenu", canvas));

		gui.guiContinueMenuScript = Add<RaldaraGuiContinueMenuScript>("ContinueMenu", canvas);
		gui.guiContinueMenuScript.currentLevelImageContainer = LevelIcons("CurrentLevel", gui.guiContinueMenuScript.transform);
		gui.guiContinueMenuScript.nextLevelImageContainer = LevelIcons("NextLevel", gui.guiContinueMenuScript.transform);
		Inactive(Fill(gui.guiContinueMenuScript));
		// Both rect transforms were created by Fill on the line above, so they can be sized only
		// after it.
		gui.guiContinueMenuScript.pinkBarRectTransform.sizeDelta = new Vector2(500, 40);
		gui.guiContinueMenuScript.levelProgressRectTransform.sizeDelta = new Vector2(500, 40);

		gui.guiSettingsMenuScript = Inactive(Fill(Add<RaldaraGuiSettingsMenu>("SettingsMenu", canvas)));
		gui.guiCharacterSelectMenuScript = BuildCharacterSelect(canvas, heroes);

		RaldaraGuiFreeGiftButtons giftButtons = gui.guiFreeGiftButtons = Fill(Add<RaldaraGuiFreeGiftButtons>("FreeGiftButtons", canvas));
		giftButtons.freeGiftsEngine = game.freeGiftsEngine;
		// Three sparks, all hidden, sit under the ready button that Fill created.
		giftButtons.sparksFxArray = Enumerable.Range(1, 3).Select(i => Make("Spark " + i, giftButtons.readyFreeGiftButton.transform)).ToArray();
		foreach (GameObject spark in giftButtons.sparksFxArray) spark.SetActive(false);
		// Moves the counter under the not-ready button and keeps its local position. The ready
		// button starts hidden.
		giftButtons.notReadyCounter.transform.SetParent(giftButtons.notReadyFreeGiftButton.transform, false);
		giftButtons.readyFreeGiftButton.SetActive(false);

		gui.guiFreeGiftMenu = Add<RaldaraGuiFreeGiftMenu>("FreeGiftMenu", canvas);
		gui.guiFreeGiftMenu.freeGiftsEngine = game.freeGiftsEngine;
		// The gift box's confetti is made as a child of the menu, not of the box.
		Add<RaldaraGuiFreeGiftBox>("GiftBox", gui.guiFreeGiftMenu.transform).windowConfettiScript = Confetti(gui.guiFreeGiftMenu.transform);
		Inactive(Fill(gui.guiFreeGiftMenu));

		gui.guiBuyMoreMoneyMenu = Add<RaldaraGuiBuyMoreMoneyMenu>("CoinShop", canvas);
		// The three coin packs get shopItemID 0, 1 and 2, matching the order of the store's
		// product IDs. The item for watching a video reuses ID 0, gives 50 coins and has useAdd
		// set.
		gui.guiBuyMoreMoneyMenu.buyMoreMoneyItemsArray = new[] { 500, 1500, 5000 }.Select((coins, i) => ShopItem("Coins " + coins, gui.guiBuyMoreMoneyMenu.transform, i, coins)).ToArray();
		gui.guiBuyMoreMoneyMenu.moneyForAdItem = ShopItem("Coins for video", gui.guiBuyMoreMoneyMenu.transform, 0, 50);
		gui.guiBuyMoreMoneyMenu.moneyForAdItem.useAdd = true;
		Inactive(Fill(gui.guiBuyMoreMoneyMenu));

		gui.guiDailyRewardsMenu = Add<RaldaraGuiDailyRewardsMenu>("DailyRewards", canvas);
		gui.guiDailyRewardsMenu.dailyRewardsEngine = game.dailyRewardsEngine;
		gui.guiDailyRewardsMenu.conffetiScript = Confetti(gui.guiDailyRewardsMenu.transform);
		gui.guiDailyRewardsMenu.rewardBoxesArray = Enumerable.Range(1, 7).Select(day => {
			RaldaraGuiDailyRewardsBox box = Fill(Add<RaldaraGuiDailyRewardsBox>("Box " + day, gui.guiDailyRewardsMenu.transform));
			// heroesContainer exists because of the Fill call above. Each of the seven boxes gets
			// one child per daily reward hero, which here is a single hero.
			box.heroesToUnlockArray = game.dailyRewardsEngine.daileyRewardHeroes.Select(hero => Make(hero.heroName, box.heroesContainer.transform)).ToArray();
			return box;
		}).ToArray();
		Inactive(gui.guiDailyRewardsMenu);

		gui.guiSpecialOfferMenu = Inactive(Fill(Add<RaldaraGuiSpecialOfferMenu>("SpecialOffer", canvas)));
		gui.guiNoAdsMenu = Inactive(Fill(Add<RaldaraGuiNoAdsMenu>("NoAdsMenu", canvas)));
		gui.guiGDPRMenu = Inactive(Add<RaldaraGuiGDPRMenu>("GDPR", canvas));
		return gui;
	}

	private static RaldaraGuiCharacterSelectMenu BuildCharacterSelect(Transform canvas, RaldaraHeroDefinition[] heroes) {
		RaldaraGuiCharacterSelectMenu menu = Add<RaldaraGuiCharacterSelectMenu>("CharacterSelect", canvas);
		menu.heroPackBoxContainersEngine = Add<RaldaraGuiCharacterSelectHeroPackBoxContainersEngine>("HeroPacks", menu.transform);
		menu.levelBoxesScrollSnap = Add<SimpleScrollSnap>("LevelBoxes", menu.transform);
		menu.levelBoxesScrollSnap.onPanelSelected.AddListener(menu.ShowCurrentSelectedGameLevel);
		// One more than the highest start level. With the current hero table that is 1 + 1 = 2.
		int levels = heroes.Max(hero => hero.startLevelID) + 1;

		menu.heroPackBoxContainersEngine.scrollSnapsArray = new SimpleScrollSnap[levels];
		menu.levelBoxesArray = new RaldaraGuiCharacterSelectLevelBox[levels];
		// For each level this makes a hidden hero scroll snap and a level box in the level strip.
		// Only level 0 is unlocked; each other level needs 3 characters.
		for (int levelID = 0; levelID < levels; levelID++) {
			SimpleScrollSnap heroesSnap = Inactive(Add<SimpleScrollSnap>("Heroes level " + (levelID + 1), menu.heroPackBoxContainersEngine.transform));
			heroesSnap.onPanelSelected.AddListener(menu.ShowSelectedHeroInfo);
			menu.heroPackBoxContainersEngine.scrollSnapsArray[levelID] = heroesSnap;

			RaldaraGuiCharacterSelectLevelBox levelBox = Add<RaldaraGuiCharacterSelectLevelBox>("Level box " + (levelID + 1), menu.levelBoxesScrollSnap.transform);
			levelBox.levelID = levelID;
			levelBox.isUnlocked = levelID == 0;
			levelBox.numOfCharactersToUnlock = levelID == 0 ? 0 : 3;
			levelBox.levelImageContainer = LevelIcons("LevelIcon", levelBox.transform);
			// Heroes are grouped by start level into this level's scroll snap. Each container is
			// filled and then given its hero definition.
			levelBox.heroContainersArray = heroes.Where(hero => hero.startLevelID == levelID).Select(hero => {
				RaldaraGuiCharacterSelectHeroContainer heroContainer = Fill(Add<RaldaraGuiCharacterSelectHeroContainer>(hero.heroName, heroesSnap.transform));
				heroContainer.heroDefinition = hero;
				return heroContainer;
			}).ToArray();
			menu.levelBoxesArray[levelID] = Fill(levelBox);
		}

		menu.lockedLevelDetailsView = Add<RaldaraGuiCharacterSelectMenuLockedLevelDetailsView>("LockedLevelDetails", menu.transform);
		// One view per level, named from "Level 1 heroes" up.
		menu.lockedLevelDetailsView.heroesViewArray = Enumerable.Range(1, levels).Select(level => Make("Level " + level + " heroes", menu.lockedLevelDetailsView.transform)).ToArray();
		Inactive(Fill(menu.lockedLevelDetailsView));
		menu.selectHeroButton = Fill(Add<RaldaraGuiCharacterSelectSelectHeroButton>("SelectHeroButton", menu.transform));
		// The price text and the icon were made by Fill as children of the button. They are moved
		// under its locked container and keep their local positions.
		menu.selectHeroButton.priceText.transform.SetParent(menu.selectHeroButton.lockedContainerGameObject.transform, false);
		menu.selectHeroButton.facebookLikeIconGameObject.transform.SetParent(menu.selectHeroButton.lockedContainerGameObject.transform, false);
		menu.conffetiScript = Confetti(menu.transform);
		// Fill runs last so that it keeps every field set by hand; the menu then starts hidden.
		return Inactive(Fill(menu));
	}

	private static RaldaraGuiBuyMoreMoneyItem ShopItem(string name, Transform parent, int shopItemID, int coins) {
		// Filled and hidden before the ID and coin value are set. Fill leaves int fields alone, so
		// this order is fine.
		RaldaraGuiBuyMoreMoneyItem item = Inactive(Fill(Add<RaldaraGuiBuyMoreMoneyItem>(name, parent)));
		item.shopItemID = shopItemID;
		item.itemMoneyValue = coins;
		return item;
	}

	private static RaldaraGuiContinueLevelImageContainer LevelIcons(string name, Transform parent) {
		RaldaraGuiContinueLevelImageContainer icons = Add<RaldaraGuiContinueLevelImageContainer>(name, parent);
		icons.levelIconsArray = new[] { Make("Level 1 icon", icons.transform), Make("Level 2 icon", icons.transform) };
		return icons;
	}

	private static RaldaraWindowConffetiScript Confetti(Transform parent) {
		RaldaraWindowConffetiScript confetti = Add<RaldaraWindowConffetiScript>("Confetti", parent);
		confetti.confettiParticlesArray = new[] { Add<ParticleSystem>("Confetti left", confetti.transform), Add<ParticleSystem>("Confetti right", confetti.transform) };
		return confetti;
	}

	private static GameObject Make(string name, Transform parent, float x = 0, float y = 0, params Type[] components) {
		// When the parent is a RectTransform, a RectTransform is appended to the component list so
		// that UI children stay RectTransform based.
		GameObject made = new GameObject(name, parent is RectTransform ? components.Append(typeof(RectTransform)).ToArray() : components);
		// SetParent with false keeps the local values, and localPosition is then set to (x, y, 0).
		// With a null parent the object is a root and the position is in world space.
		if (parent != null) made.transform.SetParent(parent, false);
		made.transform.localPosition = new Vector3(x, y, 0);
		return made;
	}

	private static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component {
		// Makes an object that has the one component T and returns that component.
		return Make(name, parent, x, y, typeof(T)).GetComponent<T>();
	}

	/// <summary>
	/// Hides the component's GameObject and returns the component itself, so a call can be wrapped
	/// around an assignment.
	/// </summary>
	private static T Inactive<T>(T component) where T : Component {
		component.gameObject.SetActive(false);
		return component;
	}

	// What the inspector holds for fields that only need an object of their own: a child named after
	// the field, with the field's component; a sound gets a blank clip.
	private static T Fill<T>(T component) where T : Component {
		// Reads only public instance fields. A field that already holds a value is skipped, which
		// is why callers assign special fields before calling Fill.
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type type = field.FieldType;
			// Also skips any field whose type is not declared in the same assembly as GameObject.
			if (field.GetValue(component) != null || type.Assembly != typeof(GameObject).Assembly) continue;
			// Checks run in this order. AudioClip gets a blank clip named after the field.
			// GameObject gets a plain child. A Transform type gets a child built with that
			// transform type. Any other Component gets a child with that component added. For
			// example, a null timberModeFX GameObject field becomes a child named "timberModeFX".
			// Types matching none of these stay null.
			if (type == typeof(AudioClip)) field.SetValue(component, new AudioClip { name = field.Name });
			else if (type == typeof(GameObject)) field.SetValue(component, Make(field.Name, component.transform));
			else if (typeof(Transform).IsAssignableFrom(type)) field.SetValue(component, Make(field.Name, component.transform, 0, 0, type).transform);
			else if (typeof(Component).IsAssignableFrom(type)) field.SetValue(component, Make(field.Name, component.transform).AddComponent(type));
		}
		// Returns the same component so that calls can be chained.
		return component;
	}
}
