// Stand-in for UnityEngine.UI's Toggle and ToggleGroup: isOn changes call onValueChanged; a group keeps at most one of its active toggles on, as Unity does.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; } = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        ToggleGroup m_Group;

        public bool isOn { get { return m_IsOn; } set { Set(value); } }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.toggles.Remove(this);
                m_Group = value;
                if (value != null && IsActive())
                {
                    value.toggles.Add(this);
                    if (m_IsOn) value.NotifyToggleOn(this);
                }
            }
        }

        void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // There is no allowSwitchOff here, so a group acts as Unity's with it false: switching
            // off the group's only toggle that is on turns it back on.
            if (m_Group != null && m_Group.IsActive() && IsActive()
                && (m_IsOn || !m_Group.AnyTogglesOn()))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(m_IsOn);
        }

        protected override void OnEnable()
        {
            group = m_Group;
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.toggles.Remove(this);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (var t in toggles.ToArray()) if (t != on) t.isOn = false;
        }

        internal bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }
    }
}
