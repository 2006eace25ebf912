// Stand-in for UnityEngine.Component and Behaviour: attached to a GameObject, forwarding lookups to it.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject _go;
        public GameObject gameObject { get => _go; internal set => _go = value; }
        public Transform transform => _go.transform;
        public override string name { get => _go.name; set => _go.name = value; }
        public string tag { get => _go.tag; set => _go.tag = value; }

        internal virtual void Activated() { }
        internal virtual void Deactivated() { }

        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_go != null && _go.activeInHierarchy) EnabledChanged(value);
            }
        }
        public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy;
        internal virtual void EnabledChanged(bool value) { }
    }
}
