/*
 * A gold deposit that miners share. Miners join through AddMiner and leave through RemoveMiner.
 * HasRoom gates automatic picks, GetMinePos turns a miner's list index into a standing spot, and
 * Dig takes gold until none is left, then hides the mine.
 */
using System.Collections.Generic;
using UnityEngine;

// 金矿：GBattle.CreateMine 用职业.矿 的预制体生成，矿工站在两侧挖，挖空后消失
public class GMine : GActor
{
    public int mineCount = 1000;    // 剩余黄金
    public int maxMiners = 2;       // 矿工自动找矿时，一座矿最多容纳的人数
    public List<GMiner> miners = new List<GMiner>();

    public void AddMiner(GMiner miner)
    {
        if (!miners.Contains(miner)) miners.Add(miner);
    }

    public void RemoveMiner(GMiner miner)
    {
        miners.Remove(miner);
    }

    public bool HasRoom()
    {
        return mineCount > 0 && miners.Count < maxMiners;
    }

    // 矿工的挖矿站位：单数在左边，双数在右边
    public Vector3 GetMinePos(GMiner miner)
    {
        // IndexOf gives -1 for a miner not in the list, which is clamped to 0 and stands on the
        // left. Indices 0 and 2 stand left, 1 and 3 right.
        int idx = Mathf.Max(0, miners.IndexOf(miner));
        var pos = transform.localPosition + (idx % 2 == 0 ? Vector3.left : Vector3.right) * 0.8f;
        // z copies y, as GetHomePos and GRoadblock also place things.
        pos.z = pos.y;
        return pos;
    }

    // 挖走最多 num 黄金，返回实际挖到的
    public int Dig(int num)
    {
        // For example, with 3 gold left, Dig(5) returns 3, mineCount drops to 0 and the mine is
        // switched off.
        num = Mathf.Min(num, mineCount);
        mineCount -= num;
        if (mineCount <= 0)
        {
            gameObject.SetActive(false);
        }
        return num;
    }
}
