// Stand-in for Unity's UI graphics (headless): Graphic, Image, RawImage, Text store what is set; active Graphics are raycast targets.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static readonly List<Graphic> shown = new List<Graphic>();

        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        /// <summary>
        /// This does nothing here, whereas Unity marks the layout for a rebuild.
        /// </summary>
        public virtual void SetLayoutDirty() { }

        internal override void OnEngineEnable() { base.OnEngineEnable(); shown.Add(this); }
        internal override void OnEngineDisable() { shown.Remove(this); base.OnEngineDisable(); }

        // Screen rect: the RectTransform's rect through its transform, in pixels (overlay) or through the canvas camera.
        internal static bool ScreenRect(RectTransform rt, out Vector2 min, out Vector2 max)
        {
            min = max = Vector2.zero;
            Canvas c = rt == null ? null : rt.GetComponentInParent<Canvas>();
            if (c == null) return false;
            c = c.rootCanvas;
            Camera cam = c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera != null ? c.worldCamera : Camera.main;
            Rect r = rt.rect;
            Vector3 a = rt.TransformPoint(new Vector3(r.xMin, r.yMin, 0)), b = rt.TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            if (cam != null) { a = cam.WorldToScreenPoint(a); b = cam.WorldToScreenPoint(b); }
            min = new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
            max = new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
            return true;
        }

        // Raycast targets under a screen point, topmost first (higher canvas sorting order, then later in the hierarchy).
        internal static List<Graphic> HitsAt(Vector2 p)
        {
            var hits = new List<Graphic>();
            // Hits are tested against the box spanned by two transformed corners, with no masks.
            // Unity tests the full, possibly rotated, rectangle and also honours masks and raycast
            // filters.
            foreach (var g in shown)
                if (g != null && g.raycastTarget && g.IsActive() && !EventSystem.RaycastBlocked(g.transform)
                    && ScreenRect(g.rectTransform, out Vector2 min, out Vector2 max)
                    && p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y)
                    hits.Add(g);
            hits.Sort((a, b) => Order(b, a));
            return hits;
        }

        static int Order(Graphic a, Graphic b)
        {
            int s = a.canvas.rootCanvas.sortingOrder.CompareTo(b.canvas.rootCanvas.sortingOrder);
            if (s != 0) return s;
            List<int> pa = Path(a.transform), pb = Path(b.transform);
            for (int i = 0; i < pa.Count && i < pb.Count; i++)
                if (pa[i] != pb[i]) return pa[i].CompareTo(pb[i]);
            return pa.Count.CompareTo(pb.Count);
        }

        static List<int> Path(Transform t)
        {
            var l = new List<int>();
            for (; t != null; t = t.parent) l.Insert(0, t.parent == null ? HeadlessHost.scene.IndexOf(t.gameObject) : t.GetSiblingIndex());
            return l;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1;
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Type type { get; set; }
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public void SetNativeSize() { if (sprite != null && sprite.rect.width > 0) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
