/*
 * Draws the bracket for MainData.role.match. Columns are filled from players16, players8, players4
 * and players2, with id 0 marked as ours, other ids as enemies, and unreached rounds left blank.
 * The last cell holding the player then decides where the scroll view is centred.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WB01.GD;

public class UIMatch_MapView : MonoBehaviour
{
    public UIMatchMap map;
    public Transform content;
    UIMatchMap_Cell lastOurCell = null;
    public void UpdateView()
    {
        var md = MainData.role.match;

        List<int> turn = null;
        switch (md.currentStep)
        {
            case 0:
                turn = md.players16;
                break;
            case 1:
                turn = md.players8;
                break;
            case 2:
                turn = md.players4;
                break;
            case 3:
                turn = md.players2;
                break;
        }
        // Finds the player's slot in the current round and its partner: slot 5 pairs with 4, and
        // slot 6 with 7.
        var index = turn.IndexOf(0);
        var enemyIndex = index % 2 == 0 ? index + 1 : index - 1;
        var enemyid = turn[enemyIndex];

        lastOurCell = null;
        
        for (var i = 0; i < map.C16in8.Count; i++)
        {
            var cell = map.C16in8[i];
            var playerId = md.players16[i];
            if (playerId == 0)
            {
                cell.SetOur();
                // Columns fill left to right, so lastOurCell ends on the player's furthest round.
                lastOurCell = cell;
            }
            else
                cell.SetEnemy(playerId);
        }
        for (var i = 0; i < map.C8in4.Count; i++)
        {
            var cell = map.C8in4[i];
            cell.SetNull();
            // A later round's list is null until reached, so its cells stay blank.
            if (md.players8 == null) continue;
            var playerId = md.players8[i];
            if (playerId == 0)
            {
                cell.SetOur();
                lastOurCell = cell;
            }
            else
                cell.SetEnemy(playerId);
        }
        for (var i = 0; i < map.C4in2.Count; i++)
        {
            var cell = map.C4in2[i];
            cell.SetNull();
            if (md.players4 == null) continue;
            var playerId = md.players4[i];
            if (playerId == 0)
            {
                cell.SetOur();
                lastOurCell = cell;
            }
            else
                cell.SetEnemy(playerId);
        }
        for (var i = 0; i < map.C2in1.Count; i++)
        {
            var cell = map.C2in1[i];
            cell.SetNull();
            if (md.players2 == null) continue;
            var playerId = md.players2[i];
            if (playerId == 0)
            {
                cell.SetOur();
                lastOurCell = cell;
            }
            else
                cell.SetEnemy(playerId);
        }
        map.CWiner.SetNull();
        // winer 0 means the player won the title, above 0 a rival won, and -1 means no winner yet.
        if (md.winer == 0)
        {
            map.CWiner.SetOur();
            lastOurCell = map.CWiner;
        }
        else if(md.winer > 0)
            map.CWiner.SetEnemy(md.winer);

        Test_SetPos();
    }

    public void Test_SetPos()
    {
        // The cell's place in the map is its own offset plus its column's. Negated, scaled by 0.75
        // and shifted by the viewport centre, it becomes the content offset that brings the cell
        // to the middle.
        var pos = lastOurCell.transform.localPosition + lastOurCell.transform.parent.localPosition;
        pos = -pos * 0.75F;
        var rect = this.GetComponentInChildren<ScrollRect>();
        rect.content.localPosition = pos + (Vector3)rect.viewport.rect.center;
        // Zeroing velocity stops leftover inertia from moving the content off that spot.
        rect.velocity = Vector2.zero;
    }
}
