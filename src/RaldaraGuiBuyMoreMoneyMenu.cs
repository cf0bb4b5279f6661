/*
 * Coin shop panel that opens only after store products have loaded, shows just the packs that
 * received price data, and hides the 3D main menu while open, restoring it on close. InitShopItem
 * feeds prices into packs by index, and GiveMoneyForAdd credits the ad pack's value and refreshes
 * the coin counter.
 */
using UnityEngine;
using TMPro;

public class RaldaraGuiBuyMoreMoneyMenu : MonoBehaviour
{
    public RaldaraGuiBuyMoreMoneyItem[] buyMoreMoneyItemsArray;
    public RaldaraGuiBuyMoreMoneyItem moneyForAdItem;
    public TextMeshProUGUI moneyCounterText;
    /// <summary>
    /// Remembers whether ShowMenu hid the 3D main menu, so HideMenu restores it only in that case.
    /// </summary>
    bool show3DMenuOnHide = false;

    public void ShowMenu()
    {
        // If products have not loaded the call does nothing and the panel stays closed.
        if (RaldaraIAPManager.productsLoaded)
        {
            gameObject.SetActive(true);

            for(int i = 0; i < buyMoreMoneyItemsArray.Length; i++)
            {
                buyMoreMoneyItemsArray[i].gameObject.SetActive(buyMoreMoneyItemsArray[i].wasInit);
            }

            if (RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.activeInHierarchy)
            {
                show3DMenuOnHide = true;
                RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.SetActive(false);
            }
            else
            {
                show3DMenuOnHide = false;
            }

            moneyForAdItem.ShowItem("");

            UpdateCoinsText();
        }
    }

    public void HideMenu()
    {
        if (show3DMenuOnHide)
        {
            RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.SetActive(true);
            show3DMenuOnHide = false;
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// itemID is used directly as an index, so it must fall within buyMoreMoneyItemsArray.
    /// </summary>
    public void InitShopItem(int itemID, string paymentString)
    {
        buyMoreMoneyItemsArray[itemID].ShowItem(paymentString);
    }

    public void UpdateCoinsText() {
        moneyCounterText.text = RaldaraGameManager.refToThis.currentMoney.ToString();
    }

    public void GiveMoneyForAdd()
    {
        RaldaraGameManager.refToThis.AddMoneyFromMoreMoneyShop(moneyForAdItem.itemMoneyValue);
        UpdateCoinsText();
    }
}
