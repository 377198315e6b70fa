// Stand-in for Unity's Object, Component, Behaviour and MonoBehaviour (headless): lifetime, null after Destroy, messages, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, null) || ReferenceEquals(b, null) ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => HeadlessHost.DeferDestroy(obj);
        public static void DestroyObject(Object obj) => HeadlessHost.DeferDestroy(obj);
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in HeadlessHost.scene)
                if (go.activeInHierarchy && !go.destroyed)
                    foreach (var c in go.components)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)HeadlessHost.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)HeadlessHost.Clone(original, parent, true, position, rotation);

        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.destroyed = false; o.objName = name + "(Clone)"; return o; }
    }

    public class Component : Object
    {
        internal bool awoken, live, dying;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal virtual bool IsOn => true;
        internal virtual void OnEngineEnable() { }
        internal virtual void OnEngineDisable() { }
        internal virtual void OnEngineDestroy() { }

        // Brings the component in line with its object: Awake once live, then OnEnable/OnDisable on change.
        internal void Refresh()
        {
            var mb = this as MonoBehaviour;
            if (!awoken && !dying && gameObject.Live)
            {
                awoken = true;
                if (mb != null) HeadlessHost.Send(mb, "Awake", null);
            }
            bool want = !dying && gameObject.Live && IsOn;
            if (want == live) return;
            live = want;
            if (want)
            {
                OnEngineEnable();
                if (mb != null) HeadlessHost.Send(mb, "OnEnable", null);
            }
            else
            {
                if (mb != null) HeadlessHost.Send(mb, "OnDisable", null);
                OnEngineDisable();
                if (mb != null && (dying || !gameObject.Live)) mb.StopAllCoroutines();
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled { get => enabledFlag; set { if (enabledFlag == value) return; enabledFlag = value; Refresh(); } }
        public bool isActiveAndEnabled => live;
        internal override bool IsOn => enabledFlag;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return HeadlessHost.StartRoutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in HeadlessHost.routines) if (c.owner == this) c.done = true; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int lastFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
