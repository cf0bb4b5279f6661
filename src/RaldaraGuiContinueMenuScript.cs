/*
 * Continue screen shown after losing: it picks money and ads buttons or plain yes and no buttons
 * depending on ad status, then shows the score, the continue price and progress between the
 * current and next level, and runs a countdown bar. Update feeds frame time into the bar until
 * continueShowTimeInSeconds is reached; the bar is then filled and ContinueMenuNotContinue is
 * called on the controller. TimerRunningOn pauses or resumes the countdown without losing elapsed
 * time.
 */
using UnityEngine;
using TMPro;

public class RaldaraGuiContinueMenuScript : MonoBehaviour
{
    public TextMeshProUGUI currentScoreText;
    public TextMeshProUGUI continueForCoinsText;

    public RectTransform pinkBarRectTransform;
    public RectTransform pinkBarMaskRectTransform;

    public RectTransform levelProgressRectTransform;
    public RectTransform levelProgressMaskRectTransform;

    public TextMeshProUGUI level1CaptionText;
    public TextMeshProUGUI level2CaptionText;

    public TextMeshProUGUI levelPercentText;

    //level icon
    public RaldaraGuiContinueLevelImageContainer currentLevelImageContainer;
    public RaldaraGuiContinueLevelImageContainer nextLevelImageContainer;

    /// <summary>
    /// Seconds counted so far; ShowContinueMenu resets it to zero but TimerRunningOn does not, so a
    /// resumed timer carries on from where it stopped.
    /// </summary>
    private float currentPinkBarTime;

    /// <summary>
    /// Time.time of the last bar step; each Update adds the gap since then.
    /// </summary>
    private float startTime;
    private bool isTimerRunning;

    //buttons for ads and no ads versions
    [Header("Buttons for ads and no ads versions")]
    public GameObject buttonMoneyContinueGameObject;
    public GameObject buttonAdsContinueGameObject;

    public GameObject buttonYesContinueGameObject;
    public GameObject buttonNoContinueGameObject;

    public void ShowContinueMenu()
    {
        // When ads are not in play, the money and ads options are replaced by yes and no buttons.
        if ( RaldaraGameManager.refToThis.adsRemoved ||RaldaraGameManager.refToThis.dontUseAds || RaldaraGameManager.refToThis.isSubscriptionOn)
        {
            buttonMoneyContinueGameObject.SetActive(false);
            buttonAdsContinueGameObject.SetActive(false);

            buttonYesContinueGameObject.SetActive(true);
            buttonNoContinueGameObject.SetActive(true);
        }
        else
        {
            buttonMoneyContinueGameObject.SetActive(true);
            buttonAdsContinueGameObject.SetActive(true);

            buttonYesContinueGameObject.SetActive(false);
            buttonNoContinueGameObject.SetActive(false);
        }

        ResetPinkBar();

        currentScoreText.text = RaldaraGameManager.refToThis.currentScore.ToString();

        continueForCoinsText.text = RaldaraGameManager.refToThis.currentContinuePrice.ToString();
      
        gameObject.SetActive(true);

        currentPinkBarTime = 0.0f;

        RunPinkBarTimer();

        ShowLevelProgress();
    }

    public void HideContinueMenu()
    {
        isTimerRunning = false;
        gameObject.SetActive(false);
    }

    public void TimerRunningOn(bool isON)
    {
        isTimerRunning = isON;
        // Resetting startTime means the time spent paused is not added on resume.
        startTime = Time.time;
    }

    void RunPinkBarTimer()
    {
        startTime = Time.time;
        isTimerRunning = true;
    }

    void ShowLevelProgress()
    {
        int currentLevel = RaldaraGameManager.refToThis.CalculateCurrentGameLevel();

       
        int nextLevel = currentLevel + 1;

        // Fraction of the current level covered: for example, 1000 points per level, level 3 and a
        // score of 2450 give (2450 - 2000) / 1000 = 0.45; the float cast on the divisor prevents
        // integer division.
        float levelPercent = (RaldaraGameManager.refToThis.currentScore - ((currentLevel - 1) * RaldaraGameManager.refToThis.perLevelScoreAmount)) / (float)RaldaraGameManager.refToThis.perLevelScoreAmount;

        int levelPercentInt = (int)(levelPercent * 100.0f);

        level1CaptionText.text = "LVL " + currentLevel.ToString();
        level2CaptionText.text = "LVL " + nextLevel.ToString();

        levelPercentText.text = levelPercentInt.ToString() + "%";

        // The mask covers the unfilled part, which is 55% of the bar width for 0.45.
        levelProgressMaskRectTransform.sizeDelta = new Vector2((1.0f - levelPercent) * levelProgressRectTransform.sizeDelta.x, levelProgressMaskRectTransform.sizeDelta.y);

        currentLevelImageContainer.ShowLevelIcon(currentLevel);
        nextLevelImageContainer.ShowLevelIcon(nextLevel);

    }

    void ResetPinkBar()
    {
        pinkBarMaskRectTransform.sizeDelta = new Vector2(0.0f, pinkBarMaskRectTransform.sizeDelta.y);
    }

    void PinkBarStep(float value)
    {
        currentPinkBarTime += value;

        float percentOfTime = currentPinkBarTime / RaldaraGameManager.refToThis.continueShowTimeInSeconds ;

        // The mask grows from zero to the full bar width; for example, 2 of 5 seconds gives 40% of
        // the width.
        pinkBarMaskRectTransform.sizeDelta = new Vector2(percentOfTime * pinkBarRectTransform.sizeDelta.x, pinkBarMaskRectTransform.sizeDelta.y);

        if (currentPinkBarTime >=RaldaraGameManager.refToThis.continueShowTimeInSeconds)
        {
            //lose
            StopPinkBarTimer();
        }
    }

    void StopPinkBarTimer()
    {
        // Snaps the mask to full width so the bar ends complete even when the last step
        // overshoots.
        pinkBarMaskRectTransform.sizeDelta = new Vector2(pinkBarRectTransform.sizeDelta.x, pinkBarMaskRectTransform.sizeDelta.y);
        isTimerRunning = false;
        RaldaraGameManager.refToThis.guiController.ContinueMenuNotContinue();
    }

    void Update()
    {
        if (isTimerRunning)
        {
            // Passes only the time since the previous frame, so PinkBarStep accumulates rather
            // than recounting.
            PinkBarStep(Time.time - startTime);
            startTime = Time.time;
        }
    }
}
