using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.MenuSystem
{
    /// <summary>
    /// One level cell of LevelsMenu. An interactable button is an unlocked level: it shows its
    /// number; a locked one shows the lock instead.
    /// </summary>
    public class LevelButton : MonoBehaviour
    {
        public Button levelButton;
        public TextMeshProUGUI levelText;
        public Image starFillImage;
        public GameObject lockIcon;

        public void UpdateButtonVisual()
        {
            lockIcon.SetActive(!levelButton.interactable);
            levelText.gameObject.SetActive(levelButton.interactable);
        }
    }
}
