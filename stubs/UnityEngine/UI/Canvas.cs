// Stand-in for Unity's Canvas, CanvasGroup, CanvasRenderer and CanvasScaler (headless): a root canvas lays itself over the screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        static readonly List<Canvas> shown = new List<Canvas>();
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100;
        public int sortingOrder { get; set; }
        public bool pixelPerfect { get; set; }
        public float scaleFactor { get; set; } = 1;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas => isRootCanvas ? this : transform.parent.GetComponentInParent<Canvas>().rootCanvas;

        internal override void OnEngineEnable() { base.OnEngineEnable(); shown.Add(this); Layout(); }
        internal override void OnEngineDisable() { shown.Remove(this); base.OnEngineDisable(); }

        internal static void LayoutAll() { foreach (var c in shown.ToArray()) if (c != null) c.Layout(); }

        // Overlay: world units are screen pixels. Camera mode: the screen's size at planeDistance in front of the camera.
        void Layout()
        {
            if (!isRootCanvas || renderMode == RenderMode.WorldSpace) return;
            var scaler = GetComponent<UI.CanvasScaler>();
            if (scaler != null) scaleFactor = scaler.Factor();
            float w = Screen.width, h = Screen.height, f = scaleFactor;
            var rt = (RectTransform)transform;
            rt.sizeDelta = new Vector2(w / f, h / f);
            Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? (worldCamera != null ? worldCamera : Camera.main) : null;
            if (cam == null) { rt.position = new Vector3(w / 2, h / 2, 0); rt.localScale = new Vector3(f, f, f); return; }
            // The size comes from orthographicSize even for a perspective camera, and the canvas
            // is not turned with the camera. Unity instead uses the field of view and faces the
            // canvas toward the camera.
            float s = 2 * cam.orthographicSize / h * f;
            Vector3 p = cam.transform.position;
            rt.position = new Vector3(p.x, p.y, p.z + planeDistance);
            rt.localScale = new Vector3(s, s, s);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component { }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : EventSystems.UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; }
        public float scaleFactor { get; set; } = 1;
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }

        internal float Factor()
        {
            // ConstantPhysicalSize falls back to scaleFactor here, unlike Unity, which derives the
            // factor from the screen's DPI.
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize) return scaleFactor;
            float lw = System.MathF.Log(Screen.width / referenceResolution.x, 2), lh = System.MathF.Log(Screen.height / referenceResolution.y, 2);
            return Mathf.Pow(2, Mathf.Lerp(lw, lh, matchWidthOrHeight));
        }
    }
}
