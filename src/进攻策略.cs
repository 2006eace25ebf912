// 进攻策略 = SD_Scene.AIAttack; 不主动进攻 waits for the player to attack first.
public enum 进攻策略
{
    不主动进攻 = 0,
    无脑进攻 = 1,
    满战斗人口进攻 = 2,
    超过敌人战斗人口进攻 = 3,
}
