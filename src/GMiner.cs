/*
 * A worker that loops between a mine and home. AI_Mine picks a mine through FindMine, sets
 * moveDest to the mine spot or the home spot, and raises onMining only when the miner stands
 * exactly on the spot. In 技能 the mining animation plays, and each "Hit" event digs gold into the
 * bag. PutMine hands the bag in near home. Die releases the held mine, and User_Mine runs the same
 * steps under player control.
 */
using DragonBones;
using UnityEngine;
using WB01.GD;

/// <summary>
/// 矿工：走到金矿挖矿，装满后运回基地交矿换金币；不参与战斗，也不听进攻/防守指令
/// </summary>
public class GMiner : GUnit
{
    string anim_Mine = "Miner-Mine";

    public bool OnGuide;        // 引导中只走到基地下方待命
    /// <summary>
    /// While this is set, the miner sits in onMine.miners, which HasRoom counts. Die and User_Mine
    /// call RemoveMiner before they drop or change it.
    /// </summary>
    [System.NonSerialized]
    public GMine onMine;        // 占用的金矿（运行时才有，不随场景保存）
    public bool onMining;       // 已到矿旁，正在挖
    protected int bag;          // 背着的黄金
    /// <summary>
    /// EquipSkill resets this to 25 plus 5 per 矿工_包 level, so level 3 carries 40.
    /// </summary>
    protected int bagMax = 25;  // 每趟能背的黄金
    protected int digNum = 5;   // 每一镐挖到的黄金

    public override void InitData(GD_Unit gd)
    {
        base.InitData(gd);
        aiData.animStand = "Miner-Stand";
        aiData.animRun = "Miner-Run";
        aiData.animWalk = "Miner-Walk";
        aiData.animDeath = "Miner-Death";
        aiData.animStrikeFly = "Miner-Fallback";
        aiData.animStandUp = "Miner-Get-up";
        aiData.animDeath_ArrowL = "Miner-Death-Headshot";
        aiData.animDeath_ArrowR = "Miner-Death-HeadshotForward";
        aiData.animDeath_SpearL = "Miner-Death-Headshot-Spear";
        aiData.animDeath_SpearR = "Miner-Death-HeadshotForward-Spear";
        aiData.animWin = "Miner-Cheering";
        aiData.canBlock = false;
        aiData.isCloser = false;
        // UpdateAIModeChange sets this again on every mode change, so the miner stays in 无意义.
        aiData.aiMode = GBattle.AIMode.无意义;
        SetSlotBySkillLv(技能.矿工_包, gd.sd.skinName, "布袋");
    }

    public override void EquipSkill()
    {
        base.EquipSkill();
        // 每级矿工_包多背5金
        bagMax = 25 + GetUnitLv(技能.矿工_包) * 5;
    }

    // 矿工始终是无意义模式：敌人的格挡检测不理会他，他也只按自己的节奏挖矿
    public override void UpdateAIModeChange()
    {
        aiData.aiMode = GBattle.AIMode.无意义;
    }

    // 选矿、走向矿或背满回家；到了矿旁就 onMining
    public void AI_Mine()
    {
        // Cleared on each call, so it holds only when this call finds the miner on the spot.
        onMining = false;
        if (onMine == null && bag < bagMax)
        {
            onMine = FindMine();
        }
        if (bag >= bagMax || onMine == null)
        {
            moveDest = GetHomePos();
            return;
        }
        moveDest = onMine.GetMinePos(this);
        // x and y must match moveDest exactly, and z is not compared.
        onMining = moveDest.x == transform.localPosition.x && moveDest.y == transform.localPosition.y;
    }

