/*
 * Shows exactly one level icon for a 1-based level number, wrapping around when the level exceeds
 * the icon count.
 */
using UnityEngine;

public class RaldaraGuiContinueLevelImageContainer : MonoBehaviour
{
    public GameObject[] levelIconsArray;

    public void ShowLevelIcon(int levelNumber) // 1 BASED
    {
        DisableAllLevelIcons();

        if(levelNumber <= levelIconsArray.Length)
        {
            levelIconsArray[levelNumber - 1].SetActive(true);
        }
        else 
        {
            //calculate recursve number
            int recursiveLevelNumber = (levelNumber-1) - ((levelNumber-1) / levelIconsArray.Length) * levelIconsArray.Length;
            
            // Computes (levelNumber - 1) mod length: with 5 icons, level 7 gives 6 - 5 = 1, which
            // is the second icon.
            levelIconsArray[recursiveLevelNumber].SetActive(true);
        }
    }

    void DisableAllLevelIcons()
    {
        for(int i = 0; i < levelIconsArray.Length; i++)
        {
            levelIconsArray[i].SetActive(false);
        }
    }
}
