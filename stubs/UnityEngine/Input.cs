// Stand-in for UnityEngine.Input: a pointer position that a test sets (the console player's tap leaves it as it is).
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        internal static void Reset() => mousePosition = Vector3.zero;
    }
}
