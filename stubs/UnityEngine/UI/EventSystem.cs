// Stand-in for Unity's UnityEngine.EventSystems (headless): raycasts on a screen-rect model, pointer down/up/click dispatch.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here; Unity keeps it so the data can reach its
        /// input module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem cur;
        GameObject selected, press;
        PointerEventData pressData;

        // Created on first use when the scene has none, as a scene without one still gets raycasts here.
        public static EventSystem current
        {
            get { if (cur == null) cur = new GameObject("EventSystem").AddComponent<EventSystem>(); return cur; }
            set { cur = value; }
        }

        internal override void OnEngineEnable() { base.OnEngineEnable(); if (cur == null) cur = this; }

        public GameObject currentSelectedGameObject => selected;
        public void SetSelectedGameObject(GameObject go)
        {
            selected = go;
            if (go != null) Execute<ISelectHandler>(go, h => h.OnSelect(new BaseEventData(this)));
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Any raycast-target Graphic can be hit here without a GraphicRaycaster on its canvas,
            // and physics raycasters are never asked, unlike Unity's RaycastAll.
            raycastResults.Clear();
            foreach (var g in UI.Graphic.HitsAt(eventData.position))
                raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
        }

        // Input module part: press goes to the topmost hit's down handler (else its click handler), click on release over the same one.
        internal void Press(Vector2 pos)
        {
            pressData = new PointerEventData(this) { position = pos, pressPosition = pos };
            var hits = new List<RaycastResult>();
            RaycastAll(pressData, hits);
            press = null;
            if (hits.Count == 0) return;
            var d = pressData;
            press = ExecuteHierarchy<IPointerDownHandler>(hits[0].gameObject, h => h.OnPointerDown(d)) ?? HandlerOf<IPointerClickHandler>(hits[0].gameObject);
        }

        internal void Release(Vector2 pos)
        {
            if (press == null) return;
            var d = pressData;
            d.position = pos;
            var hits = new List<RaycastResult>();
            RaycastAll(d, hits);
            GameObject go = press;
            press = null;
            Execute<IPointerUpHandler>(go, h => h.OnPointerUp(d));
            if (hits.Count > 0 && HandlerOf<IPointerClickHandler>(hits[0].gameObject) == go)
                Execute<IPointerClickHandler>(go, h => h.OnPointerClick(d));
        }

        internal static bool Execute<T>(GameObject go, Action<T> f)
        {
            bool any = false;
            foreach (var h in go.GetComponents<T>())
            {
                if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                any = true;
                try { f(h); } catch (Exception e) { HeadlessHost.Report(e); }
            }
            return any;
        }

        static GameObject HandlerOf<T>(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var h in t.GetComponents<T>())
                    if (!(h is Behaviour b) || b.isActiveAndEnabled) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> f)
        {
            var target = HandlerOf<T>(go);
            if (target != null) Execute(target, f);
            return target;
        }

        internal static bool RaycastBlocked(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                // ignoreParentGroups is not checked here, so any enabled group above can block.
                // Unity stops the walk at a group that ignores its parents.
                if (g != null && g.enabled && !g.blocksRaycasts) return true;
            }
            return false;
        }
    }
}

namespace UnityEngine
{
    public static partial class HeadlessHost
    {
        // A UI click on go: ignored unless go is active and no CanvasGroup above it blocks raycasts.
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || EventSystems.EventSystem.RaycastBlocked(go.transform)) return;
            var d = new EventSystems.PointerEventData(EventSystems.EventSystem.current);
            if (UI.Graphic.ScreenRect(go.transform as RectTransform, out Vector2 min, out Vector2 max)) d.position = d.pressPosition = (min + max) / 2;
            EventSystems.EventSystem.Execute<EventSystems.IPointerClickHandler>(go, h => h.OnPointerClick(d));
        }
    }
}
