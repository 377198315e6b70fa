// Stand-in for the Lean Touch plug-in (headless): finger events raised by HeadlessHost.Touch.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lean
{
    public class LeanFinger
    {
        public Vector2 ScreenPosition;

        // Live: true while an active raycast-target Graphic is under the finger.
        public bool IsOverGui => LeanTouch.RaycastGui(ScreenPosition).Count > 0;

        public Ray GetRay() => Camera.main.ScreenPointToRay(ScreenPosition);
    }

    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerDown, OnFingerSet, OnFingerDrag, OnFingerUp;

        public static List<RaycastResult> RaycastGui(Vector2 screenPosition)
        {
            var l = new List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = screenPosition }, l);
            return l;
        }

        internal static void Raise(int kind, LeanFinger f)
        {
            var e = kind == 0 ? OnFingerDown : kind == 1 ? OnFingerSet : kind == 2 ? OnFingerDrag : OnFingerUp;
            try { e?.Invoke(f); } catch (Exception x) { HeadlessHost.Report(x); }
        }

        internal static void Clear() => OnFingerDown = OnFingerSet = OnFingerDrag = OnFingerUp = null;
    }
}

namespace UnityEngine
{
    public static partial class HeadlessHost
    {
        // One finger: down at the first point, one frame per further point, up at the last; points in world units.
        public static void Touch(params Vector2[] worldPoints)
        {
            var f = new Lean.LeanFinger();
            Vector2 last = Vector2.zero;
            for (int i = 0; i <= worldPoints.Length; i++)
            {
                bool up = i == worldPoints.Length;
                Vector2 p = up ? last : (Vector2)Camera.main.WorldToScreenPoint(worldPoints[i]);
                f.ScreenPosition = p;
                if (i == 0)
                {
                    Lean.LeanTouch.Raise(0, f);
                    Lean.LeanTouch.Raise(1, f);
                    EventSystems.EventSystem.current.Press(p);
                }
                else if (!up)
                {
                    Lean.LeanTouch.Raise(1, f);
                    if (p != last) Lean.LeanTouch.Raise(2, f);
                }
                else
                {
                    Lean.LeanTouch.Raise(3, f);
                    EventSystems.EventSystem.current.Release(p);
                }
                last = p;
                RunFrame();
            }
        }
    }
}
