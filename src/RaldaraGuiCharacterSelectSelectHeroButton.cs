/*
 * Draws the select-hero button in exactly one of three states for a given hero: unlocked,
 * daily-reward locked, or locked with a coin price. The menu toggles facebookLikeIconGameObject
 * and the price text's visibility afterwards; this class only fills in the price.
 */
using UnityEngine;
using TMPro;

public class RaldaraGuiCharacterSelectSelectHeroButton : MonoBehaviour
{
    public GameObject unlockedContainerGameObject;
    public GameObject lockedContainerGameObject;
    public GameObject dailyRewardContainerGameObject;

    public TextMeshProUGUI priceText;

    public GameObject facebookLikeIconGameObject;

    public void ShowButton(RaldaraHeroDefinition targetHeroDefinition)
    {
        //check if unlocked
        if (targetHeroDefinition.isUnlocked || RaldaraGameManager.refToThis.allHeroesUnlocked || RaldaraGameManager.refToThis.isSubscriptionOn)
        {
            // Global unlocks (all heroes or a subscription) override the hero's own flags, so a
            // daily-reward hero also shows as unlocked.
            unlockedContainerGameObject.SetActive(true);
            lockedContainerGameObject.SetActive(false);
            dailyRewardContainerGameObject.SetActive(false);
        }
        else
        {
            //not unlocked
            if (targetHeroDefinition.unlockDailyReward)
            {
                // daily reward
                unlockedContainerGameObject.SetActive(false);
                lockedContainerGameObject.SetActive(false);
                dailyRewardContainerGameObject.SetActive(true);
            }
            else
            {
                //normal lock 
                unlockedContainerGameObject.SetActive(false);
                lockedContainerGameObject.SetActive(true);
                dailyRewardContainerGameObject.SetActive(false);
                // The TextMeshPro sprite tag places the coin icon after the number, so a price of
                // 500 shows 500 followed by the icon.
                priceText.text = targetHeroDefinition.heroPrice.ToString() + " <sprite=\"gui_coin_icon_v2\" index=0>";
            }
        }
    }
}
