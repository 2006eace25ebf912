/*
 * Shows a rank-reward box. Show records the player's current match level and starts a coroutine
 * that grows the closed box. OpenBox swaps to the opened box, rolls one reward for each box id
 * configured for that level, and spawns an icon for each reward. Because the level is read in Show
 * and kept in a field, OpenBox uses the level that was current when the view was shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using WB01.SD;

public class UIMatchLevelBox : UIBase
{

    public GameObject btnok;
    public GameObject des;
    public Transform root;
    public GameObject item;

    int getShowMatchLevelID;
    public GameObject closeGo;
    public GameObject openGo;
    public override void Show()
    {
        base.Show();
        getShowMatchLevelID = MainData.role.match_LevelId;
        closeGo.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        closeGo.SetActive(true);
        StartCoroutine("ChangeScale");
        openGo.SetActive(false);
    }

    /// <summary>
    /// Starts from 0, not the 0.1 set in Show, and adds 0.02 every 0.02 s. That is about 50 steps,
    /// so the box reaches full scale in roughly one second plus frame delays.
    /// </summary>
    IEnumerator ChangeScale()
    {
        float _scale = 0;
        while (_scale < 1)
        {
            _scale += 0.02f;
            closeGo.transform.localScale = new Vector3(_scale, _scale, _scale);
            yield return new WaitForSeconds(0.02f);
        }
        yield return null;
    }

    public void OpenBox()
    {
        des.SetActive(false);
        this.btnok.SetActive(true);
        this.closeGo.SetActive(false);
        this.openGo.SetActive(true);
        var duanweiData = MainData.allSeeds.mactchLevel[getShowMatchLevelID];
        //发级别奖励
        var strboxid = Regex.Split(duanweiData.BoxIds, ",", RegexOptions.None);
        string s = string.Empty;
        List<string> getrewardids = new List<string>();
        for (int i = 0; i < strboxid.Length; i++)
        {
            var boxid = int.Parse(strboxid[i]);
            var allboxData = MainData.allSeeds.AwardBox[boxid];
            var allboxAward = Regex.Split(allboxData.Award, ";", RegexOptions.None);
            // The int overload of Random.Range excludes the max, so with 3 awards the index is 0,
            // 1 or 2, each equally likely.
            var getindex = UnityEngine.Random.Range(0, allboxAward.Length);
            getrewardids.Add(allboxAward[getindex]);
        }
        Debug.Log(s);
        for (int i = 0; i < getrewardids.Count; i++)//创建ICON上去
        {
            GameObject g = Instantiate(item, root);
            g.GetComponent<MatchLvReward>().SetData(getrewardids[i]);
        }
    }
}
