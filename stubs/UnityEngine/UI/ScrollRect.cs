// Stand-in for UnityEngine.UI's ScrollRect: holds its content and viewport and the scroll velocity (nothing scrolls by itself).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } }
        public Vector2 velocity { get; set; }
    }
}
