/*
 * Runs a repeating free-gift countdown. RunFreeGiftEngine sets the first target time only once.
 * While the gift buttons are visible, Update either refreshes the countdown or switches to the
 * ready button. Claiming a gift calls OnGetFreeGiftRestartTimer, which picks the next interval.
 * Target times are saved as UTC FileTime longs through the data engine. LoadTimerFromDataEngine
 * restores a target and marks the engine as set, so the next run keeps the restored time instead
 * of starting a new one.
 */
using UnityEngine;

public class RaldaraFreeGiftsEngine : MonoBehaviour
{
    public bool wasEngineSet;
    public bool isTimerRunning;
    private System.DateTime timerTargetDate;
    private System.DateTime currentTimerTime;
    private System.TimeSpan timeDifference;
    public int[] freeGiftsArray;
    public int[] freeGiftsTimesInSeconds;
    private int currentPrize;
    private int currentTimer;

    /// <summary>
    /// Returns false until a target time exists, whether from a first run or from a load.
    /// </summary>
    public bool IsFreeGiftReady()
    {
        if (!wasEngineSet)
        {
            return false;
        }

        if (timerTargetDate < System.DateTime.UtcNow)
        {
            Debug.Log("free gift ready");
            return true;
        }

        return false;
    }

    public void ShowFreeGiftMenu()
    {
        RaldaraGameManager.refToThis.guiController.ShowGuiFreeGiftMenu();
    }

    /// <summary>
    /// Hands out prizes round-robin: with three entries, successive calls return indexes 0, 1, 2,
    /// 0.
    /// </summary>
    public int GetCurrentFreeGift()
    {
        int prizeToReturn = freeGiftsArray[currentPrize];
        currentPrize++;

        if (currentPrize >= freeGiftsArray.Length)
        {
            currentPrize = 0;
        }

        return prizeToReturn;
    }

    public void RunFreeGiftEngine()
    {
        Debug.Log("Run engine RunFreeGiftEngine() wasEngineSet = " + wasEngineSet);

        if (!wasEngineSet)
        {
            timerTargetDate = System.DateTime.UtcNow.AddSeconds(freeGiftsTimesInSeconds[currentTimer]);
            SaveNewTimerToDataEngine();
            wasEngineSet = true;
        }

        isTimerRunning = true;
    }

    public void ShowCurrentFreeGiftTime()
    {
        currentTimerTime = System.DateTime.UtcNow;
        timeDifference = timerTargetDate - currentTimerTime;

        RaldaraGameManager.refToThis.guiController.guiFreeGiftButtons.ShowNotReadyButton(timeDifference.Hours, timeDifference.Minutes, timeDifference.Seconds);
    }

    void Update()
    {
        // isTimerRunning is cleared once the gift is ready, so the ready button is shown once and
        // left alone until the timer restarts.
        if (RaldaraGameManager.refToThis.guiController.guiFreeGiftButtons.gameObject.activeInHierarchy && isTimerRunning)
        {
            if (IsFreeGiftReady())
            {
                isTimerRunning = false;
                RaldaraGameManager.refToThis.guiController.guiFreeGiftButtons.ShowReadyButton();
            }
            else
            {
                ShowCurrentFreeGiftTime();
            }
        }
    }

    public void OnGetFreeGiftRestartTimer()
    {
        // Interval 0 is used only before the first restart. After that the index cycles over 1 to
        // Length-2; with four intervals the sequence is 0, 1, 2, 1, 2.
        if (currentTimer < freeGiftsTimesInSeconds.Length - 2)
        {
            currentTimer++;
        }
        else
        {
            currentTimer = 1;
        }

        timerTargetDate = System.DateTime.UtcNow.AddSeconds(freeGiftsTimesInSeconds[currentTimer]);
        SaveNewTimerToDataEngine();
        isTimerRunning = true;
    }

    private void SaveNewTimerToDataEngine()
    {
        Debug.Log("Savilng time = " + timerTargetDate);
        RaldaraGameManager.refToThis.dataEngine.SaveFreeGiftTime(timerTargetDate.ToFileTimeUtc());
    }

    public void LoadTimerFromDataEngine(long loadedTimerLong)
    {
        timerTargetDate = System.DateTime.FromFileTimeUtc(loadedTimerLong);
        Debug.Log(timerTargetDate);
        wasEngineSet = true;
    }

}
