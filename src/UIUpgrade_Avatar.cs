/*
 * Dresses a unit preview in its upgraded gear. Start puts every body slot on its first display.
 * Then, every frame, Update reads the unit's skinName for index and, for each of up to three
 * configured parts, reads that skill's level from the selected mode's JobLvUp. SetSlotBySkillLv
 * redraws only when that level differs from the one remembered in prev1Lv, prev2Lv or prev3Lv, so
 * the per-frame call does little once the gear is drawn. A redraw picks the active model, resets
 * the other equipment to the job's base look, then selects the display named job_part_level.
 */
using DragonBones;
using System;
using UnityEngine;
using WB01;

public class UIUpgrade_Avatar : MonoBehaviour
{
    public GameObject model1;
    public GameObject model2;
    private UnityArmatureComponent anim;
    /// <summary>
    /// With -1, or an index not in currBattaleUnit, the job name stays as set in the inspector.
    /// </summary>
    public int index = -1;
    readonly string[] teamSkin = {"头","左上臂","左下臂","右上臂","右下臂","上半身","下半身","左大腿","左小腿","右大腿","右小腿","左脚","右脚"};
    readonly string[] partList2 = { "胸甲", "头盔", "左肩胛", "左护腕", "右肩胛", "右护腕", "武器", "箭袋", "裙摆", "斗篷", "披风", "盾", "布袋" };
    public MainData.GMode mode = MainData.GMode.故事;
    public 技能 位置1 = 技能.矿工_包;
    public 技能 位置2 = 技能.矿工_包;
    public 技能 位置3 = 技能.矿工_包;
    public string 职业 = string.Empty;
    public string 部位1 = string.Empty;
    public string 部位2 = string.Empty;
    public string 部位3 = string.Empty;
    /// <summary>
    /// Holds the last level drawn for each part. Starting at -1 makes the first comparison differ
    /// from any level read as 0 or more, so the first Update draws each part.
    /// </summary>
    int prev1Lv = -1;
    int prev2Lv = -1;
    int prev3Lv = -1;
    // Start is called before the first frame update
    void Start()
    {
        if (anim == null)
        {
            anim = GetComponentInChildren<UnityArmatureComponent>();
        }
        // Body slots go to display 0, and any slot the armature lacks is skipped.
        for (int i = 0; i < teamSkin.Length; i++)
        {
            Slot slot = anim.armature.GetSlot(teamSkin[i]);
            if (slot != null)
            {
                slot.displayIndex = 0;
            }
        }
        Update();
    }

    private void Update()
    {
        if (MainData.role != null)
        {
            if (index != -1 && MainData.role.currBattaleUnit.ContainsKey(index))
            {
                //用skinName对相应id的seed对象辨认
                职业 = MainData.allSeeds.units[MainData.role.currBattaleUnit[index]].skinName;
            }
            // An empty part name is skipped, so a preview can show fewer than three upgraded
            // parts.
            if (部位1 != string.Empty)
            {
                prev1Lv = SetSlotBySkillLv(位置1, 职业, 部位1, prev1Lv);
            }
            if (部位2 != string.Empty)
            {
                prev2Lv = SetSlotBySkillLv(位置2, 职业, 部位2, prev2Lv);
            }
            if (部位3 != string.Empty)
            {
                prev3Lv = SetSlotBySkillLv(位置3, 职业, 部位3, prev3Lv);
            }
        }
    }

