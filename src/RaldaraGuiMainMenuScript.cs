/*
 * Main menu made of a 2D GUI object plus a separate 3D container and background pattern, which can
 * be shown and hidden independently. ShowMenu shows both layers, refreshes the new hero hint and
 * sets the remove ads button by the same rule as the game over screen.
 */
using UnityEngine;

public class RaldaraGuiMainMenuScript : MonoBehaviour {
	public GameObject mainMenuBackgroundPattern;
	public RaldaraMainMenuContainer3D mainMenuContainer3D;
    public RaldaraGuiNewHeroNotification guiNewHeroNotification;
    public GameObject removeAdsButton;

    /// <summary>
    /// HideMenu hides both layers, while HideOnlyGUI leaves the 3D container and pattern as they
    /// are; the controller's character select path uses the latter.
    /// </summary>
    public void HideMenu()
	{
		gameObject.SetActive(false);
		Hide3DContainer();
	}

	public void HideOnlyGUI()
    {
		gameObject.SetActive(false);
	}

	public void Show3DContainer()
    {
		mainMenuBackgroundPattern.SetActive(true);
		mainMenuContainer3D.gameObject.SetActive(true);
	}

	public void Hide3DContainer()
	{
		mainMenuBackgroundPattern.SetActive(false);
		mainMenuContainer3D.gameObject.SetActive(false);
	}

	/// <summary>
	/// InitMenu does exactly what ShowMenu does.
	/// </summary>
	public void InitMenu()
	{
		ShowMenu();
	}

	public void ShowMenu() {
		gameObject.SetActive(true);
		Show3DContainer();
        guiNewHeroNotification.CheckNewHeroUnlock();

        if (RaldaraGameManager.refToThis.adsRemoved || RaldaraGameManager.refToThis.dontUseAds || RaldaraGameManager.refToThis.isSubscriptionOn)
        {
            removeAdsButton.SetActive(false);
        }
        else
        {
            removeAdsButton.SetActive(true);
        }
    }

    void Start()
    {
    }
}
