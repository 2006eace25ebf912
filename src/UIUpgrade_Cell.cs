/*
 * Builds one row of skill-upgrade buttons for a job and keeps their labels in step with the chosen
 * mode's levels. SetData clones the hidden template button once for each JobLvUp seed entry of
 * that job, keyed by the entry id. UpdateView then labels, enables and shows each clone. A click
 * spends one skill point in the active mode, raises that skill by one level and refreshes the row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WB01;
using WB01.SD;

public class UIUpgrade_Cell : MonoBehaviour
{
    public Text title;
    public Button btnSeed;
    /// <summary>
    /// UpdateView reads this with the indexer, so it must hold every id of the job. SetData fills
    /// it before its own first UpdateView call.
    /// </summary>
    Dictionary<int, Button> btnDict = new Dictionary<int, Button>();
    职业 job;
    MainData.GMode mode;
    public void SetData(职业 job, MainData.GMode mode)
    {
        this.job = job;
        this.mode = mode;
        // The template itself stays hidden; only its clones are made visible, in UpdateView.
        btnSeed.gameObject.SetActive(false);
        title.text = job.ToString();

        for (int i = 0; i < MainData.allSeeds.joblvups.Count; i++)
        {
            SD_JobLvUp data = MainData.allSeeds.joblvups[i];
            if (data.jobId != (int)job)
            {
                continue;
            }
            Button btn = Instantiate(btnSeed, btnSeed.transform.parent);
            // data is a new local on each pass, so every listener keeps its own id.
            btn.onClick.AddListener(() => { SklUpgrade(data.id); });
            btnDict[data.id] = btn;
        }
        UpdateView();
    }

    public void SklUpgrade(int sklId)
    {
        Debug.Log("oooooooooooooo");
        //如果有技能升级点数则可以按
        // Each mode checks and spends its own points; modes not listed spend the story's point
        // without raising any level.
        int sklP = mode == MainData.GMode.锦标赛 ? MainData.role.match.sklP : mode == MainData.GMode.无尽 ? MainData.role.endless.sklP : MainData.role.story.sklP;
        // With no points left, a click changes nothing and the row is not refreshed.
        if (sklP >= 1)
        {
            int lv = 0;
            switch (mode)
            {
                case MainData.GMode.故事:
                    MainData.role.story.sklP -= 1;
                    lv = MainData.role.story.GetSkillLv((技能)sklId);
                    MainData.role.story.SetSKillLv((技能)sklId, lv + 1);
                    // Achievement progress is recomputed from the whole level table of the mode
                    // just changed.
                    GAchievement.UpdateUpgrade(MainData.role.story.JobLvUp);
                    break;
                case MainData.GMode.锦标赛:
                    MainData.role.match.sklP -= 1;
                    lv = MainData.role.match.GetSkillLv((技能)sklId);
                    MainData.role.match.SetSKillLv((技能)sklId, lv + 1);
                    GAchievement.UpdateUpgrade(MainData.role.match.JobLvUp);
                    break;
                case MainData.GMode.无尽:
                    MainData.role.endless.sklP -= 1;
                    lv = MainData.role.endless.GetSkillLv((技能)sklId);
                    MainData.role.endless.SetSkillLv((技能)sklId, lv + 1);
                    GAchievement.UpdateUpgrade(MainData.role.endless.JobLvUp);
                    break;
                default:
                    MainData.role.story.sklP -= 1;
                    break;
            }
            UpdateView();
        }

    }

    public void UpdateView()
    {
        for (int i = 0; i < MainData.allSeeds.joblvups.Count; i++)
        {
            SD_JobLvUp data = MainData.allSeeds.joblvups[i];
            if (data.jobId != (int)job)
            {
                continue;
            }
            //获取通过故事数据的id来获取skillLv
            int lv = 0;
            // A mode outside these three cases shows Lv0.
            switch (mode)
            {
                case MainData.GMode.故事:
                    lv = MainData.role.story.GetSkillLv((技能)data.id);
                    break;
                case MainData.GMode.锦标赛:
                    lv = MainData.role.match.GetSkillLv((技能)data.id);
                    break;
                case MainData.GMode.无尽:
                    lv = MainData.role.endless.GetSkillLv((技能)data.id);
                    break;
            }
            //通过seeds获取的数据的id映射button
            Button btn = btnDict[data.id];
            //判断是否能升级 如果满级则关闭按钮升级功能
            btn.enabled = lv < data.maxLv;
            //改变并储存按钮的txt为技能名字（名称 lvup后的lv
            btn.GetComponentInChildren<Text>().text = data.name + "\n" + "Lv" + lv;
            //开启按钮
            btn.gameObject.SetActive(true);
        }

    }

}
