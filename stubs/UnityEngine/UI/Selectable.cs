// Stand-in for UnityEngine.UI's Selectable, ColorBlock and Button: tint colours kept, onClick run by a press (the console player's click).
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
        [SerializeField] ColorBlock m_Colors = new ColorBlock { normalColor = Color.white };
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
