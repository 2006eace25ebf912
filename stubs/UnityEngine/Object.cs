// Stand-in for UnityEngine.Object: names, ids, null-on-destroy, Instantiate (hierarchy copy with reference remapping), Destroy at frame end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }
        /// <summary>
        /// This gives only the short type name, where Unity's ToString gives the full one, such as
        /// "UnityEngine.GameObject".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && Dead(this);
        public override int GetHashCode() => id;

        public static void Destroy(Object obj, float t = 0f) { if (obj != null) EngineLoop.destroyQueue.Add((obj, Time.timeD + t)); }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) =>
            EngineLoop.All(type).Where(o => o is GameObject g ? g.activeInHierarchy : ((Component)o).gameObject.activeInHierarchy && (!(o is Behaviour b) || b.enabled)).ToArray();

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, (position, rotation));

        static Object Clone(Object original, Transform parent, (Vector3 pos, Quaternion rot)? at)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(srcGo, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            var t = copy.transform;
            if (parent != null) t.AttachTo(parent);
            if (at != null) { t.position = at.Value.pos; t.rotation = at.Value.rot; }
            if (copy.activeInHierarchy) copy.Activate();
            return map[original];
        }

        internal static Vector3 Inv(Vector3 v) => new Vector3(v.x == 0 ? 0 : 1 / v.x, v.y == 0 ? 0 : 1 / v.y, v.z == 0 ? 0 : 1 / v.z);

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { isPlaceholder = src.isPlaceholder, tag = src.tag };
            go.activeSelf = src.activeSelf;
            var st = (RectTransform)src.transform; var t = (RectTransform)go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            t.sizeDelta = st.sizeDelta;
            map[src] = go; map[st] = t;
            foreach (var c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in st) CopyTree(child.gameObject, map).transform.AttachTo(t);
            return go;
        }

        // Unity serializes public / [SerializeField] fields; the engine's own (stand-in) components keep all their plain state.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool allStubFields)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool stub = allStubFields && t.Assembly == typeof(Object).Assembly;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField)) || stub)) continue;
                    if (Serializable(f.FieldType, stub)) yield return f;
                }
        }

        static bool Serializable(Type t, bool plainOnly)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), plainOnly);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], plainOnly);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            bool marked = t.IsDefined(typeof(SerializableAttribute), false);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || marked;
            return !plainOnly && marked && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType(), src is Component))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                // A null string, array, list or [Serializable] class field stays null in the copy;
                // Unity's serializer gives the copy an empty string, an empty array or list, or a
                // new instance instead.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map));
                    return nl;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Namespace == "UnityEngine")) return v;
            var n = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, n, map);
            return n;
        }
    }
}
