// Namespaces that files import (GActor: GameAI; the unit classes: GProtocol; UIMatch_VsView and
// UIWeekReward: Assets.Self) without using any type from them. A namespace exists only with a type in it.
namespace GameAI
{
    internal class GameAINamespace
    {
    }
}

namespace GProtocol
{
    internal class GProtocolNamespace
    {
    }
}

namespace Assets.Self
{
    internal class AssetsSelfNamespace
    {
    }
}