    /// <summary>
    /// 根据技能等级，调整兵种换装
    /// </summary>
    /// <param name="skl">技能id</param>
    /// <param name="jobName">职业名称</param>
    /// <param name="slotName">骨骼名称</param>
    public int SetSlotBySkillLv(技能 skl, string jobName, string slotName,int plv)
    {
        int lv = 0;
        // A mode outside these four cases, or a skill missing from the table, leaves lv at 0.
        switch (mode)
        {
            case MainData.GMode.故事:
                MainData.role.story.JobLvUp.TryGetValue((int)skl, out lv);
                break;
            case MainData.GMode.无尽:
                MainData.role.endless.JobLvUp.TryGetValue((int)skl, out lv);
                break;
            case MainData.GMode.锦标赛:
                MainData.role.match.JobLvUp.TryGetValue((int)skl, out lv);
                break;
            case MainData.GMode.石中剑:
                MainData.role.shizhongjian.JobLvUp.TryGetValue((int)skl, out lv);
                break;
        }
        if (plv != lv)
        {
            _SetSlotBySkillLv(skl, jobName, slotName, lv);
        }
        return lv;
    }
    public void _SetSlotBySkillLv(技能 skl, string jobName, string slotName, int lv)
    {
        // A job name starting with "2" selects the second model. Replace removes every "2" in the
        // name before skin names are built from it.
        if (jobName.StartsWith("2", StringComparison.Ordinal))
        {
            jobName = jobName.Replace("2", string.Empty);
            if (model1 != null && model2 != null)
            {
                model2.SetActive(true);
                model1.SetActive(false);
                // anim follows the visible model so that later slot lookups use its armature. If
                // either model is unset, anim keeps its previous armature.
                anim = model2.GetComponent<UnityArmatureComponent>();
            }
        }
        else
        {
            if (model1 != null && model2 != null)
            {
                model2.SetActive(false);
                model1.SetActive(true);
                anim = model1.GetComponent<UnityArmatureComponent>();
            }
        }
        // Resets the equipment slots to the job's base look before picking the leveled part,
        // all but the other parts, which keep their own leveled look; missing slots are not
        // logged here.
        InitSlotByList(jobName, Array.FindAll(partList2, p => p == slotName || (p != 部位1 && p != 部位2 && p != 部位3)), false);

        // Levels are stored from zero, skin suffixes count from one, and the suffix is capped at
        // 4: lv 0 becomes "01", lv 3 becomes "04", and lv 7 also becomes "04".
        lv++;
        if (lv >= 5)
        {
            lv = 4;
        }
        string lvStr = string.Empty;
        lvStr = lv < 10 ? "0" + lv : lv.ToString();
        Slot slot = anim.armature.GetSlot(slotName);
        if (slot == null)
        {
            Debug.LogError("找不到slot: " + slotName);
            return;
        }

        string curskinName = jobName + "_" + slotName + "_" + lvStr;
        Debug.Log(curskinName);
        for (int i = 0; i < slot._displayDatas.Count; i++)
        {
            if (slot._displayDatas[i].name == curskinName)
            {
                slot.displayIndex = i;
                return;
            }
        }
        // When the exact level has no display, this logs and falls back to the level-01 display.
        // If that is missing too, the slot keeps what InitSlotByList set.
        Debug.LogError("Slot" + slotName + "找不到换装: " + curskinName);
        string firstSkinName = jobName + "_" + slotName + "_01";
        for (int i = 0; i < slot._displayDatas.Count; i++)
        {
            if (slot._displayDatas[i].name == firstSkinName)
            {
                slot.displayIndex = i;
                return;
            }
        }
    }

    /// <summary>
    /// 一次初始化多个换装
    /// </summary>
    public void InitSlotByList(string jobName, string[] list, bool showError = true)
    {
        for (int i = 0; i < list.Length; i++)
        {
            // Each slot is handled on its own, so one missing slot or skin does not stop the rest
            // of the list.
            SetSlotByJob(jobName, list[i], 0, showError);
        }
    }
    /// <summary>
    /// 根据兵种类型，调整对应slot的外观
    /// </summary>
    /// <param name="jobName">兵种类型</param>
    /// <param name="slotName">骨骼名称</param>
    public void SetSlotByJob(string jobName, string slotName, int team, bool showError = true)
    {
        string lv2 = string.Empty;

        if (jobName.StartsWith("2", StringComparison.Ordinal))
        {
            jobName = jobName.Replace("2", string.Empty);
        }

        Slot slot = anim.armature.GetSlot(slotName);
        if (slot == null)
        {
            if (showError)
            {
                Debug.LogError("找不到slot: " + slotName);
            }
            return;
        }
        // Looks for the level-01 display first, then for a display named without a level suffix:
        // job A with slot X tries "A_X_01", then "A_X".
        int skinIdx = -1;
        string skinName = jobName + lv2 + "_" + slotName + "_01";
        skinIdx = FindSkinIdxByName(slot, skinName);
        if (skinIdx == -1)
        {
            string skinName1 = jobName + lv2 + "_" + slotName;
            skinIdx = FindSkinIdxByName(slot, skinName1);
        }
        if (skinIdx == -1)
        {
            string skinName1 = jobName + "_" + slotName + "_01";
            skinIdx = FindSkinIdxByName(slot, skinName1);
        }
        if (skinIdx == -1)
        {
            string skinName1 = jobName + "_" + slotName;
            skinIdx = FindSkinIdxByName(slot, skinName1);
        }
        if (skinIdx == -1)
        {
            // This is logged even when showError is false, because that flag covers only a missing
            // slot.
            Debug.LogError("Slot" + slotName + "找不到换装: " + skinName);
            return;
        }
        slot.displayIndex = skinIdx;
    }

    /// <summary>
    /// 提供一个skin的名称，查到这个skin对应的下标
    /// </summary>
    public int FindSkinIdxByName(Slot slot, string skinName)
    {
        // Returns the first matching index, or -1 for a null slot or when no display matches.
        if (slot != null)
        {
            for (int i = 0; i < slot._displayDatas.Count; i++)
            {
                if (slot._displayDatas[i].name == skinName)
                {
                    return i;
                }
            }
        }
        return -1;
    }
}
