/*
 * Consent panel: the privacy button opens the policy page in the browser, and OK saves consent
 * through the data engine before hiding the panel.
 */
using UnityEngine;

public class RaldaraGuiGDPRMenu : MonoBehaviour {

    public void OnPrivacyPolicyButtonClick()
    {
        Application.OpenURL("http://studio-privacy.example/privacy_policy");
    }

    public void OnOKButtonClick()
    {
        RaldaraGameManager.refToThis.dataEngine.SaveGDPROK(true);
        HideMenu();
    }

    public void HideMenu()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowMenu()
    {
        this.gameObject.SetActive(true);
    }
}
