/*
 * Drives the character select screen through two layers of scroll snaps: one panel per level pack,
 * and for each pack a hero scroll snap held by the pack engine and indexed by level ID. ShowMenu
 * jumps both layers to the selected hero's start level and hero. ShowCurrentSelectedGameLevel
 * shows the targeted pack's heroes, or a locked-pack view if the pack is locked.
 * OnSelectButtonClick picks, buys or ignores the targeted hero, and after a purchase it redraws
 * the hero slot, the button and every level box, because the new unlock can open packs.
 */
using UnityEngine;
using DanielLochner.Assets.SimpleScrollSnap;
using TMPro;

public class RaldaraGuiCharacterSelectMenu : MonoBehaviour
{
    public RaldaraGuiCharacterSelectHeroPackBoxContainersEngine heroPackBoxContainersEngine;
    public TextMeshProUGUI selectedCharacterName;
    public RaldaraGuiCharacterSelectSelectHeroButton selectHeroButton;

    public SimpleScrollSnap levelBoxesScrollSnap;
    public RaldaraGuiCharacterSelectLevelBox[] levelBoxesArray;

    public GameObject leftArrowGameObject;
    public GameObject rightArrowGameObject;

    public RaldaraGuiCharacterSelectMenuLockedLevelDetailsView lockedLevelDetailsView;

    public RaldaraWindowConffetiScript conffetiScript;

    /// <summary>
    /// Hero slot at the target panel of the selected hero scroll snap, refreshed on each select
    /// click and on each hero info redraw.
    /// </summary>
    private RaldaraGuiCharacterSelectHeroContainer selectedHeroContainer;

    private RaldaraGuiCharacterSelectLevelBox selectedLevelBox;

    public RALDARA_GAME_STATE menuToBack = RALDARA_GAME_STATE.MainMenu;

    public void ShowMenu(RALDARA_GAME_STATE menuToBackRefName)
    {
        menuToBack = menuToBackRefName;

        gameObject.SetActive(true);

        // startLevelID serves both as the level panel index and as the index into
        // scrollSnapsArray, so the two must line up by level ID.
        levelBoxesScrollSnap.GoToPanel(RaldaraGameManager.refToThis.selectedHeroDefinition.startLevelID);
        
        int foundHeroDefinitionPanelID = FindPanelIDForHeroDefinition(RaldaraGameManager.refToThis.selectedHeroDefinition, RaldaraGameManager.refToThis.selectedHeroDefinition.startLevelID);

        // A result of -1 means the hero is not among that pack's panels, in which case the hero
        // scroll stays where it was.
        if (foundHeroDefinitionPanelID != -1)
        {
            heroPackBoxContainersEngine.scrollSnapsArray[RaldaraGameManager.refToThis.selectedHeroDefinition.startLevelID].GoToPanel(foundHeroDefinitionPanelID);
        }
    }

    public void HideMenu()
    {
        gameObject.SetActive(false);

        conffetiScript.gameObject.SetActive(true);
    }

    /// <summary>
    /// Scans every panel and keeps the last match; each panel must carry a
    /// RaldaraGuiCharacterSelectHeroContainer, since the component is read without a null check.
    /// </summary>
    int FindPanelIDForHeroDefinition(RaldaraHeroDefinition targetHeroDefinition, int scrollPackID)
    {
        int returnInt = -1;

        for(int i = 0; i < heroPackBoxContainersEngine.scrollSnapsArray[scrollPackID].Panels.Length; i++)
        {
            if (targetHeroDefinition == heroPackBoxContainersEngine.scrollSnapsArray[scrollPackID].Panels[i].GetComponent<RaldaraGuiCharacterSelectHeroContainer>().heroDefinition)
            {
                returnInt = i;
            }
        }

        return returnInt;
    }

    public void OnLeftArrowClick()
    {
        // Requires a selected hero scroll snap; the locked-pack path clears it but also hides both
        // arrows.
        heroPackBoxContainersEngine.selectedScrollSnap.GoToPreviousPanel();
    }

    public void OnRightArrowClick()
    {
        heroPackBoxContainersEngine.selectedScrollSnap.GoToNextPanel();
    }
 
