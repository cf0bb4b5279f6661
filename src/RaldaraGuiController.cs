/*
 * Routes menu button clicks: each public method hides the outgoing panel, calls into the shared
 * RaldaraGameManager.refToThis, then turns on the incoming gameplay or menu UI and refreshes its
 * counters. The manager's state (score, money) is updated before any text is written, so the
 * counters show the new values. Character selection stores which screen it was opened from, and
 * BackFromCharacterSelectMenu reads that value to restore the same screen. Panel references come
 * from inspector fields, and the methods use them without null checks.
 */
using UnityEngine;

public class RaldaraGuiController : MonoBehaviour {

	public RaldaraGuiGameplayScript guiGameplayScript;
	public RaldaraGuiGameOverScript guiGameOverScript;
	public RaldaraGuiMainMenuScript guiMainMenuScript;
	public RaldaraGuiTopMenu guiTopMenu;
	public RaldaraGuiContinueMenuScript guiContinueMenuScript;
	public RaldaraGuiSettingsMenu guiSettingsMenuScript;
	public RaldaraGuiCharacterSelectMenu guiCharacterSelectMenuScript;
	public RaldaraGuiFreeGiftButtons guiFreeGiftButtons;
	public RaldaraGuiFreeGiftMenu guiFreeGiftMenu;
	public RaldaraGuiBuyMoreMoneyMenu guiBuyMoreMoneyMenu;
	public RaldaraGuiDailyRewardsMenu guiDailyRewardsMenu;
	public RaldaraGuiSpecialOfferMenu guiSpecialOfferMenu;
    public RaldaraGuiNoAdsMenu guiNoAdsMenu;
    public RaldaraGuiGDPRMenu guiGDPRMenu;

    /// <summary>
    /// The gameplay HUD is turned off and the top bar turned on before UpdateMenuTopUI runs,
    /// because that method writes the money text only while its text field is active.
    /// </summary>
    public void ShowGameOverMenu()
    {
        guiGameOverScript.ShowGameOver();
        guiGameplayScript.gameObject.SetActive(false);
        guiTopMenu.gameObject.SetActive(true);
        UpdateMenuTopUI();
        guiFreeGiftButtons.ShowButtons();

    }

    /// <summary>
    /// The manager restarts the level before the HUD is reactivated, so UpdateInGameGui reads the
    /// reset score and money. The tutorial is shown again on every restart.
    /// </summary>
    public void OnRestartLevelClick()
    {
        guiGameOverScript.HideGameOver();
        guiFreeGiftButtons.HideButtons();
        RaldaraGameManager.refToThis.RestartCurrentLevel();
        guiGameplayScript.gameObject.SetActive(true);
        ShowTimberLetters();
        guiTopMenu.gameObject.SetActive(false);
        UpdateInGameGui();
        ShowTutorial();
    }

    /// <summary>
    /// Same sequence as OnRestartLevelClick, except the manager starts gameplay from the main menu;
    /// HideMenu also hides the 3D menu scene.
    /// </summary>
    public void MainMenuOnPlayClick()
    {
        guiMainMenuScript.HideMenu();
        guiFreeGiftButtons.HideButtons();
        RaldaraGameManager.refToThis.RunGameplayFromMainMenu();
        guiGameplayScript.gameObject.SetActive(true);
        ShowTimberLetters();
        guiTopMenu.gameObject.SetActive(false);
        UpdateInGameGui();
        ShowTutorial();
    }

    /// <summary>
    /// The gameplay background is hidden and the menu decorations are changed to match the selected
    /// hero before the game over screen is closed.
    /// </summary>
    public void GoToMainMenuFromGameOverClick()
    {
        guiMainMenuScript.ShowMenu();
        guiFreeGiftButtons.ShowButtons();
        RaldaraGameManager.refToThis.HideGameplayBackground();
        RaldaraGameManager.refToThis.ReturnToMainMenuFromGameplay();
        RaldaraGameManager.refToThis.ChangeMainMenuDecorationsForSelectedHero();
        guiGameOverScript.HideGameOver();
    }

    public void ShowTimberLetters() {
        guiGameplayScript.guiTimberLetters.ShowLetters();
    }

    public void ShowTimberLettersAnimation(int letterIndex, Transform targetTransform) {
        guiGameplayScript.guiTimberLetters.ShowCollectAnimation(letterIndex, targetTransform);
    }

    public void RunTimberMode() {
        guiGameplayScript.guiTimberLetters.RunTimberTimer();
    }

    public void StopTimberMode() {
        guiGameplayScript.guiTimberLetters.StopTimberTimer();
    }

