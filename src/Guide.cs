/*
 * Base for battle tutorials. PassGuide undoes the tutorial's time, drag and enemy-AI changes, and
 * FindUnit returns the player's first unit of a type in list order.
 */
using UnityEngine;

/// <summary>
/// 战斗引导的基类：UIBattle_ViewGuide 在引导战斗和故事第1、2关挂上它的子类
/// </summary>
public class Guide : MonoBehaviour
{
    // 跳过引导：停下引导，恢复引导期间可能改动过的时间、拖动和敌人AI，子类再收拾自己的界面
    public virtual void PassGuide()
    {
        enabled = false;
        Time.timeScale = 1;
        MapPinch.允许拖动 = true;
        // The null check lets skipping work without a running battle.
        if (GBattle.instance != null)
        {
            GBattle.instance.enableAI = true;
        }
    }

    // 我方第一个该兵种的单位
    protected static T FindUnit<T>() where T : GUnit
    {
        foreach (var u in GBattle.instance.units)
        {
            if (u.gd.team == 0 && u is T t) return t;
        }
        return null;
    }
}
