using UnityEngine;

namespace BrataRen.PaintTower.MenuSystem
{
    /// <summary>
    /// Hammer or freeze button; the highlight shows while that power-up is armed.
    /// </summary>
    public class PowerupButton : MonoBehaviour
    {
        public GameObject highlight;

        public void UpdateButtonVisual(bool highlighted)
        {
            highlight.SetActive(highlighted);
        }
    }
}
