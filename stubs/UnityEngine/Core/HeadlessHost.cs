// Stand-in for Unity's player loop (headless): the host API that runs frames, delivers input, pause and quit, and clones objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class HeadlessHost
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), (MethodInfo, bool)> messages = new Dictionary<(Type, string), (MethodInfo, bool)>();
        internal static int loadingAssets, building;

        public static List<Exception> Exceptions { get; } = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        internal static string BaseDir => Path.GetDirectoryName(typeof(HeadlessHost).Assembly.Location) is string d && d != "" ? d : AppContext.BaseDirectory;

        static partial void StepPhysics(float deltaTime);
        static partial void StepTweens();

        public static void RunFrame()
        {
            DestroyPending();
            Time.Advance();
            var ops = AsyncOperation.pending.ToArray();
            AsyncOperation.pending.Clear();
            // Each pending AsyncOperation completes at the start of the next frame, however much
            // it loads; in Unity it may take many frames.
            foreach (var op in ops) op.Complete();
            foreach (var mb in behaviours.ToArray())
                if (mb.live && !mb.started) { mb.started = true; Send(mb, "Start", null); }
            // One physics step per frame with that frame's deltaTime, and no FixedUpdate message
            // is sent; Unity steps physics on a fixed timestep, zero or more times per frame,
            // calling FixedUpdate before each step.
            StepPhysics(Time.deltaTime);
            foreach (var mb in behaviours.ToArray()) if (mb.live && mb.started) Send(mb, "Update", null);
            Resume(false);
            foreach (var mb in behaviours.ToArray()) if (mb.live && mb.started) Send(mb, "LateUpdate", null);
            StepTweens();
            DestroyPending();
            Resume(true);
            Input.down.Clear();
        }

        // Destroys queued in the frame, or by input between frames (Unity handles input inside a frame), end before the next frame.
        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                var all = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in all) DestroyNow(o);
            }
        }

        public static void RunSeconds(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds * 60 - 1e-3); i > 0; i--) RunFrame();
        }

        public static void PressKey(KeyCode key) => Input.down.Add(key);

        // Scene load: the roots become active together; the engine's own components come up first, then Awake and
        // OnEnable run script by script: the types in executionOrder (the project's script execution order), then
        // the rest in hierarchy order.
        public static void LoadScene(Type[] executionOrder, params GameObject[] roots)
        {
            var all = new List<Component>();
            void Collect(GameObject go) { all.AddRange(go.components); foreach (var ch in go.transform.children) Collect(ch.gameObject); }
            foreach (var root in roots) { root.active = true; Collect(root); }
            int Rank(Component c) { int i = Array.FindIndex(executionOrder, t => t.IsInstanceOfType(c)); return !(c is MonoBehaviour) ? -1 : i < 0 ? int.MaxValue : i; }
            foreach (var c in System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(all, Rank))) c.Refresh();
        }


        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
            if (paused) PlayerPrefs.Save();
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, object arg)
        {
            foreach (var mb in behaviours.ToArray()) if (mb.awoken && mb.gameObject.Live) Send(mb, message, arg);
        }

        // Destroys every object (OnDisable, OnDestroy) and clears the engine's statics; PlayerPrefs are read again from disk.
        public static void Reset()
        {
            foreach (var go in scene.ToArray()) if (go.transform.parentT == null) DestroyNow(go);
            scene.Clear();
            behaviours.Clear();
            routines.Clear();
            pendingDestroy.Clear();
            AsyncOperation.pending.Clear();
            Exceptions.Clear();
            QuitRequested = false;
            Input.down.Clear();
            Input.multiTouchEnabled = true;
            Application.targetFrameRate = -1;
            Time.Reset();
            Resources.cache.Clear();
            PlayerPrefs.Unload();
            LeanTween.Clear();
            Lean.LeanTouch.Clear();
        }

        internal static void Report(Exception e)
        {
            Debug.LogException(e);
            Exceptions.Add(e);
        }

        // Calls a message (any visibility, at most one parameter) if the behaviour's type has it.
        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            var type = mb.GetType();
            if (!messages.TryGetValue((type, name), out var m))
            {
                for (var t = type; m.Item1 == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var c in t.GetMethods(Fields))
                        if (c.Name == name && !c.ContainsGenericParameters && c.GetParameters().Length <= 1) { m = (c, c.GetParameters().Length == 1); break; }
                messages[(type, name)] = m;
            }
            if (m.Item1 == null) return false;
            try
            {
                // Any message that returns an IEnumerator runs as a coroutine, Update and
                // LateUpdate included; Unity refuses Update as a coroutine with an error.
                if (m.Item1.Invoke(mb, m.Item2 ? new[] { arg } : null) is IEnumerator e && mb.gameObject.Live) StartRoutine(mb, e);
            }
            catch (Exception e) { Report(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
            return true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            while (!c.done)
            {
                var top = c.stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        c.stack.Pop();
                        c.done = c.stack.Count == 0;
                        continue;
                    }
                }
                catch (Exception e) { Report(e); c.done = true; break; }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                if (y is WaitForSeconds w) c.until = Time.timeD + w.seconds;
                else if (y is WaitForSecondsRealtime r) c.until = Time.unscaledD + r.waitTime;
                break;
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.dying || !c.owner.gameObject.Live) { c.done = true; continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
            routines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c.lastFrame == Time.frameCount) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.timeD >= c.until - 1e-6;
                case WaitForSecondsRealtime _: return Time.unscaledD >= c.until - 1e-6;
                case Coroutine o: return o.done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        internal static void DeferDestroy(Object o)
        {
            if (!ReferenceEquals(o, null) && !o.destroyed && !pendingDestroy.Contains(o)) pendingDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go)
            {
                MarkDying(go);
                go.RefreshTree();
                End(go);
                go.transform.parentT?.children.Remove(go.transform);
                scene.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently ignored here; Unity refuses it with an error
                // message.
                if (c is Transform) return;
                c.dying = true;
                c.Refresh();
                End(c);
                c.gameObject.components.Remove(c);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else o.destroyed = true;
        }

        static void MarkDying(GameObject go)
        {
            go.dying = true;
            foreach (var ch in go.transform.children) MarkDying(ch.gameObject);
        }

        static void End(GameObject go)
        {
            foreach (var c in go.components.ToArray()) End(c);
            foreach (var ch in go.transform.children.ToArray()) End(ch.gameObject);
            go.destroyed = true;
        }

        static void End(Component c)
        {
            if (c.destroyed) return;
            c.dying = true;
            if (c is MonoBehaviour mb)
            {
                if (c.awoken) Send(mb, "OnDestroy", null);
                mb.StopAllCoroutines();
            }
            c.OnEngineDestroy();
            c.destroyed = true;
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.ShallowCopy();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            building++;
            GameObject root;
            try { root = CloneTree(src, map); }
            finally { building--; }
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c.GetType(), c, kv.Value, map);
            root.name = src.name + "(Clone)";
            var t = root.transform;
            t.parentT = parent;
            parent?.children.Add(t);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent == null || worldSpace) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            foreach (var o in map.Values) if (o is GameObject g) g.held = false;
            root.RefreshTree();
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocal(src.transform);
            foreach (var c in src.components)
                if (!(c is Transform) && !c.dying) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var ch in src.transform.children)
            {
                var cg = CloneTree(ch.gameObject, map);
                cg.transform.parentT = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        // Copies every instance field below the engine base classes; Objects in the clone are remapped, delegates are left out.
        static void CopyFields(Type type, object src, object dst, Dictionary<Object, Object> map)
        {
            // Every instance field is copied, including private fields that are not serialized;
            // Unity's Instantiate copies only serialized fields and leaves the rest at their
            // initial values.
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && CopyValue(f.GetValue(src), map, out var v)) f.SetValue(dst, v);
            if (src is Behaviour b) ((Behaviour)dst).enabledFlag = b.enabledFlag;
        }

        static bool CopyValue(object v, Dictionary<Object, Object> map, out object r)
        {
            r = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            var t = v.GetType();
            if (v is Delegate || typeof(Delegate).IsAssignableFrom(t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t)) return false;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (CopyValue(a.GetValue(i), map, out var e)) na.SetValue(e, i);
                r = na;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, out var ce) ? ce : null);
                r = nl;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                r = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(t, v, r, map);
                return true;
            }
            return false;
        }

        // Null public or [SerializeField] Object fields under root get a blank: a child object for GameObject/Component types.
        public static void FillPlaceholders(GameObject root)
        {
            foreach (var c in root.GetComponentsInChildren<Component>(true)) FillFields(c, c.transform);
        }

        // A ScriptableObject asset gets blanks for its art and sound (parent null: no objects are made).
        internal static void FillFields(Object o, Transform parent)
        {
            for (var t = o.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var ft = f.FieldType;
                    if (!typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract || ft == typeof(Object) || ft == typeof(Component)
                        || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour) || f.IsDefined(typeof(NonSerializedAttribute))
                        || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || (Object)f.GetValue(o) != null) continue;
                    if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        if (parent == null) continue;
                        var go = new GameObject(f.Name);
                        go.transform.SetParent(parent, false);
                        go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                        f.SetValue(o, ft == typeof(GameObject) ? go : go.AddComponent(ft));
                    }
                    else f.SetValue(o, CreateBlank(ft, f.Name));
                }
        }

        internal static Object CreateBlank(Type t, string name)
        {
            Object o;
            try { o = (Object)Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { o = (Object)RuntimeHelpers.GetUninitializedObject(t); }
            o.name = name;
            return o;
        }
    }
}
