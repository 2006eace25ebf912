// 撤退策略 = SD_Scene.AIFallback.
public enum 撤退策略
{
    不撤退 = 0,
    五成撤退 = 1,
    八成撤退 = 2,
}
