/*
 * Keeps one hero scroll snap per level pack visible at a time: switching deactivates the
 * previously selected snap before activating the target, and HideAllScrollSnaps turns them all
 * off.
 */
using UnityEngine;
using DanielLochner.Assets.SimpleScrollSnap;

public class RaldaraGuiCharacterSelectHeroPackBoxContainersEngine : MonoBehaviour
{
    public SimpleScrollSnap selectedScrollSnap;
    public SimpleScrollSnap[] scrollSnapsArray;

    public void ChangeSelectedScrollSnap(int targetScrollSnapID)
    {
        if (scrollSnapsArray[targetScrollSnapID] != selectedScrollSnap)
        {
            if (selectedScrollSnap != null)
            {
                selectedScrollSnap.gameObject.SetActive(false);
            }

            selectedScrollSnap = scrollSnapsArray[targetScrollSnapID];
            selectedScrollSnap.gameObject.SetActive(true);
        }
    }

    public void HideAllScrollSnaps()
    {
        for(int i = 0; i < scrollSnapsArray.Length; i++)
        {
            scrollSnapsArray[i].gameObject.SetActive(false);
            // Clearing the selection means a later ChangeSelectedScrollSnap reactivates even the
            // snap that was selected before hiding.
            selectedScrollSnap = null;
        }
    }
}
