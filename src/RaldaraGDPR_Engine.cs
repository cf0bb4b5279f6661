/*
 * Decides when called whether to open the GDPR menu, based only on the device's system language:
 * Chinese (generic, Simplified and Traditional), Japanese and Korean suppress it, and every other
 * language shows it.
 */
using UnityEngine;

public class RaldaraGDPR_Engine : MonoBehaviour
{
    public void CheckGDPR()
    {
        // Defaults to showing, so any language not matched below, including Unknown, opens the
        // menu.
        bool showGDPR = true;

        if(Application.systemLanguage == SystemLanguage.Chinese)
        {
            showGDPR = false;
        }
        else  if(Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            showGDPR = false;
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            showGDPR = false;
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            showGDPR = false;
        }
        else if (Application.systemLanguage == SystemLanguage.Korean)
        {
            showGDPR = false;
        }

        if (showGDPR)
        {
            RaldaraGameManager.refToThis.guiController.guiGDPRMenu.ShowMenu();
        }
    }
}
