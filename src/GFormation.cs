/*
 * Keeps units in four rows, puts each new unit into the least-filled row, and on request writes
 * each unit's row and column back into its formationPos.
 */
using System.Collections.Generic;
using UnityEngine;

public class GFormation 
{
    /// <summary>
    /// Order in which rows are tried; the strict less-than keeps the earlier entry on ties, so
    /// starting empty the first four units fill rows 2, 1, 3 and 0.
    /// </summary>
    public static int[] FList = new int[] { 2,1,3,0 };
    public List<GUnit>[] map = new List<GUnit>[] { new List<GUnit>(), new List<GUnit>(), new List<GUnit>(), new List<GUnit>() };

    public void AddUnit(GUnit unit)
    {
        int minIndex = 0;
        int minNum = map[FList[0]].Count;
        for (int i = 0; i < FList.Length; i++)
        {
            if (map[FList[i]].Count < minNum)
            {
                minIndex = i;
                minNum = map[FList[i]].Count;
            }
        }

        // GGaint units are placed at the front of their row, index 0.
        if (unit is GGaint)
        {
            map[FList[minIndex]].Insert(0, unit);
        }
        else
        {
            map[FList[minIndex]].Add(unit);
        }
    }

    public void RemoveUnit(GUnit unit)
    {
        for (int y = 0; y < map.Length; y++)
        {
            map[y].Remove(unit);
        }
    }

    public void UpdateFPos()
    {
        // AddUnit and RemoveUnit leave formationPos untouched, so positions are current only after
        // this runs.
        for (int y = 0; y < map.Length; y++)
        {
            for (int x = 0; x < map[y].Count; x++)
            {
                map[y][x].formationPos.x = x;
                map[y][x].formationPos.y = y;
            }
        }
    }

    public bool IsInFormation(GUnit unit)
    {
        for (int y = 0; y < map.Length; y++)
        {
            for (int x = 0; x < map[y].Count; x++)
            {
                if (map[y][x] == unit)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
