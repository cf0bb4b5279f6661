/*
 * Describes one selectable hero, set in the editor: its ID, models, price, unlock flags, shadow
 * type and starting level.
 */
using UnityEngine;
using System.Net.Mail;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RaldaraHeroDefinition : MonoBehaviour
{
	public int heroID;

	public RaldaraPlayerModel playerModel;

	public string heroName = "Timberman";
	
	public int heroPrice = 100;

	public GameObject menu3dPlayerModel;

	public bool isUnlocked;

	public bool unlockForFacebook;

	public bool unlockDailyReward;
	
	[Header("shadow type:")]
	[Header(" 0 - big, 1 - small")]
	public int shadowType;

	[Header("start levelID:")]
	[Header("(remember to put in gui level box)")]
	[Header(" 0 - first")]
	public int startLevelID;

}
