// Stand-in for Unity's player loop: runs frames (Start, FixedUpdate, Update, coroutines, Invoke, OnTick, LateUpdate, destroys), resets, fills the unwritten scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        static readonly HashSet<string> leaveNull = new HashSet<string>();
        const int maxPlaceholderDepth = 6;

        internal class Invocation { public MonoBehaviour owner; public string method; public double at; }

        public static event Action OnTick;
        public static event Action OnReset;

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledTimeD += Time.frameSeconds;
            Time.timeD += Time.deltaTime;
            var mbs = components.OfType<MonoBehaviour>().ToArray();
            foreach (var mb in mbs)
                if (!mb.destroyed && !mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; mb.Call("Start"); }
            while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6)
            {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Message(mbs, "FixedUpdate");
            }
            Message(mbs, "Update");
            StepCoroutines();
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (Time.timeD + 1e-6 < inv.at) continue;
                invokes.Remove(inv);
                if (!inv.owner.Call(inv.method)) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
            if (OnTick != null)
                foreach (Action tick in OnTick.GetInvocationList())
                    try { tick(); } catch (Exception e) { Report(e); }
            Message(mbs, "LateUpdate");
            for (var due = Due(); due.Length > 0; due = Due())
                foreach (var d in due) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        static (Object obj, double at)[] Due() => destroyQueue.Where(d => d.at <= Time.timeD + 1e-6).ToArray();

        static void Message(MonoBehaviour[] mbs, string name)
        {
            foreach (var mb in mbs)
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) mb.Call(name);
        }

        static void StepCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.owner.destroyed) c.Stop();
                else if (c.Ready()) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        // While the game is paused (timeScale 0) game time stands still, so the wait then ends after that much unscaled time.
        public static void RunFor(float seconds)
        {
            double end = Time.timeD + seconds - 1e-6, endUnscaled = Time.unscaledTimeD + seconds - 1e-6;
            while (Time.timeD < end && !(Time.timeScale == 0 && Time.unscaledTimeD >= endUnscaled)) Frame();
        }

        internal static void Report(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        internal static IEnumerable<Object> All(Type type) =>
            typeof(GameObject).IsAssignableFrom(type) ? objects.Where(g => !g.destroyed)
            : components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>();

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            switch (o)
            {
                case GameObject g:
                    if (g.activeInHierarchy) g.Deactivate();
                    g.transform._parent?.children.Remove(g.transform);
                    Kill(g);
                    break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (c.gameObject.activeInHierarchy) mb.Deactivated();
                        if (mb.awoken) mb.Call("OnDestroy");
                        invokes.RemoveAll(i => i.owner == (object)mb);
                    }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken) mb.Call("OnDestroy");
                    invokes.RemoveAll(i => i.owner == (object)mb);
                }
                c.destroyed = true;
            }
            g.destroyed = true;
            foreach (var ch in g.transform.children.ToArray()) Kill(ch.gameObject);
        }

        public static void Reset()
        {
            // Objects are only marked destroyed here, so no OnDisable or OnDestroy runs, unlike
            // unloading a scene in Unity.
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); leaveNull.Clear();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            OnReset?.Invoke();
        }

        // The scene file isn't written: null Unity-object fields of the built scene get blank placeholders.
        public static void FillScene(params string[] leaveNull)
        {
            foreach (var s in leaveNull) EngineLoop.leaveNull.Add(s);
            foreach (var c in components.ToArray()) if (!c.destroyed) Fill(c, PlaceholderDepth(c.gameObject));
        }

        internal static int PlaceholderDepth(GameObject g)
        {
            int d = 0;
            for (var t = g.transform; t != null && t.gameObject.isPlaceholder; t = t.parent) d++;
            return d;
        }

        internal static void Fill(Component c, int depth)
        {
            foreach (var f in Object.SerializedFields(c.GetType(), false))
            {
                if (f.GetValue(c) != null || !typeof(Object).IsAssignableFrom(f.FieldType) || LeftNull(c.GetType(), f.Name)) continue;
                var v = Blank(f.FieldType, f.Name, c.gameObject, depth + 1);
                if (v != null) f.SetValue(c, v);
            }
        }

        static bool LeftNull(Type t, string field)
        {
            for (; t != null; t = t.BaseType) if (leaveNull.Contains(t.Name + "." + field)) return true;
            return false;
        }

        static Object Blank(Type type, string name, GameObject owner, int depth)
        {
            if (type.IsAbstract) return null;
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Resources.Blank(type, name);
            if (depth > maxPlaceholderDepth) return null;
            bool plainObject = type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type);
            for (var t = owner.transform; !plainObject && t != null && t.gameObject.isPlaceholder; t = t.parent)
                if (t.gameObject.components.Any(c => c.GetType() == type)) return null;
            var go = NewPlaceholder(name, owner.transform);
            if (type == typeof(GameObject)) return go;
            if (plainObject) return go.transform;
            return go.Add(type, true, depth);
        }

        internal static GameObject NewPlaceholder(string name, Transform parent)
        {
            var go = new GameObject(name) { isPlaceholder = true };
            go.transform.AttachTo(parent);
            return go;
        }
    }
}
