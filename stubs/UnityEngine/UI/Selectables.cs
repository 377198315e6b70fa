// Stand-in for Unity's UI controls (headless): Selectable, Button (onClick on a pointer click), ScrollRect (stored positions).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        Graphic target;
        public bool interactable { get; set; } = true;
        // Unset, it is the object's own Graphic, as the editor fills it in.
        public Graphic targetGraphic { get => target != null ? target : GetComponent<Graphic>(); set => target = value; }
        public Image image { get => targetGraphic as Image; set => target = value; }

        // Also off when an enabled CanvasGroup above it is not interactable.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }
}
