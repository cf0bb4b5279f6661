/*
 * Holds references to the top bar's money counter text and settings button.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;


public class RaldaraGuiTopMenu : MonoBehaviour
{

	public TextMeshProUGUI moneyCounterText;
	public GameObject settingsButton;

}
