/*
 * Stand-in for TextMesh Pro (TMPro): a text component that keeps its text; nothing is drawn.
 */
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text;

        public bool IsActive() { return isActiveAndEnabled; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