    /// <summary>
    /// Each counter is written only when its text component is active, so a hidden counter keeps
    /// stale text until a later call finds it visible. The score goes to both the screen-space
    /// counter and the world-space counter.
    /// </summary>
    public void UpdateInGameGui() {
        if (guiGameplayScript.scoreCounterText.IsActive()) {
            guiGameplayScript.scoreCounterText.text = RaldaraGameManager.refToThis.currentScore.ToString();
        }

        if (guiGameplayScript.scoreIngameCounterText.IsActive()) {
            guiGameplayScript.scoreIngameCounterText.text = RaldaraGameManager.refToThis.currentScore.ToString();
        }

        if (guiGameplayScript.moneyCounterText.IsActive()) {
            guiGameplayScript.moneyCounterText.text = RaldaraGameManager.refToThis.currentMoney.ToString();
        }
    }

    /// <summary>
    /// Like UpdateInGameGui, this skips the write while the money text is inactive, so it has to be
    /// called after the top menu is switched on.
    /// </summary>
    public void UpdateMenuTopUI()
    {
        if (guiTopMenu.moneyCounterText.IsActive())
        {
            guiTopMenu.moneyCounterText.text = RaldaraGameManager.refToThis.currentMoney.ToString();
        }
    }

    public void ShowContinueMenu() {
        guiContinueMenuScript.ShowContinueMenu();
    }

    /// <summary>
    /// Declining hides the menu and tells the manager to cancel; ContinueMenuContinuePlay below
    /// only hides the menu and does not notify the manager.
    /// </summary>
    public void ContinueMenuNotContinue() {
        guiContinueMenuScript.HideContinueMenu();
        RaldaraGameManager.refToThis.CancelContinue();
    }

    public void ContinueMenuContinuePlay() {
        guiContinueMenuScript.HideContinueMenu();
    }

    public void ContinueMenuContinueYesClick() {
        guiContinueMenuScript.HideContinueMenu();
        RaldaraGameManager.refToThis.ContinueGameplay();
    }

    /// <summary>
    /// The money and ad continue handlers do not hide the continue menu themselves.
    /// </summary>
    public void ContinueMenuContinueForMoneyClick()
    {
        RaldaraGameManager.refToThis.ContinueGameplayForMoney();
    }

    public void ContinueMenuContinueForAdClick()
    {
        RaldaraGameManager.refToThis.ContinueGameplayForAd();
    }

    /// <summary>
    /// The settings button stays hidden while the panel is open; HideSettingsMenu restores it.
    /// </summary>
    public void ShowSettingsMenu() {
        guiSettingsMenuScript.ShowMenu();
        guiTopMenu.settingsButton.SetActive(false);
    }

    public void HideSettingsMenu() {
        guiSettingsMenuScript.HideMenu();
        guiTopMenu.settingsButton.SetActive(true);
        // If settings was opened as the pause menu, closing it also unpauses the game and brings
        // back the pause button that OnGameplayPauseButtonClick hid.
        if (guiSettingsMenuScript.isInPauseMode) {
            RaldaraGameManager.refToThis.UnpauseGame();
            guiGameplayScript.guiPauseButton.SetActive(true);
        }
    }

    /// <summary>
    /// Only the 2D menu is hidden here. The 3D container stays active, but its player models are
    /// hidden. Passing MainMenu tells BackFromCharacterSelectMenu to return to this screen.
    /// </summary>
    public void ShowCharacterSelectMenuFromMainScreen()
    {
        guiMainMenuScript.HideOnlyGUI();
        guiMainMenuScript.mainMenuContainer3D.PlayersContainer.gameObject.SetActive(false);
        guiCharacterSelectMenuScript.ShowMenu(RALDARA_GAME_STATE.MainMenu);
        guiTopMenu.settingsButton.SetActive(false);
        guiFreeGiftButtons.HideButtons();
    }

    /// <summary>
    /// The game over screen has the 3D container hidden, so it must be shown again before the
    /// player models are hidden. GameOver is stored as the return target.
    /// </summary>
    public void ShowCharacterSelectMenuFromGameOver()
    {
        guiGameOverScript.HideGameOver();
        guiMainMenuScript.Show3DContainer();
        guiMainMenuScript.mainMenuContainer3D.PlayersContainer.gameObject.SetActive(false);
        guiCharacterSelectMenuScript.ShowMenu(RALDARA_GAME_STATE.GameOver);
        guiTopMenu.settingsButton.SetActive(false);
        guiFreeGiftButtons.HideButtons();
    }

    /// <summary>
    /// Runs after a daily reward unlocks a hero. It restores whichever of the main menu or the game
    /// over screen is still active in the hierarchy, and if both are active, both branches run.
    /// </summary>
    public void BackFromDailyRewardOnNewHeroUnlock()
    {
       
        guiMainMenuScript.mainMenuContainer3D.PlayersContainer.gameObject.SetActive(true);
        if (guiMainMenuScript.gameObject.activeInHierarchy)
        {
            guiMainMenuScript.ShowMenu();
            guiFreeGiftButtons.ShowButtons();
            RaldaraGameManager.refToThis.ChangeMainMenuDecorationsForSelectedHero();
        }
        if (guiGameOverScript.gameObject.activeInHierarchy)
        {
            guiGameOverScript.ShowGameOver();
            guiMainMenuScript.Hide3DContainer();
            guiFreeGiftButtons.ShowButtons();
        }
    }

