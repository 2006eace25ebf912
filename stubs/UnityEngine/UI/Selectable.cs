// Stand-in for UnityEngine.UI's Selectable, ColorBlock and Button: interactable state, tint colours kept, onClick run by a press (the console player's click).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors = new ColorBlock { normalColor = Color.white };
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public Image image { get { return GetComponent<Image>(); } }
        public virtual bool IsInteractable() { return m_Interactable; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
