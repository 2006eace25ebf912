// Stand-in for Spine.Unity.Modules, Lean.Gui and Gamekit2D: the game imports these namespaces and uses nothing from them.
namespace Spine.Unity.Modules { internal class Unused { } }
namespace Lean.Gui { internal class Unused { } }
namespace Gamekit2D { internal class Unused { } }
