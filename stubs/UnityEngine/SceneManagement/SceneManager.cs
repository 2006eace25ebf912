// Stand-in for UnityEngine.SceneManagement: src only imports the namespace (one scene, built in code).
namespace UnityEngine.SceneManagement
{
    static class SceneManager { }
}
