/*
 * Drives a panel that works as both the settings menu and the pause menu. ShowMenu remembers
 * whether the 3D main menu container was active and hides it, and HideMenu turns it back on only
 * in that case. ShowPauseMenu clears that flag, so closing the pause panel leaves the 3D menu
 * alone. Every show refreshes the music, sound and control icons from the game manager's settings.
 * Each click handler first toggles its setting on the game manager and then refreshes only the
 * matching icon.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;


public class RaldaraGuiSettingsMenu : MonoBehaviour
{

	//===================================================================================================
	public GameObject musicButtonNoIcon;
	
	public GameObject sfxButtonNoIcon;

	public TextMeshProUGUI controlButtonIconCaption;


	public GameObject pauseCaptionGameObject;
	public GameObject settingsCaptionGameObject;
	public TextMeshProUGUI controlButtonCaption;

	//===================================================================================================


	//show 3D Frame:
	private bool show3DMenuOnHide;
	/// <summary>
	/// Set true only by ShowPauseMenu and false only by ShowMenu; HideMenu leaves it as it was.
	/// </summary>
	public bool isInPauseMode;
	
	public void ShowMenu()
	{
		this.gameObject.SetActive(true);
		SetAllButtonsIconsAndTexts();


		// Read before the container is hidden, so HideMenu restores the 3D menu only if it was
		// visible when the panel opened.
		show3DMenuOnHide = RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.activeInHierarchy;

		if (show3DMenuOnHide)
		{
			RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.SetActive(false);
		}

		pauseCaptionGameObject.SetActive(false);
		settingsCaptionGameObject.SetActive(true);
		isInPauseMode = false;
	}


	public void ShowPauseMenu()
	{
		pauseCaptionGameObject.SetActive(true);
		settingsCaptionGameObject.SetActive(false);
		// The pause panel opens without touching the 3D menu, so hiding must not reopen it; this
		// also clears any value left from an earlier ShowMenu.
		show3DMenuOnHide = false;
		isInPauseMode = true;


		this.gameObject.SetActive(true);
		SetAllButtonsIconsAndTexts();
	}

	
	public void HideMenu()
	{
		if (show3DMenuOnHide)
		{
			RaldaraGameManager.refToThis.guiController.guiMainMenuScript.mainMenuContainer3D.gameObject.SetActive(true);
			// Cleared so a second HideMenu call does not turn the 3D menu on again.
			show3DMenuOnHide = false;
		}

		this.gameObject.SetActive(false);
	}
	
	private void SetAllButtonsIconsAndTexts()
	{
		SetMusicButtonIcon();
		SetSFXButtonIcon();
		SetControlsButtonIcon();
	}
	
	private void SetMusicButtonIcon()
	{
		// The "no" overlay is the inverse of the setting: with settingIsMusicOn false the overlay
		// is active.
		musicButtonNoIcon.SetActive(!RaldaraGameManager.refToThis.settingIsMusicOn);
	}


	private void SetSFXButtonIcon()
	{
		sfxButtonNoIcon.SetActive(!RaldaraGameManager.refToThis.settingIsSFXOn);
	}


	private void SetControlsButtonIcon()
	{
		// Sets both the short icon caption and the longer button caption from the same setting, so
		// the two always agree.
		if (RaldaraGameManager.refToThis.settingUseTwoButton)
		{
			controlButtonIconCaption.text = "2\nhands";
			controlButtonCaption.text = "2 hands\ncontrol";
		}
		else
		{
			controlButtonIconCaption.text = "1\nhand";
			controlButtonCaption.text = "1 hand\ncontrol";
		}
		
	}
	
	public void OnMusicButtonClick()
	{
		// Toggle first, then refresh, so the icon shows the new value rather than the old one.
		RaldaraGameManager.refToThis.ChangeMusicOnOff();
		SetMusicButtonIcon();
	}

	public void OnSFXButtonClick()
	{
		RaldaraGameManager.refToThis.ChangeSFXOnOff();
		SetSFXButtonIcon();
	}

	public void OnControlsButtonClick()
	{
		RaldaraGameManager.refToThis.ChangeControlMetod();
		SetControlsButtonIcon();
	}
	
	public void OnRestorePurchasesClick()
	{
		RaldaraGameManager.refToThis.iapManager.RestorePurchases();
	}


	//=============================================================================
	public void OnLanguageChangeClick()
	{
		RaldaraGameManager.refToThis.languageEngine.ChangeLanguageToNext();
	}
}
