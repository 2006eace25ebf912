// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic, VertexHelper and UIVertex: colour and material kept, no mesh is ever drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        UnityAction dirtyVertices;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get; set; }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public void RegisterDirtyVerticesCallback(UnityAction action) { dirtyVertices += action; }
        public virtual void SetVerticesDirty() { if (IsActive()) dirtyVertices?.Invoke(); }
        protected override void OnEnable() { SetVerticesDirty(); }
        /// <summary>
        /// Unity's base OnPopulateMesh fills the helper with a quad for the rect in the graphic's
        /// colour; this one only clears it.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public struct UIVertex
    {
        public Vector2 uv0, uv1;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> stream = new List<UIVertex>();
        public void Clear() { stream.Clear(); }
        public void GetUIVertexStream(List<UIVertex> output) { output.Clear(); output.AddRange(stream); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts) { stream.AddRange(verts); }
    }
}
