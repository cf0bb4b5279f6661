/*
 * Stand-in for Simple Scroll-Snap (DanielLochner.Assets.SimpleScrollSnap): the panels are the
 * object's children; every move, clamped at the ends, selects a panel at once and raises
 * onPanelSelected.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DanielLochner.Assets.SimpleScrollSnap
{
    public class SimpleScrollSnap : MonoBehaviour
    {
        public UnityEvent onPanelSelected = new UnityEvent();

        public GameObject[] Panels { get { return Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i).gameObject).ToArray(); } }

        public int TargetPanel { get; private set; }

        public void GoToPanel(int panelNumber)
        {
            TargetPanel = Mathf.Clamp(panelNumber, 0, Panels.Length - 1);
            onPanelSelected.Invoke();
        }

        public void GoToNextPanel() { GoToPanel(TargetPanel + 1); }

        public void GoToPreviousPanel() { GoToPanel(TargetPanel - 1); }
    }
}
