/*
 * One level pack tile in the character select screen. Each time it is shown, it first checks
 * whether enough heroes are unlocked game-wide to unlock the pack. It then draws the locked or
 * unlocked look, the count of unlocked heroes in this pack and the pack title.
 */
using UnityEngine;
using TMPro;

public class RaldaraGuiCharacterSelectLevelBox : MonoBehaviour
{
    public int levelID;
    public RaldaraGuiContinueLevelImageContainer levelImageContainer;

    public bool isUnlocked;

    public GameObject lockedBackground;
    public GameObject unlockedBackground;

    public GameObject lockedIconGameObject;

    public TextMeshProUGUI charactersCounter;
    public TextMeshProUGUI packName;

    /// <summary>
    /// Threshold compared with the game-wide unlocked hero count, not with this pack's own heroes.
    /// </summary>
    public int numOfCharactersToUnlock = 3;

    public RaldaraGuiCharacterSelectHeroContainer[] heroContainersArray;

    private void OnEnable()
    {
        ShowLevelBox();
    }

    public void ShowLevelBox()
    {
        levelImageContainer.ShowLevelIcon(levelID + 1);

        CheckLevelPackUnlock();


        if (isUnlocked || RaldaraGameManager.refToThis.isSubscriptionOn)
        {
            lockedBackground.SetActive(false);
            unlockedBackground.SetActive(true);
            lockedIconGameObject.SetActive(false);
        }
        else
        {
            lockedBackground.SetActive(true);
            unlockedBackground.SetActive(false);
            lockedIconGameObject.SetActive(true);
        }

        // For example, two of four heroes unlocked gives "2/4"; with a subscription on, every hero
        // counts and it reads "4/4".
        charactersCounter.text = CountUnlockedHeroes().ToString() + "/" + heroContainersArray.Length.ToString();
        // A levelID of 2 gives "LEVEL 03".
        packName.text = "LEVEL 0" + (levelID + 1);
    }

    public int CountUnlockedHeroes()
    {
        int returnInt = 0;

        for (int i = 0; i < heroContainersArray.Length; i++)
        {
            if (heroContainersArray[i].heroDefinition.isUnlocked || RaldaraGameManager.refToThis.isSubscriptionOn)
            {
                returnInt++;
            }
        }

        return returnInt;
    }

    public void CheckLevelPackUnlock()
    {
        // Unlocks only once; the nested ShowLevelBox re-enters this method but returns at once
        // because isUnlocked is now true.
        if (!isUnlocked && RaldaraGameManager.refToThis.CountUnlockedHeroes() >= numOfCharactersToUnlock)
        {
            isUnlocked = true;
            RaldaraGameManager.refToThis.socialEngine.CheckAchievementsOnLevelPackUnlock(levelID + 1);
            ShowLevelBox();
        }
    }
}
