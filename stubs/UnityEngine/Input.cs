// Stand-in for UnityEngine.Input: a pointer position that the console player (or a test) sets.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        internal static void Reset() => mousePosition = Vector3.zero;
    }
}
