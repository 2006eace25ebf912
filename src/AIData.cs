// 单位AI的黑板：GUnit 和各兵种在思考、攻击、动作切换时读写的数据
public class AIData
{
    /// <summary>
    /// Starts at 待命. GMiner forces 无意义, and GRoadblock builds a fresh AIData and keeps this
    /// default.
    /// </summary>
    public GBattle.AIMode aiMode = GBattle.AIMode.待命;
    public GUnit.AIState nextState;
    public GUnit atkTarget;

    /// <summary>
    /// GGaint.User_Atk refuses a swing while this is above 0.
    /// </summary>
    public float atkCD;     // 攻击冷却，倒数到0
    public float sklCD;     // 技能冷却，倒数到0
    public float atkRange;
    public float sklRange;
    public float disX;      // 和目标的横向距离
    public float disY;      // 和目标的纵向距离
    public float moveCD;    // 到达后再次移动前的停顿

    public bool isCloser;   // 近战
    public bool isZombie;
    public bool canBlock;
    public bool isBlocking;
    public bool needBlockAction;
    public bool canDrawing;
    public bool isDrawing;
    public bool needDrawAction;
    public bool fallBack;   // 撤回中

    /// <summary>
    /// Each unit class fills these names in InitData. GRoadblock sets only animStand and animDeath,
    /// so the rest stay null.
    /// </summary>
    public string animStand;
    public string animRun;
    public string animWalk;
    public string animBlock;
    public string animCurDrawing;
    public string animDeath;
    /// <summary>
    /// GGaint and GPastor copy animDeath into all four arrow and spear variants, while GMiner gives
    /// each its own clip.
    /// </summary>
    public string animDeath_ArrowL;
    public string animDeath_ArrowR;
    public string animDeath_SpearL;
    public string animDeath_SpearR;
    public string animStrikeFly;
    public string animStandUp;
    public string animWin;
}
