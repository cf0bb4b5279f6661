/*
 * Switches the selected hero. It hides the current hero's menu model, picks the new definition by
 * index, shows that hero's model and sets every shadows container to the hero's shadow type.
 */
using UnityEngine;
using DG.Tweening;

public class RaldaraHeroEngine : MonoBehaviour
{
	public RaldaraHeroDefinition[] HeroesDefinitionsArray;
	[Header("Current Selected Hero:")]
	public RaldaraHeroDefinition currentHeroDerfinition;

	public RaldaraPlayerShadowsContainer[] shadowsContainersArray;


	public void ChangeCurrentHeroTo(int heroID)
	{
		// currentHeroDerfinition must already be assigned, because its model is hidden before the
		// switch.
		currentHeroDerfinition.menu3dPlayerModel.SetActive(false);
		
		// heroID is used directly as the array index; the definition's own heroID field is not
		// checked.
		currentHeroDerfinition = HeroesDefinitionsArray[heroID];
		currentHeroDerfinition.menu3dPlayerModel.SetActive(true);

		ChangeShadowsForHero(currentHeroDerfinition);
	}

	private void ChangeShadowsForHero(RaldaraHeroDefinition targetHeroDefinition)
	{
		for (int q = 0; q < shadowsContainersArray.Length; q++)
		{
			shadowsContainersArray[q].ShowShadowsForID(targetHeroDefinition.shadowType);
		}
	}
}
