/*
 * Drives team 1 each frame: it counts living non-miner people on both sides, moves aiMode[1]
 * between 防守, 待命 and 进攻 by the attack and retreat strategies and the atkBP threshold, then picks a
 * unit seed and queues it through BuildUnit once it can be afforded.
 */
using System;
using UnityEngine;
using WB01.GD;
using WB01.SD;
using Random = UnityEngine.Random;



public partial class GBattle
{
    //AI参数
    private int buildId = -1; //创建单位
    /// <summary>
    /// When false, the whole routine is skipped, mode changes and building included.
    /// </summary>
    public bool enableAI = true;

    private 进攻策略 AIAtk;


    private 撤退策略 AIFbk;


    private int atkBP;


    protected void UpdateEnemyAI()
    {
        if (!enableAI)
        {
            return;
        }
        var gdTeam = gd.teamDict[1]; //敌人
        // Both totals start at 0.01, so the enemy-to-player ratio never divides by zero; with no
        // fighters on either side it is 1.
        float friendPeople = 0.01f;//自己战场人口
        float ePeoplef = 0.01f;//敌人战场人口
        var ePeopleInMine = 0;//敌人在矿中的人口
        //敌人在矿场中人口
        int eMineNum = gd.enemyMine + gd.centerMine;
        //触发战斗
        var canFight = false;
        for (int i = 0; i < units.Count; i++)
        {
            GUnit unit = units[i];
            if (unit.IsDead())
            {
                continue;
            }

            if (unit is GMiner)
            {
                if(unit.gd.team == 1)
                {
                    // Counts every living team 1 GMiner, wherever it stands.
                    ePeopleInMine ++;
                }
                continue;
            }

            if (unit.gd.team == 0)
            {
                friendPeople += unit.gd.sd.people;
                // Fighting counts as started once any living non-miner player unit is within 21 of
                // the right tower on x.
                if (Mathf.Abs(unit.transform.localPosition.x - TowerR.transform.localPosition.x) < 21)
                {
                    canFight = true;
                }
            }
            else if (unit.gd.team == 1)
            {
                ePeoplef += unit.gd.sd.people;
            }
        }


        // Defence ends when no player unit is near or the right tower falls below 20% health.
        if (aiMode[1] == AIMode.防守)
        {
            if (canFight == false)
            {
                SetAIMode(AIMode.待命, 1);
            }
            else if (TowerR.gd != null && TowerR.gd.sdId != 0)
            {
                if (TowerR.gd.hp < TowerR.gd.hpMax * 0.2f)
                {
                    SetAIMode(AIMode.待命, 1);
                }
            }
        }
        else if (aiMode[1] == AIMode.待命)
        {
            aiMode[1] = AIMode.待命;
            // No attack strategy applies until enemy people exceed atkBP; 无脑进攻 then attacks at
            // once.
            if (ePeoplef > atkBP)
            {
                if (AIAtk == 进攻策略.超过敌人战斗人口进攻)
                {
                    if (ePeoplef > friendPeople || ePeoplef >= gdTeam.maxPeople)
                    {
                        SetAIMode(AIMode.进攻, 1);
                    }
                }
                else if (AIAtk == 进攻策略.满战斗人口进攻)
                {
                    if (gdTeam.curPeople >= gdTeam.maxPeople)
                    {
                        SetAIMode(AIMode.进攻, 1);
                    }
                }
                else if (AIAtk == 进攻策略.无脑进攻)
                {
                    SetAIMode(AIMode.进攻, 1);
                }
                else
                {
                    //玩家先进攻 我不进攻
                }
            }

            //撤退策略
            if (aiMode[1] == AIMode.待命)
            {
                if (canFight)
                {
                    // For example, 3 enemy people against 8 player people give 0.375, below 0.5,
                    // so 五成撤退 switches to 防守.
                    var rate = ePeoplef / friendPeople;
                    if (AIFbk == 撤退策略.五成撤退)
                    {
                        if (rate < 0.5f)
                        {
                            SetAIMode(AIMode.防守, 1);
                        }
                    }
                    else if (AIFbk == 撤退策略.八成撤退)
                    {
                        if (rate < 0.8f)
                        {
                            SetAIMode(AIMode.防守, 1);
                        }
                    }
                }
            }
            if (aiMode[1] == AIMode.防守 && TowerR.gd != null && TowerR.gd.sdId != 0)
            {
                if (TowerR.gd.hp < TowerR.gd.hpMax * 0.2f)
                {
                    SetAIMode(AIMode.待命, 1);
                }
            }
        }
        else
        {
            //撤退策略
            var rate = ePeoplef / friendPeople;
            if (AIFbk == 撤退策略.五成撤退)
            {
                if (rate < 0.5f)
                {
                    SetAIMode(AIMode.待命, 1);
                }
            }
            else if (AIFbk == 撤退策略.八成撤退)
            {
                if (rate < 0.8f)
                {
                    SetAIMode(AIMode.待命, 1);
                }
            }
        }


        //AI行为
        if (gdTeam.buildList.Count == 0)
        {
            if (buildId == -1)
            {
                //AI优先选择建矿 地上矿不足时 优先建造

                if (gd.rUnits.Contains(1) && ePeopleInMine < gd.enemyMine)
                {
                    buildId = 1;
                }
                else
                {
                    int i = Random.Range(0, gd.rUnits.Count);
                    buildId = gd.rUnits[i];
                }

                if (buildId == 1 && ePeopleInMine >= 5)
                {
                    buildId = -1;
                }
            }

            if (buildId >= 0)
            {
                var sd = MainData.allSeeds.units[buildId];
                // The 0.2 margin covers the 0.01 offset that ePeoplef starts with.
                if (gdTeam.gold >= sd.cost && ePeoplef + sd.people <= gdTeam.maxPeople + 0.2f)
                {
                    BuildUnit(buildId, 1);
                    buildId = -1;
                }
            }
        }
    }
}
