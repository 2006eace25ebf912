// Stand-in for UnityEngine.MonoBehaviour: Unity messages found by name, coroutines and Invoke driven by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        internal bool Call(string name, object arg = null)
        {
            var m = Find(GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            try { m.Invoke(this, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) }); }
            catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException); }
            return true;
        }

        internal override void Activated()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
            if (enabled && !destroyed && _go.activeInHierarchy) Call("OnEnable");
        }

        internal override void Deactivated()
        {
            if (awoken && enabled) Call("OnDisable");
            StopAllCoroutines();
        }

        internal override void EnabledChanged(bool value)
        {
            // Once awoken, OnEnable and OnDisable run here even while the object is inactive;
            // Unity calls neither then.
            if (awoken) Call(value ? "OnEnable" : "OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Find(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Begin((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (!_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            routines.Add(c);
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName) { foreach (var c in routines.Where(c => c.method == methodName).ToArray()) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in routines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) =>
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.timeD + time });
    }
}
