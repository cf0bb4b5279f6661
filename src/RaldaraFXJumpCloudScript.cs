/*
 * Deactivates its own GameObject when HideCloud is called.
 */
using UnityEngine;

public class RaldaraFXJumpCloudScript : MonoBehaviour
{
    public void HideCloud()
    {
        this.gameObject.SetActive(false);
    }
}
