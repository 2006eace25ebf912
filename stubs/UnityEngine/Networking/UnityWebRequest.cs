// Stand-in for UnityEngine.Networking: src only imports the namespace (no network).
namespace UnityEngine.Networking
{
    static class UnityWebRequest { }
}