    // 离自家基地最近、还有空位的金矿
    GMine FindMine()
    {
        // Distance is measured along x from the home spot only; rows are ignored.
        float home = GetHomePos().x;
        GMine best = null;
        foreach (var a in GBattle.instance.mineList)
        {
            var m = a as GMine;
            if (m == null || !m.HasRoom()) continue;
            // The comparison is strict, so on a tie the mine met first in mineList is kept.
            if (best == null || Mathf.Abs(m.transform.localPosition.x - home) < Mathf.Abs(best.transform.localPosition.x - home))
            {
                best = m;
            }
        }
        // Joining at once makes this miner count toward maxMiners for the next miner's search.
        if (best != null) best.AddMiner(this);
        return best;
    }

    // 交矿点：自家基地前2
    Vector3 GetHomePos()
    {
        // Team 0 hands in 2 units right of TowerL. Any other team hands in 2 units left of TowerR.
        var p = gd.team == 0 ? GBattle.instance.TowerL.transform.localPosition + Vector3.right * 2 : GBattle.instance.TowerR.transform.localPosition + Vector3.left * 2;
        p.z = p.y;
        return p;
    }

    // 背着黄金回到基地旁时交矿
    public void PutMine()
    {
        // Only x is checked, within 1 unit of the home spot, so any row counts.
        if (bag <= 0 || Mathf.Abs(transform.localPosition.x - GetHomePos().x) > 1f) return;
        // 多加半个金币，避免浮点误差在 SubmitMine 里少算一枚
        SubmitMine((bag + 0.5f) / 100f);
        // A bag of 25 reaches SubmitMine as 25.5 / 100 = 0.255, and the bag empties only after
        // that call.
        bag = 0;
    }

    public override void AI_Enter_技能()
    {
        if (onMine != null) LookUnit(onMine.gameObject);
        PlayAnim(anim_Mine, 1f, -1, 0.2f);
    }

    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);
        // 挖矿动作的每一镐
        if (eventObject.name == "Hit" && sm.curState == AIState.技能 && onMine != null && bag < bagMax)
        {
            // Asks for at most the room left; a bag at 22 of 25 asks 3. Dig returns less if the
            // mine holds less.
            bag += onMine.Dig(Mathf.Min(digNum, bagMax - bag));
            title.wk.gameObject.SetActive(true);
            // For example, 20 of 25 shows the title bar at 0.8.
            title.wk.value = (float) bag / bagMax;
        }
    }

    public override void Die()
    {
        if (onMine != null)
        {
            // Frees the miner's place in the mine's list, so HasRoom can admit another miner.
            onMine.RemoveMiner(this);
            onMine = null;
        }
        base.Die();
    }

    public override void OpenUserInterface()
    {
        if (GBattle.instance.userControlUnit != null) return;
        base.OpenUserInterface();
        userInterface.btnMine.gameObject.SetActive(true);
        userInterface.btnMineOnClick = User_Mine;
    }

    // 按住挖矿键：在基地旁交矿，在金矿旁挖一镐
    public void User_Mine()
    {
        if (!StateEnableUserControl()) return;
        // Handing in first means a full bag at home is emptied before the dig check below.
        PutMine();
        if (bag >= bagMax) return;
        GMine mine = null;
        // Takes a mine with gold within 1.5 in x and 0.5 in y. If several match, the last one in
        // mineList wins.
        foreach (var a in GBattle.instance.mineList)
        {
            var m = a as GMine;
            if (m != null && m.mineCount > 0 && Mathf.Abs(m.transform.localPosition.x - transform.localPosition.x) < 1.5f &&
                Mathf.Abs(m.transform.localPosition.y - transform.localPosition.y) < 0.5f)
            {
                mine = m;
            }
        }
        if (mine == null) return;
        // Registering here skips HasRoom, so a player can push a mine past maxMiners. AddMiner
        // ignores a miner already listed.
        if (onMine != mine)
        {
            if (onMine != null) onMine.RemoveMiner(this);
            onMine = mine;
            mine.AddMiner(this);
        }
        // The 技能 state then plays the mining animation, whose "Hit" events dig.
        lockUserControl = true;
        sm.ChangeState(AIState.技能);
    }
}
