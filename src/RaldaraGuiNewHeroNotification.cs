/*
 * Shows itself when at least one locked hero costs strictly less than the current money, and hides
 * otherwise. A price equal to the money does not count, so 500 coins with a 500 price keeps it
 * hidden.
 */
using UnityEngine;

public class RaldaraGuiNewHeroNotification : MonoBehaviour {
    public void CheckNewHeroUnlock()
    {
        bool showNotification = false;
        // The loop does not stop at the first match; a single match is enough to show the
        // notification.
        for (int i = 0; i < RaldaraGameManager.refToThis.heroEngine.HeroesDefinitionsArray.Length; i++)
        {
            if (RaldaraGameManager.refToThis.heroEngine.HeroesDefinitionsArray[i].isUnlocked == false)
            {
                if (RaldaraGameManager.refToThis.heroEngine.HeroesDefinitionsArray[i].heroPrice < RaldaraGameManager.refToThis.currentMoney)
                {
                    showNotification = true;
                }
            }
        }

        if (showNotification)
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