    public void OnSelectButtonClick()
    {
        selectedHeroContainer = heroPackBoxContainersEngine.selectedScrollSnap.Panels[heroPackBoxContainersEngine.selectedScrollSnap.TargetPanel].GetComponent<RaldaraGuiCharacterSelectHeroContainer>();

        if (RaldaraGameManager.refToThis.allHeroesUnlocked)
        {
            RaldaraGameManager.refToThis.ChangeCurrentHero(selectedHeroContainer.heroDefinition, true);
            RaldaraGameManager.refToThis.guiController.BackFromCharacterSelectMenu(); 
        }
        else
        {
            if (selectedHeroContainer.heroDefinition.isUnlocked || RaldaraGameManager.refToThis.isSubscriptionOn)
            {
                RaldaraGameManager.refToThis.ChangeCurrentHero(selectedHeroContainer.heroDefinition, true);
                RaldaraGameManager.refToThis.guiController.BackFromCharacterSelectMenu();
            }
            else
            {
                // Locked daily-reward heroes fall through every branch, so clicking them does
                // nothing here.
                if (!selectedHeroContainer.heroDefinition.unlockDailyReward) { 
                if (RaldaraGameManager.refToThis.TryUnlockHeroForMoney(selectedHeroContainer.heroDefinition))
                    {
                        if (selectedHeroContainer.heroDefinition.unlockForFacebook)
                        {
                            OpenFacebookURL();
                            // Invoke looks the method up by name, so this string must match
                            // ShowSelectedButtonAndInfo; the redraw runs one second after the page
                            // opens.
                            Invoke("ShowSelectedButtonAndInfo", 1.0f);
                        }
                        else
                        {
                            ShowSelectedButtonAndInfo();
                        }
                        // Saves right after a successful purchase, independent of the delayed
                        // redraw.
                        RaldaraGameManager.refToThis.dataEngine.SaveGameData();
                        conffetiScript.StartEmitConfetti();
                        conffetiScript.gameObject.SetActive(true);

                    }
                    else
                    {
                        // A failed purchase sends the player to the coin shop.
                        RaldaraGameManager.refToThis.guiController.OpenBuyMoreMoneyMenu();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Redraws everything a new unlock affects: the hero name and button, the hero slot's lock
    /// state, and all level boxes, whose unlock check may now pass.
    /// </summary>
    public void ShowSelectedButtonAndInfo()
    {
        ShowSelectedHeroInfo();
        selectHeroButton.ShowButton(selectedHeroContainer.heroDefinition);
        selectedHeroContainer.ShowContainer();

        selectedLevelBox = levelBoxesScrollSnap.Panels[levelBoxesScrollSnap.TargetPanel].GetComponent<RaldaraGuiCharacterSelectLevelBox>();

        UpdateAllLevelBoxes();
    }

    public void UpdateAllLevelBoxes()
    {
        for(int i = 0; i < levelBoxesArray.Length; i++)
        {
            levelBoxesArray[i].ShowLevelBox();
        }
    }

    public void OpenFacebookURL()
    {
        string facebookURL = "https://www.facebook.com/ExampleGamePage/";
        Application.OpenURL(facebookURL);
    }

    public void ShowSelectedHeroInfo()
    {
        selectedHeroContainer = heroPackBoxContainersEngine.selectedScrollSnap.Panels[heroPackBoxContainersEngine.selectedScrollSnap.TargetPanel].GetComponent<RaldaraGuiCharacterSelectHeroContainer>();

        selectedCharacterName.text = selectedHeroContainer.heroDefinition.heroName;
        selectedCharacterName.gameObject.SetActive(true);
        selectHeroButton.gameObject.SetActive(true);

        // Both branches draw the button; for locked heroes, the price text is swapped for the like
        // icon when unlockForFacebook is set.
        if (selectedHeroContainer.heroDefinition.isUnlocked || RaldaraGameManager.refToThis.isSubscriptionOn)
        {
            selectHeroButton.ShowButton(selectedHeroContainer.heroDefinition);
        }
        else
        {
            selectHeroButton.ShowButton(selectedHeroContainer.heroDefinition);
            if (selectedHeroContainer.heroDefinition.unlockForFacebook)
            {
                selectHeroButton.priceText.gameObject.SetActive(false);
                selectHeroButton.facebookLikeIconGameObject.SetActive(true);
            }
            else
            {
                selectHeroButton.priceText.gameObject.SetActive(true);
                selectHeroButton.facebookLikeIconGameObject.SetActive(false);
            }
           
        }

        UpdateDownArrowButtons();
    }

    public void UpdateDownArrowButtons()
    {
        // The left arrow hides on the first hero panel and the right arrow on the last, so a pack
        // with one hero hides both.
        if (heroPackBoxContainersEngine.selectedScrollSnap.TargetPanel == 0) {
            leftArrowGameObject.SetActive(false);
        } else {
            leftArrowGameObject.SetActive(true);
        }

        if (heroPackBoxContainersEngine.selectedScrollSnap.TargetPanel == heroPackBoxContainersEngine.selectedScrollSnap.Panels.Length - 1)
        {
            rightArrowGameObject.SetActive(false);
        }
        else
        {
            rightArrowGameObject.SetActive(true);
        }
    }

    public void ShowCurrentSelectedGameLevel()
    {
        // Unlock is rechecked here so that a pack that has crossed its threshold opens as soon as
        // it is scrolled to.
        selectedLevelBox = levelBoxesScrollSnap.Panels[levelBoxesScrollSnap.TargetPanel].GetComponent<RaldaraGuiCharacterSelectLevelBox>();

        if (!selectedLevelBox.isUnlocked)
        {
            selectedLevelBox.CheckLevelPackUnlock();
        }

        if (selectedLevelBox.isUnlocked || RaldaraGameManager.refToThis.isSubscriptionOn)
        {
            RaldaraGameManager.refToThis.ChangeCurrentStartLevel(selectedLevelBox.levelID);

            // Shows this pack's hero scroll before ShowSelectedHeroInfo, which reads the hero from
            // the selected snap.
            heroPackBoxContainersEngine.ChangeSelectedScrollSnap(selectedLevelBox.levelID);

            ShowSelectedHeroInfo();

            lockedLevelDetailsView.gameObject.SetActive(false);

            selectHeroButton.gameObject.SetActive(true);
        }
        else
        {
            // The start level is set even for a locked pack, the same as in the unlocked branch.
            RaldaraGameManager.refToThis.ChangeCurrentStartLevel(selectedLevelBox.levelID);

            // turn off scrollsnaps
            heroPackBoxContainersEngine.HideAllScrollSnaps();

            lockedLevelDetailsView.ShowView(selectedLevelBox);

            // Hides the name, the button and both arrows, since no hero snap is selected while the
            // pack is locked.
            selectedCharacterName.gameObject.SetActive(false);
            selectHeroButton.gameObject.SetActive(false);
            leftArrowGameObject.SetActive(false);
            rightArrowGameObject.SetActive(false);
        }
    }
}
