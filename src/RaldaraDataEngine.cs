/*
 * Persists the game manager's progress, settings, timers and hero unlocks through ObscuredPrefs
 * and restores them at load. Save methods read fields off the shared RaldaraGameManager.refToThis
 * instance and write each under a fixed short key. LoadGameData reads each key back and pushes the
 * value into the manager and its engines: free gifts, daily rewards, language, heroes and GUI.
 * Each key is either guarded by HasKey or merged with the current value, so a missing key leaves
 * the manager's existing value in place. Hero unlock flags travel as one delimited string, built
 * by SaveUnlockedHeroes and parsed by LoadUnlockedHeroes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class RaldaraDataEngine : MonoBehaviour
{
    /// <summary>
    /// These key strings are the stored identity of each value. Changing one leaves data saved
    /// under the old key unread on the next load.
    /// </summary>
    private string keyBestScore = "kbs1";
    private string keyCurrentMoney = "kcm0";
    private string keyCurrentTimberLetter = "kct0";
    private string keyUnlockedHeroes = "kuc5";
    private string keySelectedHero = "ksh1";
    private string keyMusicOn = "kmo0";
    private string keySFXOn = "kso0";
    private string keyTwoButtonsControl = "ktbc0";
    private string keyRemAds = "kra1";
    private string keyFreeGiftTime = "kfgt1";
    private string keyDailyRewardTime = "kdrt8";
    private string keyCurrentDay = "kcd1";
    private string keyCurrentStartDay = "kcsd1";
    private string keyCurrentLanguageId = "kcli0";
    private string keyRuns = "kr0";
    private string keyTotalPlays = "ktpl0";
    private string keyBestLevel = "kble0";
    private string keyTotalTimberMode = "kttm0";
    private string keyIsSubscriptionOn = "kiso2";
    private string keyGDPROK = "kgdprok0";

    /// <summary>
    /// Scratch buffer shared by the hero save and load methods; nothing relies on what it holds
    /// between calls.
    /// </summary>
    private string heroesUnlockedStateString;

    /// <summary>
    /// Writes score, money, letters and the timber-mode total, then the hero unlock string.
    /// Settings and timers are saved by their own methods.
    /// </summary>
    public void SaveGameData()
    {
        ObscuredPrefs.SetInt(keyBestScore, RaldaraGameManager.refToThis.currentBestScore);
        ObscuredPrefs.SetInt(keyCurrentMoney, RaldaraGameManager.refToThis.currentMoney);
        ObscuredPrefs.SetInt(keyCurrentTimberLetter, RaldaraGameManager.refToThis.currentCollectedLetter);
        ObscuredPrefs.SetInt(keyTotalTimberMode, RaldaraGameManager.refToThis.totalTimberMode);
        SaveUnlockedHeroes();
    }

    public void SaveGameSettings()
    {
        ObscuredPrefs.SetBool(keyMusicOn, RaldaraGameManager.refToThis.settingIsMusicOn);
        ObscuredPrefs.SetBool(keySFXOn, RaldaraGameManager.refToThis.settingIsSFXOn);
        ObscuredPrefs.SetBool(keyTwoButtonsControl, RaldaraGameManager.refToThis.settingUseTwoButton);
        // The removed-ads flag is written only when true, so once true is stored, a later false in
        // memory never overwrites it.
        if (RaldaraGameManager.refToThis.adsRemoved)
        {
            ObscuredPrefs.SetBool(keyRemAds, RaldaraGameManager.refToThis.adsRemoved);
        }
    
        // The language is stored as its index in the language list and read back through
        // SetLanguageFromSaveData.
        ObscuredPrefs.SetInt(keyCurrentLanguageId, RaldaraGameManager.refToThis.languageEngine.currentLanguage);

    }

    public void SaveFreeGiftTime(long freeGiftTimeToSave)
    {
        ObscuredPrefs.SetLong(keyFreeGiftTime, freeGiftTimeToSave);
    }

    /// <summary>
    /// All three values are saved together because LoadGameData restores the two day counters only
    /// when the time key exists.
    /// </summary>
    public void SaveDailyRewardTime(long dailyRewardTimeToSave, int currentDay, int currentStartDay)
    {
        ObscuredPrefs.SetLong(keyDailyRewardTime, dailyRewardTimeToSave);
        ObscuredPrefs.SetInt(keyCurrentDay, currentDay);
        ObscuredPrefs.SetInt(keyCurrentStartDay, currentStartDay);
        Debug.Log("saved keyDailyRewardTime = " + dailyRewardTimeToSave);
    }

    public void SaveSelectedHeroID(int heroID)
    {
        ObscuredPrefs.SetInt(keySelectedHero, heroID);
    }

    public void SaveCurrentRunsNum(int runsNum)
    {
        ObscuredPrefs.SetInt(keyRuns, runsNum);
    }

    public void SaveCurrentTotalPlays(int playsNum)
    {
        ObscuredPrefs.SetInt(keyTotalPlays, playsNum);
    }

    public void SaveCurrentBestLevel(int bestLevel)
    {
        ObscuredPrefs.SetInt(keyBestLevel, bestLevel);
    }

    public void SaveIsSubscriptionOn(bool isSubscriptionOn)
    {
        ObscuredPrefs.SetBool(keyIsSubscriptionOn, isSubscriptionOn);
    }

    public void SaveGDPROK(bool isGDPROK)
    {
        ObscuredPrefs.SetBool(keyGDPROK, isGDPROK);
    }

    /// <summary>
    /// Restores saved state into the manager, which must already exist together with the engines
    /// and GUI objects it references. The subscription flag is loaded before the selected hero
    /// because the start-level check reads it.
    /// </summary>
    public void LoadGameData()
    {
        // Best score, money and letters are merged by keeping the larger of the in-memory and
        // stored values. For example, in-memory 50 and stored 30 keeps 50, while stored 80
        // replaces it.
        ObscuredInt loadedBestScore = ObscuredPrefs.GetInt(keyBestScore);

        if (RaldaraGameManager.refToThis.currentBestScore < loadedBestScore)
        {
            RaldaraGameManager.refToThis.currentBestScore = loadedBestScore;
        }

        ObscuredInt loadedCurrentMoney = ObscuredPrefs.GetInt(keyCurrentMoney);

        if (RaldaraGameManager.refToThis.currentMoney < loadedCurrentMoney)
        {
            RaldaraGameManager.refToThis.currentMoney = loadedCurrentMoney;
        }

        ObscuredInt loadedCurrentTimberLetter = ObscuredPrefs.GetInt(keyCurrentTimberLetter);
        Debug.Log("loaded loadedCurrentTimberLetter = " + loadedCurrentTimberLetter);
        if (RaldaraGameManager.refToThis.currentCollectedLetter < loadedCurrentTimberLetter)
        {
            RaldaraGameManager.refToThis.currentCollectedLetter = loadedCurrentTimberLetter;
        }

        // Stored unlocks are applied on top of the in-memory flags rather than replacing them.
        if (ObscuredPrefs.HasKey(keyUnlockedHeroes))
        {
            LoadUnlockedHeroes();
        }

        if (ObscuredPrefs.HasKey(keyMusicOn))
        {
            RaldaraGameManager.refToThis.settingIsMusicOn = ObscuredPrefs.GetBool(keyMusicOn);
        }

        if (ObscuredPrefs.HasKey(keySFXOn))
        {
            RaldaraGameManager.refToThis.settingIsSFXOn = ObscuredPrefs.GetBool(keySFXOn);
        }

        if (ObscuredPrefs.HasKey(keyTwoButtonsControl))
        {
            RaldaraGameManager.refToThis.settingUseTwoButton = ObscuredPrefs.GetBool(keyTwoButtonsControl);
        }


        if (ObscuredPrefs.HasKey(keyRemAds))
        {
            RaldaraGameManager.refToThis.adsRemoved = ObscuredPrefs.GetBool(keyRemAds);
        }

        if (ObscuredPrefs.HasKey(keyFreeGiftTime))
        {
            RaldaraGameManager.refToThis.freeGiftsEngine.LoadTimerFromDataEngine(ObscuredPrefs.GetLong(keyFreeGiftTime));
        }

        if (ObscuredPrefs.HasKey(keyDailyRewardTime))
        {
            RaldaraGameManager.refToThis.dailyRewardsEngine.LoadTargetTimeFromDataEngine(ObscuredPrefs.GetLong(keyDailyRewardTime));
            RaldaraGameManager.refToThis.guiController.guiDailyRewardsMenu.currentDay = ObscuredPrefs.GetInt(keyCurrentDay);
            RaldaraGameManager.refToThis.guiController.guiDailyRewardsMenu.currentStartDay = ObscuredPrefs.GetInt(keyCurrentStartDay);
        }

        if (ObscuredPrefs.HasKey(keyCurrentLanguageId))
        {
            RaldaraGameManager.refToThis.languageEngine.SetLanguageFromSaveData(ObscuredPrefs.GetInt(keyCurrentLanguageId));
        }

        if (ObscuredPrefs.HasKey(keyRuns))
        {
            RaldaraGameManager.refToThis.runs = ObscuredPrefs.GetInt(keyRuns);
        }

        if (ObscuredPrefs.HasKey(keyTotalPlays))
        {
            RaldaraGameManager.refToThis.totalPlays = ObscuredPrefs.GetInt(keyTotalPlays);
        }

        if (ObscuredPrefs.HasKey(keyBestLevel))
        {
            RaldaraGameManager.refToThis.bestLevel = ObscuredPrefs.GetInt(keyBestLevel);
        }

        if (ObscuredPrefs.HasKey(keyTotalTimberMode))
        {
            RaldaraGameManager.refToThis.totalTimberMode = ObscuredPrefs.GetInt(keyTotalTimberMode);
        }


        if (ObscuredPrefs.HasKey(keyIsSubscriptionOn))
        {
            RaldaraGameManager.refToThis.isSubscriptionOn = ObscuredPrefs.GetBool(keyIsSubscriptionOn);
        }

        // The stored id is used directly as an index into HeroesDefinitionsArray, so it must lie
        // within that array. The hero is always made current, but its start level is applied only
        // when it is unlocked, a subscription is on or all heroes are unlocked.
        if (ObscuredPrefs.HasKey(keySelectedHero))
        {
            int selectedHeroId = ObscuredPrefs.GetInt(keySelectedHero);

            RaldaraGameManager.refToThis.ChangeCurrentHero(RaldaraGameManager.refToThis.heroEngine.HeroesDefinitionsArray[selectedHeroId], false);

            if (RaldaraGameManager.refToThis.heroEngine.HeroesDefinitionsArray[selectedHeroId].isUnlocked || RaldaraGameManager.refToThis.isSubscriptionOn || RaldaraGameManager.refToThis.allHeroesUnlocked)
            {
                RaldaraGameManager.refToThis.ChangeCurrentStartLevel(RaldaraGameManager.refToThis.heroEngine.HeroesDefinitionsArray[selectedHeroId].startLevelID);
            }
        }

        if (ObscuredPrefs.HasKey(keyGDPROK))
        {
            RaldaraGameManager.refToThis.wasGDPROK = ObscuredPrefs.GetBool(keyGDPROK);
        }

    }

    /// <summary>
    /// Builds one character per hero in array order, "1" for unlocked and "0" for locked, separated
    /// by "I". Three heroes that are unlocked, locked and unlocked give "1I0I1".
    /// </summary>
    private void SaveUnlockedHeroes()
    {
        heroesUnlockedStateString = "";

        for (int i = 0; i < RaldaraGameManager.refToThis.heroEngine.HeroesDefinitionsArray.Length; i++)
        {
            if (i > 0)
            {
                heroesUnlockedStateString += "I";
            }

            if (RaldaraGameManager.refToThis.heroEngine.HeroesDefinitionsArray[i].isUnlocked)
            {
                heroesUnlockedStateString += "1";
            }
            else
            {
                heroesUnlockedStateString += "0";
            }
        }

        ObscuredPrefs.SetString(keyUnlockedHeroes, heroesUnlockedStateString);
    }

    /// <summary>
    /// Splitting "1I0I1" yields "1", "0", "1" and unlocks heroes 0 and 2. Heroes past the stored
    /// entries, and entries other than "1", keep their current flag, so loading never locks a hero.
    /// </summary>
    private void LoadUnlockedHeroes()
    {
        heroesUnlockedStateString = ObscuredPrefs.GetString(keyUnlockedHeroes);
        string[] loadedHeroesUnlockedStatetesArray = heroesUnlockedStateString.Split('I');

        for (int i = 0; i < RaldaraGameManager.refToThis.heroEngine.HeroesDefinitionsArray.Length; i++)
        {
            if (i < loadedHeroesUnlockedStatetesArray.Length)
            {
                if (loadedHeroesUnlockedStatetesArray[i] == "1")
                {
                    RaldaraGameManager.refToThis.heroEngine.HeroesDefinitionsArray[i].isUnlocked = true;
                }
            }
        }
    }
}
