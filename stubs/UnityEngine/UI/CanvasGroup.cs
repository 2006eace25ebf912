// Stand-in for UnityEngine's CanvasGroup (UnityEngine namespace, as in Unity): the group's alpha, kept in 0..1.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }
}
