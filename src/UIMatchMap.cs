/*
 * Draws a 16-player knockout bracket from MainData.role.match. InitView finds the bracket cells by
 * name once. UpdateView then fills each round's cells from that round's player list, passing the
 * next round's list along with it. Cells are ordered left half first, then right half, so cell i
 * in each round lines up with players[i] of that round. A round whose player list is null is shown
 * empty, and the final only receives a winner list when currentStep is 4.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMatchMap : MonoBehaviour
{
    //T16g8的玩家队列
    public List<UIMatchMap_Cell> C16in8;
    //T8g4的玩家队列
    public List<UIMatchMap_Cell> C8in4;
    //T4g2的玩家队列
    public List<UIMatchMap_Cell> C4in2;
    //T2g1的玩家队列
    public List<UIMatchMap_Cell> C2in1;
    //获胜者
    public UIMatchMap_Cell CWiner;

    /// <summary>
    /// Set after the first InitView, so later UpdateView calls reuse the cached cells instead of
    /// searching the hierarchy again.
    /// </summary>
    bool fInit = false;
    /// <summary>
    /// Builds the round lists with 16, 8, 4 and 2 cells from child names. For example, "16In8L1" to
    /// "16In8L8" come first, followed by "16In8R1" to "16In8R8".
    /// </summary>
    private void InitView()
    {
        if (!fInit)
        {
            this.C16in8 = new List<UIMatchMap_Cell>();
            this.C8in4 = new List<UIMatchMap_Cell>();
            this.C4in2 = new List<UIMatchMap_Cell>();
            this.C2in1 = new List<UIMatchMap_Cell>();
            UIMatchMap_Cell c;
            //左边
            for (int i = 1; i <= 8; i++)
            {
                c = transform.FindEx("16In8L" + i).GetComponent<UIMatchMap_Cell>();
                this.C16in8.Add(c);
            }
            //右边
            for (int i = 1; i <= 8; i++)
            {
                c = transform.FindEx("16In8R" + i).GetComponent<UIMatchMap_Cell>();
                this.C16in8.Add(c);
            }
            //左边
            for (int i = 1; i <= 4; i++)
            {
                c = transform.FindEx("8In4L" + i).GetComponent<UIMatchMap_Cell>();
                this.C8in4.Add(c);
            }
            //右边
            for (int i = 1; i <= 4; i++)
            {
                c = transform.FindEx("8In4R" + i).GetComponent<UIMatchMap_Cell>();
                this.C8in4.Add(c);
            }
            //左边
            for (int i = 1; i <= 2; i++)
            {
                c = transform.FindEx("4In2L" + i).GetComponent<UIMatchMap_Cell>();
                this.C4in2.Add(c);
            }
            //右边
            for (int i = 1; i <= 2; i++)
            {
                c = transform.FindEx("4In2R" + i).GetComponent<UIMatchMap_Cell>();
                this.C4in2.Add(c);
            }
            //左边
            c = transform.FindEx("2In1L").GetComponent<UIMatchMap_Cell>();
            this.C2in1.Add(c);
            c = transform.FindEx("2In1R").GetComponent<UIMatchMap_Cell>();
            this.C2in1.Add(c);
            this.CWiner = transform.FindEx("Winer").GetComponent<UIMatchMap_Cell>();
            fInit = true;
        }
    }

    public  void UpdateView()
    {
        InitView();
        var mch = MainData.role.match;
        // Rounds are filled from the first to the final. The cell that keeps the local-player
        // highlight is therefore the local player's cell in the furthest round that contains id 0.
        this.UpdateCList(this.C16in8, mch.players16, mch.players8);
        this.UpdateCList(this.C8in4, mch.players8, mch.players4);
        this.UpdateCList(this.C4in2, mch.players4, mch.players2);
        // The final's advance list stays null until currentStep is 4. At that step it holds only
        // the single winer id.
        var winner = null as List<int>;
        if (mch.currentStep == 4)
        {
            winner = new List<int>();
            winner.Add(mch.winer);
        }
        this.UpdateCList(this.C2in1, mch.players2, winner);

    }

    /// <summary>
    /// For each cell i, shows nothing when players is null, the local player when players[i] is 0,
    /// and otherwise the opponent with that id. In every round list, id 0 stands for the local
    /// player.
    /// </summary>
    private void UpdateCList(List<UIMatchMap_Cell> cells, List<int> players, List<int> advanced)
    {
        for (int i = 0; i < cells.Count; i++)
        {
            if (players == null)
            {
                cells[i].SetNull();
            }
            else
            {
                // Assumes players has at least as many entries as cells.
                var pid = players[i];

                int vtype = 0;
                if (advanced != null)
                {
                    if (advanced.Contains(pid))
                    {
                        vtype = 1;
                    }
                    else
                    {
                        vtype = 2;
                    }
                }
                // Any nonzero pid is passed to SetEnemy, where it is used as an index into the
                // match role table.
                if (pid == 0)
                    cells[i].SetOur();
                else
                    cells[i].SetEnemy(pid);
            }
        }
    }

}
