/*
 * One purchasable coin pack in the buy-more-money menu: the menu fills it through ShowItem, and a
 * click either starts an in-app purchase by shopItemID or, when useAdd is set, requests a rewarded
 * video instead.
 */
using UnityEngine;
using TMPro;

public class RaldaraGuiBuyMoreMoneyItem : MonoBehaviour
{
    public int shopItemID;
    public int itemMoneyValue;
    public TextMeshProUGUI moneyText;
    public TextMeshProUGUI paymentText;
    
    /// <summary>
    /// Set once ShowItem runs; the menu uses it to keep packs that never received store data
    /// hidden.
    /// </summary>
    public bool wasInit = false;

    public bool useAdd = false;

    public void ShowItem(string paymentString)
    {
        moneyText.text = itemMoneyValue.ToString() + " <sprite=\"gui_coin_icon_v2\" index=0>";

 
        if (paymentText != null) paymentText.text = paymentString; //text == "" for money for ads item
        gameObject.SetActive(true);
        wasInit = true;
    }

    public void OnBuyProductClick()
    {
        if (!useAdd)
        {
            RaldaraGameManager.refToThis.iapManager.BuyMoreMoney(shopItemID);
        }
        else
        {
            RaldaraGameManager.refToThis.raldaraAdsManager.ShowVideo(RALDARA_REWARD_TYPE.GiveMoreMoneyMoneyBuyMenu);
        }
    }
}
