// Stand-in for UnityEngine.GameObject (no rendering): components, activation with Awake/OnEnable/OnDisable, placeholders for unwritten scene content.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;
        public bool isPlaceholder;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity's new GameObject gets a plain
            // Transform.
            transform = (Transform)Attach(new RectTransform());
            EngineLoop.objects.Add(this);
        }

        public bool activeSelf { get => _active; internal set => _active = value; }
        public bool activeInHierarchy => _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = activeInHierarchy;
            _active = value;
            if (was != activeInHierarchy) { if (value) Activate(); else Deactivate(); }
        }

        internal void Activate()
        {
            foreach (var c in components.ToArray()) if (activeInHierarchy) c.Activated();
            foreach (var ch in transform.children.ToArray()) if (ch.gameObject._active && activeInHierarchy) ch.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (var c in components.ToArray()) c.Deactivated();
            foreach (var ch in transform.children.ToArray()) if (ch.gameObject._active) ch.gameObject.Deactivate();
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            EngineLoop.components.Add(c);
            return c;
        }

        internal Component Add(Type type, bool fill, int depth = 0)
        {
            var c = Attach((Component)Activator.CreateInstance(type, true));
            if (fill) EngineLoop.Fill(c, depth);
            if (activeInHierarchy) c.Activated();
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T), false);
        public Component AddComponent(Type type) => Add(type, false);

        public Component GetComponent(Type type)
        {
            var c = components.FirstOrDefault(type.IsInstanceOfType);
            // A placeholder grows what is asked of it, but no second Selectable (a button is not also a toggle).
            if (c == null && isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
                && !(typeof(UI.Selectable).IsAssignableFrom(type) && components.Any(x => x is UI.Selectable)))
                c = Add(type, true, EngineLoop.PlaceholderDepth(this));
            return c;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = InChildren<T>(includeInactive).FirstOrDefault();
            // On a placeholder with no match below it, this adds the component to the placeholder
            // itself; Unity's GetComponentInChildren never adds a component.
            return found == null && isPlaceholder ? GetComponent<T>() : found;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive).ToArray();
        IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in components.OfType<T>()) yield return c;
            foreach (var ch in transform.children.ToArray())
                foreach (var c in ch.gameObject.InChildren<T>(includeInactive)) yield return c;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components.OfType<T>()) return c;
            return default;
        }
    }
}
