/*
 * Runs the game as a scene-wide singleton: Awake publishes the instance, and Start loads saved
 * data, applies settings and opens the main menu. Each frame, Update acts on currentGameState.
 * Taps or arrow keys steer the hero and raise vertical speed. Without taps the speed decays back
 * to a distance-based floor. Distance or taps become score, and a collision leads, after a delay,
 * to either a limited continue menu or game over. The same object also keeps money, hero
 * selection, subscription and ad flags, and persists changes through dataEngine while reporting to
 * the social and analytics engines.
 */
using UnityEngine;


using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

using DG.Tweening;

public class RaldaraGameManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so it is only valid for callers that run after this object has awoken; if
	/// several instances exist, the last one to wake wins.
	/// </summary>
	public static RaldaraGameManager refToThis;

	[Header("use meters or points on tap")]
	public bool useMeters = true;

	[Header("Game configuration:")]
	[Header("unlock all heroes?")]
	public bool allHeroesUnlocked = false;

	[Header("current game settings")]
	public bool settingIsMusicOn = true;
	public bool settingIsSFXOn = true;
	public bool settingUseTwoButton = false;

	[Header("continue configuration")]
	public bool useContinueMenu = true;
	public bool unlimitedContinues = false;
	/// <summary>
	/// A continue menu is offered while showedContinues is below this value, unless
	/// unlimitedContinues is set; showedContinues goes back to 0 only in RestartCurrentLevel, not
	/// when a continue is taken.
	/// </summary>
	public ObscuredInt numOfContinues = 1;
	public ObscuredInt showedContinues = 0;
	/// <summary>
	/// Deducted from currentMoney by ContinueGameplayForMoney, and only when the balance covers it.
	/// </summary>
	public int currentContinuePrice = 30;
	public float continueShowTimeInSeconds = 10;
	
	[Header("levels configuration configuration")]
	public int backgroundLevelsForLevel = 2;
	/// <summary>
	/// Score span of one level: a run starting at startLevelID 2 begins with a score of 400, and
	/// CalculateCurrentGameLevel turns a score of 450 into level 450/200+1 = 3.
	/// </summary>
	public int perLevelScoreAmount = 200;
	
	[Header("core references")]
	public RaldaraHeroEngine heroEngine;
	public RaldaraPlayerContainer playerContainer;
	public RaldaraPlayerScript playerScript;
	public RaldaraGuiController guiController;
	public RaldaraBackgroundContainerEngine backgroundContainersEngine;
	public RaldaraDataEngine dataEngine;
	public RaldaraAudioEngine audioEngine;
	public RaldaraSampleAdsManager raldaraAdsManager;
	public RaldaraSocialEngine socialEngine;
	public RaldaraIAPManager iapManager;
	public RaldaraFreeGiftsEngine freeGiftsEngine;
	public RaldaraDailyRewardsEngine dailyRewardsEngine;
	public RaldaraLanguageEngine languageEngine;
	public RaldaraAnalyticsEngine analyticsEngine;
	public RaldaraGDPR_Engine gdprEngine;
	
	[Header("Background texture HUE FX:")]
	public RaldaraFXHueTexture hueBacgroundTextureFX;

	public RALDARA_GAME_STATE currentGameState = RALDARA_GAME_STATE.MainMenu;

	public float currentPlayerSpeedX = 0.1f;
	/// <summary>
	/// Vertical speeds are negative and move the player container down in world Y, so "faster"
	/// means more negative throughout this class.
	/// </summary>
	public float currentPlayerSpeedY = -0.1f;
	public float currentPlayerDirX = 1;
	public ObscuredInt currentScore = 0;
	/// <summary>
	/// Score already earned when the current run or continue began; UpdateMetersCounter adds the
	/// distance travelled since playerStartY on top of it.
	/// </summary>
	public ObscuredInt currentBaseLevelScore = 0;
	public ObscuredInt currentBestScore = 0;
	public ObscuredInt currentMoney = 0;
	public ObscuredInt moneyCollectedInGame = 0;
	public ObscuredInt currentCollectedLetter = 0;

	[Header("how many letters to collect")]
	public int numberOfLettersToCollect = 6;
	
	[Header("time for TIMBER mode")]
	public float timberModeTime = 10f;

	private float multi1SpeedX = 1.3f;
	private float multi1SpeedY = 1.3f;

	private float startPlayerSpeedX = 0.4f;
	private float startPlayerSpeedY = -0.4f;
	private float maxPlayerSpeedX = 1f;
	private float maxPlayerSpeedY = -4;

	/// <summary>
	/// Floor the vertical speed decays back to when there are no taps; it becomes more negative the
	/// further the player has travelled.
	/// </summary>
	private float currentMinPlayerSpeedY = -0.4f;
	private float currentMaxPlayerSpeedY = -4f;

	private bool changeYSpeedWithPoints = true;
	private bool changeYSpeedOnTap = false;
	private bool useExtraSlowdownOnHighSpeed = false;

	private float minPlayerSpeedOnTapDelta = -0.04f;
	private float maxPlayerSpeedOnTapDelta = -0.02f;

	/// <summary>
	/// Fixed container speed while in the PlayerJump state, independent of tap speed.
	/// </summary>
	private float playerJumpSpeedY = -3;
	private float playerModelJumpDir = 1;

	/// <summary>
	/// The model's local Y rises at 4 per second up to 0.8 and falls at 2.5 per second back to 0,
	/// so a jump arc lasts about 0.2 s up plus 0.32 s down.
	/// </summary>
	private float playerModelJumpUpSpeed = 4;
	private float playerModelJumpDownSpeed = 2.5f;
	private float playerModelJumpMaxJump = 0.8f;

	/// <summary>
	/// Seconds after the last tap before decay starts, scaled down at high speed by
	/// slowDownMultiplier.
	/// </summary>
	private float slowdownTime = 0.5f;
	/// <summary>
	/// Delay between a collision and the continue/game-over decision.
	/// </summary>
	private float gameOverShowTime = 1f;
	
	[Header(" - - - - - - - - - - - - - ")]
	public RaldaraHeroDefinition selectedHeroDefinition;
	private int startLevelChangeScore = 40;
	private int nextLevelsChangeScore = 35;
	/// <summary>
	/// Resets in RestartCurrentLevel according to the hero's start level and grows by 105 (3 × 35)
	/// on each IncreaseLevelChangeScore call.
	/// </summary>
	public int currentLevelChangeScore = 40;
	public int numOfSubLevels = 2;

	/// <summary>
	/// Time of the last tap or speed pad. A value of 0 means no tap has happened since a restart or
	/// continue, which blocks speed decay.
	/// </summary>
	private float lastTime;

	public GameObject lastUsedObstaclesGameObject;
	/// <summary>
	/// Baseline Y of the player container; both the meter score and the tap curves use the distance
	/// from it.
	/// </summary>
	private float playerStartY;
	
	bool twoButtons = false;
	protected float speedUps;
	/// <summary>
	/// Z sorting puts each object at z = 3 + 0.011 × y, clamped at -590; for example, y = -1000
	/// gives z = -8, and the clamp only applies below roughly y = -53909.
	/// </summary>
	private float baseObjectZ = 3;
	private float zSortYMulti = 0.011f;
	private float zSortMinZ = -590;
	
	[Header("Tutorial settings")]
	public bool showTutorial = true;
	private int numOfTutorialsToShow = 3;
	private int currentTutorial = 0;
	/// <summary>
	/// After the first tutorial tap, step 2 stays visible until 6 more gameplay taps.
	/// </summary>
	private int tutorialClicksToHideStep2 = 6;
	private int currentTutorialClick = 0;
	private bool isTutorialStep2VisibleNow = false;

	[Header("Don't use ads")]
	public bool dontUseAds = false;
	
	[Header("Ads removed")]
	public bool adsRemoved = false;
	
	[Header("Subscription On")]
	public bool isSubscriptionOn = false;

	[Header("Dev PAuse mode")]
	public bool useDevPauseMode = true;
	
	[Header("Camera Object for shake effect")]
	public GameObject cameraGameObject;
	
	[Header("use level packs unlocks")]
	public bool useLevelPacksUnloks = true;
	
	public int gameSessionNumber = 0;
	public int runs = 0;
	public int totalPlays = 0;
	public int bestLevel = 0;
	public int totalTimberMode = 0;

	public bool wasGDPROK = false;
	/// <summary>
	/// Start runs after every Awake, so refToThis is already set for other scripts that use it
	/// here.
	/// </summary>
	void Start () {
		
		currentPlayerSpeedX = startPlayerSpeedX;
		currentPlayerSpeedY = startPlayerSpeedY;
		currentMinPlayerSpeedY = startPlayerSpeedY;
		currentMaxPlayerSpeedY = maxPlayerSpeedY;

		// Default hero chosen before LoadGameData, so anything restored by loading can replace it.
		selectedHeroDefinition = heroEngine.HeroesDefinitionsArray[0];

		// Taken before any movement; RestartCurrentLevel and ContinueGame take it again after
		// restoring positions.
		playerStartY = playerContainer.transform.position.y;

		dataEngine.LoadGameData();
		
		languageEngine.AutoDetectLanguageIfNotSet();
		// Audio and control settings are applied after LoadGameData so that values it restores
		// take effect.
		audioEngine.TurnOnOffMusic(settingIsMusicOn);
		audioEngine.TurnOnOffSFX(settingIsSFXOn);

		guiController.UpdateMenuTopUI();
		
		InitMainMenu();

		SetControlMetod();
		
		raldaraAdsManager.Initialize();
		
		freeGiftsEngine.RunFreeGiftEngine();
		
		if(dailyRewardsEngine.wasEngineSet){
			guiController.guiDailyRewardsMenu.show3DMenuOnHide = true;
			guiController.guiDailyRewardsMenu.CheckIfDailyRewardsMenuIsReady();
		}
		
		// Counts app launches rather than games, and is saved at once.
		runs++;
		dataEngine.SaveCurrentRunsNum(runs);
		
		if(!wasGDPROK){
			gdprEngine.CheckGDPR();
		}
		

	}
	
	/// <summary>
	/// Hides the player and the scrolling background so that only the menu is shown until
	/// RunGameplayFromMainMenu turns them back on.
	/// </summary>
	private void InitMainMenu(){
		playerScript.gameObject.SetActive(false);
		backgroundContainersEngine.gameObject.SetActive(false);
	
		guiController.guiMainMenuScript.InitMenu();
		currentGameState = RALDARA_GAME_STATE.MainMenu;
	}
	
	private void Awake(){
		// Caps the frame rate; movement still scales by Time.deltaTime, so speeds are per second.
		Application.targetFrameRate = 60;
		refToThis = this;
		Debug.Log("RaldaraGameManager : Awake() ");
	}
	
	
	
	void Update () {
		
		// Gameplay input and movement are skipped while paused (timeScale 0), so taps made during
		// a pause are not applied to the hero.
		if(currentGameState == RALDARA_GAME_STATE.Gameplay && Time.timeScale > 0){
			
			HandleGameplayMovement();
			
		}
		if(currentGameState == RALDARA_GAME_STATE.PlayerJump){
			
			HandleJumpMovement();
			
		}
		
		if(currentGameState == RALDARA_GAME_STATE.Tutorial){
			HandleTutorialInput();
		}
		
	}
	
	/// <summary>
	/// The first tap only ends step 1 and switches to Gameplay; it does not steer, because the
	/// Gameplay branch in Update ran earlier in the same frame and the next frame no longer reports
	/// the button-down.
	/// </summary>
	private void HandleTutorialInput(){
		if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow)){
			guiController.HideTutorialStep1();
			
			currentTutorialClick = 0;
			isTutorialStep2VisibleNow = true;
			
			currentGameState = RALDARA_GAME_STATE.Gameplay;
		}
	}
	
	/// <summary>
	/// Moves the container at the fixed jump speed while the model runs one up-then-down arc in
	/// local Y; when playerModelJumpDir reaches 0 the arc stops, but the container keeps moving
	/// until TurnOnJump(false).
	/// </summary>
	private void HandleJumpMovement(){
		//move up level
		playerContainer.transform.position = new Vector3(playerContainer.transform.position.x,playerContainer.transform.position.y + (playerJumpSpeedY * Time.deltaTime),playerContainer.transform.position.z);
		
		//jump player
		if(playerModelJumpDir > 0){
			float nextPlayerModelY = playerScript.currentPlayerModel.transform.localPosition.y + (playerModelJumpUpSpeed * Time.deltaTime);
			
			if(nextPlayerModelY >= playerModelJumpMaxJump){
				playerModelJumpDir = -1;
				nextPlayerModelY = playerModelJumpMaxJump;
			}
			playerScript.currentPlayerModel.transform.localPosition = new Vector3(playerScript.currentPlayerModel.transform.localPosition.x,nextPlayerModelY,playerScript.currentPlayerModel.transform.localPosition.z);
		}else if(playerModelJumpDir < 0){
			float nextPlayerModelY = playerScript.currentPlayerModel.transform.localPosition.y - (playerModelJumpDownSpeed * Time.deltaTime);
			
			if(nextPlayerModelY <= 0){
				playerModelJumpDir = 0;
				nextPlayerModelY = 0;
			}
			playerScript.currentPlayerModel.transform.localPosition = new Vector3(playerScript.currentPlayerModel.transform.localPosition.x,nextPlayerModelY,playerScript.currentPlayerModel.transform.localPosition.z);
		}
		
		//position player on Z
		PositionGameObjectOnAxisZ(playerScript.gameObject);
		
		//meter counter
		UpdateMetersCounter();

	}

	/// <summary>
	/// Extra vertical speed earned by distance: sqrt(ydiff)/3, compressed by a power of 0.7 above 1
	/// and capped at 3, then negated. For example, ydiff 9 gives -1, ydiff 36 gives 2^0.7 ≈ -1.62,
	/// and the cap is reached near ydiff 208.
	/// </summary>
	protected float calculateSpeedMinModifY(float ydiff){
		float speed = (Mathf.Pow(ydiff,0.5f) / 3);
		if(speed > 1){
			speed = Mathf.Pow(speed,0.7f);
		}
		if(speed > 3){
			speed = 3;
		}
		return - speed;
	}
	
	/// <summary>
	/// Decay rate in units per second: half of the current speed's magnitude, but never below 0.5.
	/// For example, a speed of -3 recovers at 1.5 per second.
	/// </summary>
	protected float getDescreaseSpeedModifierY(){
		float speed  = Mathf.Pow(Mathf.Abs(currentPlayerSpeedY),1);
		if(speed < 1){
			speed = 1;
		}
		speed *= 0.5f;
		return speed;
	}
	
	/// <summary>
	/// Returns 1 for speeds slower than -2; faster speeds give (2/|v|)^0.3, which is below 1, so at
	/// -4 decay starts after 0.5 × 0.81 ≈ 0.41 s instead of 0.5 s.
	/// </summary>
	protected float slowDownMultiplier(){
		if(currentPlayerSpeedY > -2){
			return 1;
		}
		return Mathf.Pow(2/Mathf.Abs(currentPlayerSpeedY)  ,0.3f);
	}

	/// <summary>
	/// Horizontal speed follows the vertical speed's magnitude, capped at 1, so sideways drift
	/// slows whenever the descent slows.
	/// </summary>
	protected float getTapSpeedX() {
		float speed = Mathf.Abs(currentPlayerSpeedY);
		if (speed > 1) {
			speed = 1;
		}
		return speed;
	}
	
	/// <summary>
	/// Each tap makes the speed more negative by 0.5/(1+(ydiff/20)^0.4), a step that shrinks with
	/// distance, limited by start + 3 × calculateSpeedMinModifY, which itself stops at -4. At ydiff
	/// 0 the limit is -0.4, so taps cannot accelerate yet; at ydiff 20 the step is 0.25 and the
	/// limit works out to -4.
	/// </summary>
	protected float getTapSpeedY(float ydiff){
		float modi = Mathf.Pow(ydiff / 20,0.4f);
		float speed = currentPlayerSpeedY - (0.5f / (1 +modi) );
		
		float maxSpeedModi = startPlayerSpeedY + (3 * calculateSpeedMinModifY(ydiff));
		if(maxSpeedModi < maxPlayerSpeedY){
			maxSpeedModi = maxPlayerSpeedY;
		}
		
		if(speed < maxSpeedModi){
			speed = maxSpeedModi;
		}
		
		return speed;
	}
	
	
	private void HandleGameplayMovement(){
		if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow)){
			
			if(isTutorialStep2VisibleNow){
				currentTutorialClick++;
				if(currentTutorialClick >= tutorialClicksToHideStep2){
					guiController.HideTutorialStep2();
					isTutorialStep2VisibleNow = false;
				}
			}
			
			// The chosen side only matters in two-button mode; a mouse tap in the right half of
			// the screen counts as right.
			bool turnLeft = true;
			if(Input.GetMouseButtonDown(0)){
				if(Input.mousePosition.x >= Screen.width/2){
					turnLeft = false;
				}
			}else if(Input.GetKeyDown(KeyCode.LeftArrow)){
				turnLeft = true;
			}else if(Input.GetKeyDown(KeyCode.RightArrow)){
				turnLeft = false;
			}
			
			float ydiff = Mathf.Abs(playerContainer.transform.position.y - playerStartY);
			//change playerDirX, move player left or right
			if(!twoButtons){
				currentPlayerDirX = -1 * currentPlayerDirX;
				
			}else{
				if(turnLeft){
					currentPlayerDirX = -1;
				}else{
					currentPlayerDirX = 1;
				}
			}
			
			// Both animation directions are triggered, with the new direction's call made last.
			if(currentPlayerDirX > 0){
				playerScript.currentPlayerModel.PlayGoAnimation(-1);
				playerScript.currentPlayerModel.PlayGoAnimation(1);
			}else{
				playerScript.currentPlayerModel.PlayGoAnimation(1);
				playerScript.currentPlayerModel.PlayGoAnimation(-  1);
			}
			
      		// Order matters: the new Y speed is computed from the old one, the decay floor is
      		// moved for the current distance, and X speed is then derived from the new Y speed.
      		currentPlayerSpeedY = getTapSpeedY(ydiff);
			currentMinPlayerSpeedY =  startPlayerSpeedY  + calculateSpeedMinModifY(ydiff);
			currentPlayerSpeedX = getTapSpeedX();
			
			audioEngine.PlayMoveAudioClip();
			
			AddPoint();

			// Restarts the decay delay, so continuous tapping keeps the boosted speed.
			lastTime = Time.time;
		}else{
			// After the delay, the speed moves toward the less negative floor at
			// getDescreaseSpeedModifierY per second and is clamped so it never overshoots to
			// slower than the floor.
			if(lastTime != 0 && (Time.time - lastTime) > (slowdownTime * slowDownMultiplier())){
				if(currentPlayerSpeedY < currentMinPlayerSpeedY){
					currentPlayerSpeedY += getDescreaseSpeedModifierY() * Time.deltaTime;
				}
				if(currentPlayerSpeedY > currentMinPlayerSpeedY){
					currentPlayerSpeedY = currentMinPlayerSpeedY;
				}
				currentPlayerSpeedX = getTapSpeedX();
			}
		}

		//up down move
		playerContainer.transform.position = new Vector3(playerContainer.transform.position.x,playerContainer.transform.position.y + (currentPlayerSpeedY * Time.deltaTime),playerContainer.transform.position.z);
		//left right move
		float zPos = baseObjectZ + zSortYMulti * playerScript.transform.position.y;
		if(zPos < zSortMinZ){
			zPos = zSortMinZ;
		}
		playerScript.transform.position = new Vector3(playerScript.transform.position.x + (currentPlayerDirX * currentPlayerSpeedX * Time.deltaTime),playerScript.transform.position.y,zPos);
		
		//meter counter
		UpdateMetersCounter();

	}

	/// <summary>
	/// Flips the control mode for the current session only; settingUseTwoButton is not changed, so
	/// the next SetControlMetod call overrides this.
	/// </summary>
	public void switchToButtons(){
		twoButtons = !twoButtons;
	}
	
	/// <summary>
	/// A pad value of -3 or lower means speed up: the target is the current speed minus 0.5,
	/// floored at -4.5, and it applies only if it is below -2, so at -1 the sound and effect play
	/// but the speed stays. Any other value is a slowdown to -1, applied only when the player is
	/// faster than -1. Either change resets the decay timer.
	/// </summary>
	public void setSpeedUp(float speed){
		speedUps++;
		
		if(speed <= -3){
			audioEngine.PlaySpeedUpAudioClip();
			playerScript.ShowSpeedUpFX();
			speed = currentPlayerSpeedY - 0.5f;
			if(speed < -4.5f){
				speed = -4.5f;
			}
		}else{
			audioEngine.PlaySlowdownAudioClip();
			playerScript.ShowSlowDownFX();
			speed = -1;
		}
		
		if(currentPlayerSpeedY > speed && speed < -2){
			currentPlayerSpeedY = speed;
			lastTime = Time.time;
		}else if(currentPlayerSpeedY < speed && speed >= -1){
			currentPlayerSpeedY = speed;
			lastTime = Time.time;
		}
	}
	private void UpdateMetersCounter(){
		if(useMeters){
			// Score equals the base plus 4 points per unit of distance, truncated; for example, a
			// base of 400 after 12.6 units gives 450. The score only ever rises here.
			ObscuredInt calculatedDistScore = currentBaseLevelScore + (int)Mathf.Abs((playerContainer.transform.position.y - playerStartY) * 4);
		
			if(currentScore < calculatedDistScore){
				currentScore = calculatedDistScore;
				guiController.UpdateInGameGui();
			}
		}
	}
	
	public void OnPlayerCollisionWithObstacle(){
		
		// Leaving Gameplay stops Update from moving the player while the delayed decision is
		// pending.
		currentGameState = RALDARA_GAME_STATE.PlayerDie;
		
		if(currentBestScore < currentScore){
			currentBestScore = currentScore;
		}
		
		audioEngine.PlayDeathAudioClip();
		// The best score is saved and reported right away, before the player chooses whether to
		// continue.
		dataEngine.SaveGameData();
		socialEngine.ReportBestScore(currentBestScore);
		
		Invoke("DoWeShowContinueMenu",gameOverShowTime);
	}
	
	public void DoWeShowContinueMenu(){
		// Cancels any pending delayed call so that a direct call does not run the decision twice.
		CancelInvoke("DoWeShowContinueMenu");
		
		if(useContinueMenu){
			// With the defaults (1 continue), the first death of a run offers a continue and the
			// second goes straight to game over.
			if(showedContinues < numOfContinues || unlimitedContinues){
				ShowContinueMenu();
				showedContinues++;
			}else{
				ShowGameOver();
			}
		}else{
			ShowGameOver();
		}
		
	}
	
	private void ShowContinueMenu(){
		currentGameState = RALDARA_GAME_STATE.ContinueMenu;
		audioEngine.PlayContinueMusic();
		guiController.ShowContinueMenu();
	}
	
	public void CancelContinue(){
		ShowGameOver();
	}
	
	private void ShowGameOver(){
		currentGameState = RALDARA_GAME_STATE.GameOver;

		guiController.ShowGameOverMenu();
		audioEngine.PlayGameOverMusic();

		// Until the daily-rewards engine has been set, game over opens the daily-rewards menu
		// instead of trying an interstitial ad.
		if(!dailyRewardsEngine.wasEngineSet){
			ShowDailyRewardsMenu();
		}else{
			guiController.guiDailyRewardsMenu.show3DMenuOnHide = false;
			guiController.guiDailyRewardsMenu.CheckIfDailyRewardsMenuIsReady();
			
			ShowInterstitialAd();
		}
		
		ReportSessoinEnd();
		
		CheckAchievementsOnGameOver();

	}
			
	/// <summary>
	/// The level is derived from the final score; totalPlays rises once per game over, and both
	/// values are saved before being reported.
	/// </summary>
	private void CheckAchievementsOnGameOver(){
		//update best level
		int thisLevel = CalculateCurrentGameLevel();
		if(thisLevel > bestLevel){
			bestLevel = thisLevel;
			dataEngine.SaveCurrentBestLevel(bestLevel);
		}
		//update games played
		totalPlays++;
		dataEngine.SaveCurrentTotalPlays(totalPlays);
		socialEngine.ReportBestLevel(bestLevel);
		socialEngine.ReportTotalPlays(totalPlays);
		socialEngine.CheckAchievementsOnGameOver();
	}
	
	/// <summary>
	/// Points mode: each tap adds exactly one point; in meters mode scoring happens in
	/// UpdateMetersCounter instead.
	/// </summary>
	private void AddPoint(){
		if(!useMeters){
			currentScore ++;
			guiController.UpdateInGameGui();
		}
	}

	/// <summary>
	/// Starts a fresh run from the selected hero's start level, resetting speeds, continues, run
	/// money and tap timing.
	/// </summary>
	public void RestartCurrentLevel(){
		
		currentPlayerSpeedX = startPlayerSpeedX;
		currentPlayerSpeedY = startPlayerSpeedY;
		currentMinPlayerSpeedY = startPlayerSpeedY;
		currentMaxPlayerSpeedY = maxPlayerSpeedY;
		
		showedContinues = 0;
		
		// For example, a startLevelID of 2 starts the score at 400, and the background starts at
		// container level 2 × numOfSubLevels = 4.
		currentScore = (perLevelScoreAmount * heroEngine.currentHeroDerfinition.startLevelID);
		currentBaseLevelScore = currentScore;
		lastTime = 0;
		moneyCollectedInGame = 0;
		
		guiController.UpdateInGameGui();
		
		backgroundContainersEngine.RestartContainersPositions(heroEngine.currentHeroDerfinition.startLevelID * numOfSubLevels);
		
		playerContainer.RestoreStartPosition();
		playerScript.RestoreStartPosition();
		
		// Read again after positions are restored, so distance is measured from the new start.
		playerStartY = playerContainer.transform.position.y;
		
		if(heroEngine.currentHeroDerfinition.startLevelID == 0){
			currentLevelChangeScore = startLevelChangeScore;
		}else{
			// With startLevelID 2 and 2 sub-levels, this gives 40 + 2 × 2 × 3 × 35 = 460.
			currentLevelChangeScore = startLevelChangeScore + ( heroEngine.currentHeroDerfinition.startLevelID * numOfSubLevels * 3 * nextLevelsChangeScore);
		}
		
		audioEngine.PlayGameLevelMusic();
		
		// Both branches count a new session; only the starting state differs, and the tutorial
		// state waits for a first tap.
		if(showTutorial){
			currentGameState = RALDARA_GAME_STATE.Tutorial;
			
			ReportNewSessionStart();
		}else{
			currentGameState = RALDARA_GAME_STATE.Gameplay;

			ReportNewSessionStart();
		}
	}
	
	/// <summary>
	/// Incremented for every restart, so it counts runs within this launch.
	/// </summary>
	private void ReportNewSessionStart(){
		gameSessionNumber++;
		RaldaraAnalyticsEngine.reportSessionStart(runs, gameSessionNumber, currentMoney, currentBestScore, currentScore, totalPlays, bestLevel, totalTimberMode);
	}
	
	public void ReportSessoinEnd(){
		RaldaraAnalyticsEngine.reportSessionEnd(runs, gameSessionNumber, currentMoney, currentBestScore, currentScore, totalPlays, bestLevel, totalTimberMode);
	}
	
	/// <summary>
	/// Entering the jump state starts the model rising; leaving it snaps the model back to local Y
	/// 0 in case the arc was still in progress.
	/// </summary>
	public void TurnOnJump(bool doWeTurnOnJump){
		
		if(doWeTurnOnJump){
			currentGameState = RALDARA_GAME_STATE.PlayerJump;
			audioEngine.PlayJumpAudioClip();
			
			playerModelJumpDir = 1;
		}else{
			currentGameState = RALDARA_GAME_STATE.Gameplay;
			playerModelJumpDir = 0;
			if(playerScript.currentPlayerModel.transform.localPosition.y != 0){
				playerScript.currentPlayerModel.transform.localPosition = new Vector3(playerScript.currentPlayerModel.transform.localPosition.x,0,playerScript.currentPlayerModel.transform.localPosition.z);
			}
		}	
	
	}
	
	public void PositionGameObjectOnAxisZ(GameObject targetGameObject){
		
		float zPos = baseObjectZ + zSortYMulti * targetGameObject.transform.position.y;
		if(zPos < zSortMinZ){
			zPos = zSortMinZ;
		}
		targetGameObject.transform.position = new Vector3(targetGameObject.transform.position.x, targetGameObject.transform.position.y,zPos);
	}
	
	/// <summary>
	/// In-run coin pickups are not saved or shown here, unlike the menu money sources below;
	/// moneyCollectedInGame tracks this run and is reset on restart.
	/// </summary>
	public void AddMoney(int moneyAmount){
		
		audioEngine.PlayCoinPickupAudioClip();

		currentMoney += moneyAmount;
		
		moneyCollectedInGame += moneyAmount;

	}
	
	/// <summary>
	/// Menu-side money sources refresh the top UI and save immediately.
	/// </summary>
	public void AddMoneyFromFreeGift(int moneyAmount){
		
		audioEngine.PlayCoinPickupAudioClip();

		currentMoney += moneyAmount;
		
		guiController.UpdateMenuTopUI();
		
		dataEngine.SaveGameData();
	}
	
	public void AddMoneyFromDailyReward(int moneyAmount){
		
		audioEngine.PlayCoinPickupAudioClip();

		currentMoney += moneyAmount;
		
		guiController.UpdateMenuTopUI();
		
		dataEngine.SaveGameData();
	}
	
	public void AddMoneyFromMoreMoneyShop(int moneyAmount){
		
		audioEngine.PlayCoinPickupAudioClip();

		currentMoney += moneyAmount;
		
		guiController.UpdateMenuTopUI();
		guiController.guiBuyMoreMoneyMenu.UpdateCoinsText();
		
		dataEngine.SaveGameData();
	}
	
	public void IncreaseLevelChangeScore(){
		currentLevelChangeScore += (3 * nextLevelsChangeScore);
	}
	
	/// <summary>
	/// Turns the player and the background on before RestartCurrentLevel repositions them and
	/// enters the gameplay state.
	/// </summary>
	public void RunGameplayFromMainMenu(){
		playerScript.gameObject.SetActive(true);
		ShowGameplayBackground();
		
		RestartCurrentLevel();
	}
	
	public void ReturnToMainMenuFromGameplay(){
		playerScript.gameObject.SetActive(false);
	}
	
	public void ShowGameplayBackground(){
		backgroundContainersEngine.gameObject.SetActive(true);
	}
	
	public void HideGameplayBackground(){
		backgroundContainersEngine.gameObject.SetActive(false);
	}
	
	public void ContinueGameplayForMoney(){
		// When the balance is too low nothing happens, and the continue menu stays open.
		if(currentMoney >= currentContinuePrice){
			currentMoney -= currentContinuePrice;
			
			guiController.ContinueMenuContinuePlay();
			
			ContinueGame();
		}
	}
	
	public void ContinueGameplayForAd(){
		// Stops the continue countdown while the video plays; ContinueVideoFailed restarts it, and
		// ContinueGameAfterVideo resumes play.
		guiController.guiContinueMenuScript.TimerRunningOn(false);
		
		ShowRewardedAdd(RALDARA_REWARD_TYPE.Continue);
	}
	
	public void ContinueGameAfterVideo(){
		
		guiController.ContinueMenuContinuePlay();
		ContinueGameplay();
	}
	
	public void ContinueGameplay(){
		ContinueGame();
	}
	
	public void ContinueVideoFailed(){
		guiController.guiContinueMenuScript.TimerRunningOn(true);
	}
	
	/// <summary>
	/// Resets speed and positions like a restart but keeps the score: the base score is set to the
	/// current score because playerStartY is reset, so the meters keep counting from where they
	/// were. showedContinues is left unchanged.
	/// </summary>
	private void ContinueGame(){
		
		currentPlayerSpeedX = startPlayerSpeedX;
		currentPlayerSpeedY = startPlayerSpeedY;
		currentMinPlayerSpeedY = startPlayerSpeedY;
		currentMaxPlayerSpeedY = maxPlayerSpeedY;
		
		lastTime = 0;
		
		guiController.UpdateInGameGui();
		
		backgroundContainersEngine.RestartContainersPositionsForContinue();
		
		playerContainer.RestoreStartPosition();
		playerScript.RestoreStartPosition();
		
		playerStartY = playerContainer.transform.position.y;
		currentBaseLevelScore = currentScore;
		audioEngine.PlayGameLevelMusic();
		currentGameState = RALDARA_GAME_STATE.Gameplay;
	}
	
	public int CalculateCurrentGameLevel(){
		// Integer division, so each perLevelScoreAmount points add one level, starting at level 1
		// for a score of 0.
		return (currentScore / perLevelScoreAmount) + 1;
	}
	
	public void CollectCollectableTimberLetter(Transform targetTransform){
		audioEngine.PlayLetterPickupAudioClip();
		
		// Counts every letter, but the GUI animation plays only for the first
		// numberOfLettersToCollect letters, using a zero-based slot index.
		currentCollectedLetter += 1;
		
		if(currentCollectedLetter <= numberOfLettersToCollect){
			guiController.ShowTimberLetters();
			guiController.ShowTimberLettersAnimation(currentCollectedLetter - 1,targetTransform);
		}
	}
	
	public void CheckTimberModeOn(){
		// Triggers only when the count exactly equals the target and the player is moving
		// (Gameplay or PlayerJump).
		if(currentCollectedLetter == numberOfLettersToCollect){
			if(currentGameState == RALDARA_GAME_STATE.Gameplay || currentGameState == RALDARA_GAME_STATE.PlayerJump){
				RunTimberMode();
			}
		}
	}
	
	private void RunTimberMode(){
		totalTimberMode++;
		socialEngine.CheckAchievementsOnTimberModeOn();
		playerScript.RunTimberModeForPlayer();
		guiController.RunTimberMode();
		audioEngine.PlayTimberModeMusic();
		audioEngine.PlayTimberSFX();

		// Only the flicker timer is cleared here; DisableTimberMode fires after timberModeTime (10
		// s by default), and the flicker starts 2 s earlier, at 8 s.
		CancelInvoke("StartFlickerTimberMode");
		Invoke("DisableTimberMode",timberModeTime);
		Invoke("StartFlickerTimberMode",timberModeTime - 2);
	}
	
	private void StartFlickerTimberMode(){
		CancelInvoke("StartFlickerTimberMode");
		playerScript.RunTimberModeFlickerAnimation();
	}
	
	/// <summary>
	/// Cancels both timers and resets the letter count so that a new set of letters can trigger the
	/// mode again.
	/// </summary>
	private void DisableTimberMode(){
		CancelInvoke("StartFlickerTimberMode");
		CancelInvoke("DisableTimberMode");
		
		currentCollectedLetter = 0;
		playerScript.DisableTimberModeForPlayer();
		guiController.StopTimberMode();
	
		audioEngine.PlayGameLevelMusic();
	}
	
	public void SetControlMetod(){
		if(settingUseTwoButton){
			twoButtons = true;
		}else{
			twoButtons = false;
		}
	}
	
	/// <summary>
	/// Each settings toggle applies the change right away and then saves all settings.
	/// </summary>
	public void ChangeControlMetod(){
		settingUseTwoButton = !settingUseTwoButton;
		SetControlMetod();
		dataEngine.SaveGameSettings();
	}
	
	public void ChangeMusicOnOff(){
		settingIsMusicOn = !settingIsMusicOn;
		audioEngine.TurnOnOffMusic(settingIsMusicOn);
		dataEngine.SaveGameSettings();

	}
	
	public void ChangeSFXOnOff(){
		settingIsSFXOn = !settingIsSFXOn;
		audioEngine.TurnOnOffSFX(settingIsSFXOn);
		dataEngine.SaveGameSettings();
	}
	
	public void ChangeCurrentHero(RaldaraHeroDefinition targetHero, bool saveSelectedHero = true){
		
		// Locked heroes can be selected only with an active subscription or allHeroesUnlocked;
		// otherwise the call does nothing.
		if(!targetHero.isUnlocked && !isSubscriptionOn && !allHeroesUnlocked){
			return;
		}
		
		heroEngine.ChangeCurrentHeroTo(targetHero.heroID);

		playerScript.ChangeCurrentPlayerModelTo(targetHero.playerModel);
		selectedHeroDefinition = targetHero;
		
		if(saveSelectedHero){
			dataEngine.SaveSelectedHeroID(targetHero.heroID);
		}
	}

	/// <summary>
	/// Also the final step of a paid unlock, which is why it refreshes the UI, saves and checks
	/// achievements itself.
	/// </summary>
	public void UnlockHeroForFree(RaldaraHeroDefinition targetHeroDefinition){
		targetHeroDefinition.isUnlocked = true;
		guiController.UpdateMenuTopUI();
		dataEngine.SaveGameData();
		socialEngine.CheckAchievementsOnCharacterUnlock();
		
	}
	
	public bool TryUnlockHeroForMoney(RaldaraHeroDefinition targetHeroDefinition){
		
		if(currentMoney >= targetHeroDefinition.heroPrice){
			
			// Reported before the price is deducted, so the analytics record the balance from
			// before the purchase.
			RaldaraAnalyticsEngine.reportCharacterUnlock(runs, gameSessionNumber, currentMoney, currentBestScore, totalPlays, bestLevel, totalTimberMode, targetHeroDefinition.heroID, targetHeroDefinition.heroPrice);
			
			currentMoney -= targetHeroDefinition.heroPrice;
			UnlockHeroForFree(targetHeroDefinition);
			return true;
		}
		
		return false;
	}
	
	public void ChangeCurrentStartLevel(int levelID){
		guiController.guiMainMenuScript.mainMenuContainer3D.ShowLevel3DView(levelID);
		hueBacgroundTextureFX.ChangeHueToLevel(levelID);
	}
	
	public void ChangeMainMenuDecorationsForSelectedHero(){
		ChangeCurrentStartLevel(selectedHeroDefinition.startLevelID);
	}
	
	public void OnGameplayPauseClick(){
		// Toggles between frozen and normal time; the Gameplay branch of Update is skipped while
		// frozen.
		if(Time.timeScale > 0){
			Time.timeScale = 0;
		}else{
			Time.timeScale = 1;
		}
	}
	
	public void UnpauseGame(){
		Time.timeScale = 1;
	}

	public void ShowInterstitialAd(){
		// Interstitials are blocked by ad removal, the dontUseAds flag or a subscription, whereas
		// rewarded videos below check only dontUseAds.
		if(!adsRemoved && !dontUseAds && !isSubscriptionOn){
			Debug.Log("RaldaraGameManager -> ShowInterstitialAd()");
			raldaraAdsManager.ShowInterstitialIfNeeded();
		}
	}
	
	public void ShowRewardedAdd(RALDARA_REWARD_TYPE rewardType){
		if(!dontUseAds){
			Debug.Log("RaldaraGameManager -> ShowRewardedAdd()");
			raldaraAdsManager.ShowVideo(rewardType);
		}
	}
	
	public bool AreAdsAvailable(){
		return raldaraAdsManager.IsTweetyReady();
	}
	
	public void RemoveAds(){
		adsRemoved = true;
		dataEngine.SaveGameSettings();
		
		guiController.guiMainMenuScript.removeAdsButton.SetActive(false);
		guiController.guiGameOverScript.removeAdsButton.SetActive(false);
		guiController.guiNoAdsMenu.HideMenu();
	}
	
	public void ShowDailyRewardsMenu(){
		guiController.ShowDailyRewardsMenu();
	}

	public void MakeCameraShake(){
		// DOTween shake: 0.5 s duration, strength 0.12, vibrato 40, randomness 80, no snapping,
		// fading out.
		cameraGameObject.transform.DOShakePosition(0.5f, 0.12f,40,80,false,true);
	}
	
	public int CountUnlockedHeroes(){
		int countHer = 0;

		for(int i = 0;i<heroEngine.HeroesDefinitionsArray.Length;i++){
			// With a subscription, every hero counts as unlocked.
			if(heroEngine.HeroesDefinitionsArray[i].isUnlocked || isSubscriptionOn){
				countHer++;
			}
		}

		return countHer;
	}
	
	/// <summary>
	/// Saves the subscription, hides ad-removal entry points, and refreshes the character menu only
	/// if it is currently open.
	/// </summary>
	public void OnAllCharactersSubscriptionBuy(){
		isSubscriptionOn = true;
		
		dataEngine.SaveIsSubscriptionOn(isSubscriptionOn);
		guiController.guiMainMenuScript.removeAdsButton.SetActive(false);
		guiController.guiGameOverScript.removeAdsButton.SetActive(false);
		guiController.guiSpecialOfferMenu.HideMenu();
		
		if(guiController.guiCharacterSelectMenuScript.gameObject.activeInHierarchy){
			guiController.guiCharacterSelectMenuScript.UpdateAllLevelBoxes();
			guiController.guiCharacterSelectMenuScript.ShowCurrentSelectedGameLevel();
		}
		
		if(guiController.guiNoAdsMenu.gameObject.activeInHierarchy){
			guiController.guiNoAdsMenu.HideMenu();
		}
		
		socialEngine.CheckAchievementsOnCharacterUnlock();
	}
	
	public void TurnOffSubscription(){
		Debug.Log("TURN OFF SUBSCRIPTION");
		// The flag is cleared before the hero check, so ChangeCurrentHero applies its normal lock
		// rule when falling back to the first hero.
		if(isSubscriptionOn){
			isSubscriptionOn = false;
			if(!adsRemoved){
				guiController.guiMainMenuScript.removeAdsButton.SetActive(true);
				guiController.guiGameOverScript.removeAdsButton.SetActive(true);
			}
			if(!selectedHeroDefinition.isUnlocked){
				ChangeCurrentHero(heroEngine.HeroesDefinitionsArray[0]);
			}
			
			dataEngine.SaveIsSubscriptionOn(isSubscriptionOn);
		}
	}
	
	/// <summary>
	/// Turns the subscription on only if it is off, saving it and hiding the remove-ads buttons,
	/// without touching the other menus handled by OnAllCharactersSubscriptionBuy.
	/// </summary>
	public void CheckIfSubscriptionIsOnIfNotTurmItOn(){
		if(!isSubscriptionOn){
			isSubscriptionOn = true;
			
			dataEngine.SaveIsSubscriptionOn(isSubscriptionOn);
			guiController.guiMainMenuScript.removeAdsButton.SetActive(false);
			guiController.guiGameOverScript.removeAdsButton.SetActive(false);
		}
	}
}
