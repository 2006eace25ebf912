/*
 * Fills one ranking row from a match role: name, win rate cut to a whole percent, win points, and
 * the level those points map to.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ranking : MonoBehaviour
{
    public DuanWeiItem duanwei;
    public TextEx nicName;
    public TextEx shenglv;
    public TextEx shengdian;
    
    public void SetData(WB01.SD.SD_MatchRole sd)
    {
        nicName.text = sd.name;
        shenglv.text = Lng.GetText("胜率 ") + (int)sd.winprobability+"%";
        shengdian.text = Lng.GetText("胜点 ") + sd.winpoint;
        duanwei.SetData(MainData.GetDuanwei(sd.winpoint));
        
    }
}
