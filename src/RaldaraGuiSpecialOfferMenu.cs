/*
 * Shows a special offer panel and forwards its clicks to the IAP manager's subscription purchase
 * or to the policy and terms pages.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;


public class RaldaraGuiSpecialOfferMenu : MonoBehaviour
{
	public TextMeshProUGUI buySpecialOfferButtonText;
	
	public void ShowMenu()
	{
		this.gameObject.SetActive(true);
		
		// The price is read again on every show, so a price that arrives after the first show
		// appears the next time the panel opens.
		buySpecialOfferButtonText.text = RaldaraGameManager.refToThis.iapManager.allCharactersProductPrice;
	}
	
	public void HideMenu()
	{
		this.gameObject.SetActive(false);
	}

	public void OnPrivacyPolicyClick()
	{
		Application.OpenURL("http://studio.example/privacy_policy");
	}

	public void OnThermsClick()
	{
		Application.OpenURL("http://studio.example/terms_of_service");
	}


	public void OnSubscriptionBuyClick()
	{
		RaldaraGameManager.refToThis.iapManager.BuyAllCharactersSubscription();
	}
}