    /// <summary>
    /// Undoes the show methods: the player models and the settings button come back, then
    /// menuToBack picks the screen to restore. A value other than MainMenu or GameOver restores
    /// neither screen.
    /// </summary>
    public void BackFromCharacterSelectMenu() {
        guiCharacterSelectMenuScript.HideMenu();
        guiTopMenu.settingsButton.SetActive(true);
        guiMainMenuScript.mainMenuContainer3D.PlayersContainer.gameObject.SetActive(true);
        if (guiCharacterSelectMenuScript.menuToBack == RALDARA_GAME_STATE.MainMenu) {
            guiMainMenuScript.ShowMenu();
            guiFreeGiftButtons.ShowButtons();
            RaldaraGameManager.refToThis.ChangeMainMenuDecorationsForSelectedHero();
        }
        if (guiCharacterSelectMenuScript.menuToBack == RALDARA_GAME_STATE.GameOver) {
            guiGameOverScript.ShowGameOver();
            guiMainMenuScript.Hide3DContainer();
            guiFreeGiftButtons.ShowButtons();
        }
    }

    /// <summary>
    /// The tutorial script hides step 1 itself; step 2 switches off the whole tutorial object.
    /// </summary>
    public void HideTutorialStep1() {
        guiGameplayScript.guiTutorialScript.HideFirstTutorial();
    }

    public void HideTutorialStep2() {
        guiGameplayScript.guiTutorialScript.gameObject.SetActive(false);
    }

    /// <summary>
    /// The object is activated before ShowTutorial is called, so the call runs on an active object.
    /// </summary>
    public void ShowTutorial() {
        guiGameplayScript.guiTutorialScript.gameObject.SetActive(true);
        guiGameplayScript.guiTutorialScript.ShowTutorial();
    }

    /// <summary>
    /// The manager is notified first. The pause menu and button swap happen only when
    /// useDevPauseMode is false; in dev pause mode no menu appears and the pause button stays
    /// visible.
    /// </summary>
    public void OnGameplayPauseButtonClick() {
        RaldaraGameManager.refToThis.OnGameplayPauseClick();
        if (!RaldaraGameManager.refToThis.useDevPauseMode) {
            guiSettingsMenuScript.ShowPauseMenu();
            guiGameplayScript.guiPauseButton.SetActive(false);
        }
    }

    public void ShowGuiFreeGiftMenu()
    {
        guiFreeGiftMenu.ShowMenu();
    }

    public void HideGuiFreeGiftMenu()
    {
        guiFreeGiftMenu.HideMenu();
    }

    /// <summary>
    /// Requests a rewarded ad tagged FreeGiftCoins; this handler grants no coins itself.
    /// </summary>
    public void OnFreeGiftRewardClick()
    {
        RaldaraGameManager.refToThis.ShowRewardedAdd(RALDARA_REWARD_TYPE.FreeGiftCoins);
    }

    public void OnLeaderboardButtonClick() {        
        RaldaraGameManager.refToThis.socialEngine.ShowLeaderboardUI();
    }

    /// <summary>
    /// OnOpenBuyMoreMoneyClick and OpenBuyMoreMoneyMenu do the same thing.
    /// </summary>
    public void OnOpenBuyMoreMoneyClick()
    {
        guiBuyMoreMoneyMenu.ShowMenu();
    }

    public void OpenBuyMoreMoneyMenu()
    {
        guiBuyMoreMoneyMenu.ShowMenu();
    }

    public void OnBackFromMoreMoneyMenuClick()
    {
        guiBuyMoreMoneyMenu.HideMenu();
    }

    public void OnRemoveAdsBuyClick()
    {
        RaldaraGameManager.refToThis.iapManager.BuyNoAdsAndFreeContinue();
    }

    public void ShowDailyRewardsMenu()
    {
        guiDailyRewardsMenu.ShowMenu();
    }

	public void OnSpecialOfferButtonClick()
	{
        guiSpecialOfferMenu.ShowMenu();
	}

	public void OnBackFromSpecialOfferClick()
	{
        guiSpecialOfferMenu.HideMenu();
	}

    /// <summary>
    /// The no-ads menu opens only after the all-characters product has loaded, because its ShowMenu
    /// writes that product's price into a button.
    /// </summary>
    public void OnNoAdsMenuShowClick()
    {
        if (RaldaraGameManager.refToThis.iapManager.wasAllCharactersProductLoaded)
            guiNoAdsMenu.ShowMenu();
    }

    public void OnBackFromNoAdsMenuClick()
    {
        guiNoAdsMenu.HideMenu();
    }
}
