/*
 * Shows one hero slot as unlocked or locked on start and whenever ShowContainer is called again; a
 * hero counts as unlocked when all heroes are unlocked, when the hero itself is, or when a
 * subscription is on.
 */
using UnityEngine;

public class RaldaraGuiCharacterSelectHeroContainer : MonoBehaviour
{
    public RaldaraHeroDefinition heroDefinition;
    public GameObject unlockedGameObject;
    public GameObject lockedGameObject;

    private void Start()
    {
        ShowContainer();
    }

    public void ShowContainer()
    {
        // Without a game manager instance the slot keeps its current state.
        if(RaldaraGameManager.refToThis != null)
        {
            if(RaldaraGameManager.refToThis.allHeroesUnlocked)
            {
                unlockedGameObject.SetActive(true);
                lockedGameObject.SetActive(false);

            }else if (heroDefinition.isUnlocked || RaldaraGameManager.refToThis.isSubscriptionOn)
            {
                unlockedGameObject.SetActive(true);
                lockedGameObject.SetActive(false);

            }else
            {
                unlockedGameObject.SetActive(false);
                lockedGameObject.SetActive(true);
            }

        }
    }
}
