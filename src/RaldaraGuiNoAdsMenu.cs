/*
 * Panel offering the all-characters purchase, with the 3D main menu hidden while it is open.
 * ShowMenu writes the store price into the special offer button; buyRemoveAdsButtonText is not
 * written here.
 */
using UnityEngine;
using TMPro;

public class RaldaraGuiNoAdsMenu : MonoBehaviour {
    public TextMeshProUGUI buySpecialOfferButtonText;
    public TextMeshProUGUI buyRemoveAdsButtonText;

    private bool show3DMenuOnHide;

    public void ShowMenu()
    {
        buySpecialOfferButtonText.text = RaldaraGameManager.refToThis.iapManager.allCharactersProductPrice;

        // Records whether the 3D menu was visible, so HideMenu re-enables it only in that case and
        // then clears the flag.
        show3DMenuOnHide = RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.activeInHierarchy;
        if (show3DMenuOnHide)
        {
            RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.SetActive(false);
        }

        this.gameObject.SetActive(true);
    }

    public void HideMenu()
    {
        if (show3DMenuOnHide)
        {
            RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.SetActive(true);
            show3DMenuOnHide = false;
        }

        this.gameObject.SetActive(false);
    }
}
