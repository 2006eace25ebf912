/*
 * A fixed building that takes hits like a unit. InitRoadblock places it distance units in front of
 * TowerL. InitData bypasses GUnit's setup and creates a fresh AIData. The thinking, control and
 * knock overrides do nothing, and the head-shot and back-hit checks always return false. Die hides
 * the title, removes the roadblock from the battle, plays effect 3 and switches the object off.
 */
using UnityEngine;
using WB01.GD;

/// <summary>
/// 路障：建在自家基地前方挡路的建筑，像基地一样承受攻城伤害；不会移动、攻击，也不能被操纵。
/// 场景里只有一个，被摧毁后隐藏，可以再次建造。
/// </summary>
public class GRoadblock : GUnit
{
    public float distance = 10f; // 离自家基地的距离

    // 每场战斗开始时复位：回到我方基地前方，等待建造
    public void InitRoadblock()
    {
        enabled = true;
        // dir 1 is toward +x, so with TowerL at x -20 and distance 10 the roadblock stands at x
        // -10.
        PlaceBefore(GBattle.instance.TowerL, 1);
    }

    void PlaceBefore(GUnit tower, float dir)
    {
        var towerPos = tower.transform.localPosition;
        // z copies the tower's y before SyncZ runs.
        transform.localPosition = new Vector3(towerPos.x + dir * distance, towerPos.y, towerPos.y);
        SyncZ();
    }

    public override void InitData(GD_Unit gd)
    {
        // 和基地一样不走 GUnit 的状态注册
        this.gd = gd;
        // A fresh AIData leaves aiMode at its 待命 default, and UpdateAIModeChange never changes it.
        aiData = new AIData();
        aiData.animStand = "Stand";
        aiData.animDeath = "death";
        canBePush = false;
        enabled = true;
        if (title != null)
        {
            title.gameObject.SetActive(true);
        }
    }

    public override void AI_思考()
    {
        // 建筑不思考
    }

    public override void UpdateAIModeChange()
    {
        // 中立(team -1)的路障没有 AI 模式可跟
    }

    public override void OpenUserInterface()
    {
        // 建筑不能被操纵
    }

    public override void SetOnPosion(bool val)
    {
    }

    public override void BeStrikeFly(Vector3 power, float fixZ = 0f)
    {
    }

    public override bool CheckHeadShot(Vector3 hitPos)
    {
        return false;
    }

    public override bool CheckBackHit(bool targetFlipX)
    {
        return false;
    }

    public override void Die()
    {
        if (title != null)
        {
            title.gameObject.SetActive(false);
        }
        // hp is set to 0 before the roadblock leaves GBattle's units.
        gd.hp = 0;
        GBattle.instance.RemoveUnit(this);
        // Effect 3 is not in GSpritesData.loopEffs, so it is destroyed after effLife seconds.
        GSpritesData.CreateEff(3, transform.parent, transform.localPosition);
        // The object is deactivated, not destroyed, so the same roadblock stays in the scene.
        gameObject.SetActive(false);
    }
}
