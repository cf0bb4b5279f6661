/*
 * Panel shown in place of the hero scroll when a level pack is still locked: it previews that
 * pack's heroes, shows progress toward the unlock threshold, and offers the all-characters product
 * once its store data has loaded.
 */
using UnityEngine;
using TMPro;

public class RaldaraGuiCharacterSelectMenuLockedLevelDetailsView : MonoBehaviour
{
    public GameObject[] heroesViewArray;
    public TextMeshProUGUI toUnlockCounter;

    public GameObject specialOfferGameObject;
    public TextMeshProUGUI specialOferBuyText;

    private RaldaraGuiCharacterSelectLevelBox currentLevelBox;

    public void ShowView(RaldaraGuiCharacterSelectLevelBox newCurrentLevelBox)
    {
        currentLevelBox = newCurrentLevelBox;
        ShowCurrentHeroesView();
        ShowToUnlockCounter();

        if (RaldaraGameManager.refToThis.iapManager.wasAllCharactersProductLoaded)
        {
            specialOferBuyText.text = RaldaraGameManager.refToThis.iapManager.allCharactersProductPrice;
            specialOfferGameObject.SetActive(true);
        }
        else
        {
            specialOfferGameObject.SetActive(false);
        }

        gameObject.SetActive(true);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }

    void ShowCurrentHeroesView()
    {
        for (int i = 0; i < heroesViewArray.Length; i++) {
            // heroesViewArray is indexed by levelID, so only the preview for the current pack
            // stays active.
            if (i == currentLevelBox.levelID)
            {
                heroesViewArray[i].SetActive(true);
            }
            else
            {
                heroesViewArray[i].SetActive(false);
            }
        }
    }

    void ShowToUnlockCounter()
    {
        // Counts heroes unlocked game-wide against the pack's threshold; for example, one unlocked
        // with three needed reads "1/3".
        toUnlockCounter.text = RaldaraGameManager.refToThis.CountUnlockedHeroes().ToString() + "/" + currentLevelBox.numOfCharactersToUnlock.ToString();
    }
}
