/*
 * Dresses a DragonBones character preview to match the unit chosen in ArmsSelectUI, or, when
 * nothing is chosen, the unit in the role's battle slot Index. Each frame, Update looks up that
 * unit's skinName. Only when the unit id changes does it set up to three named parts to their
 * first-level display and then set every part in partList2 to its job's default display. Skin
 * names starting with "2" switch to model2's armature instead of model1, with "2" characters
 * removed before building display names such as job_slot_01.
 */
using DragonBones;
using UnityEngine;

public class ModelSkinUpdate : MonoBehaviour
{
    public GameObject model1;
    public GameObject model2;

    #region 队长外框架
    /// <summary>
    /// Start sets display 0 on each of these slots that exists in the armature.
    /// </summary>
    string[] teamSkin =//队长框架
    new string[]
    {
            "头",
            "左上臂",  "左下臂",
            "右上臂",  "右下臂",
            "上半身",  "下半身", "左大腿", "左小腿",
             "右大腿","右小腿",
            "左脚","右脚"
    };
    #endregion 

    #region 人物骨骼动画

    /// <summary>
    /// Last unit id applied. It is compared every frame so that slots are reset only when the unit
    /// changes; it starts at 0.
    /// </summary>
    private int currId;
    private UnityArmatureComponent anim;
    /// <summary>
    /// The selection index or battle slot key this preview follows. It is compared with
    /// ArmsSelectUI.GetIndex and used as a key into currBattaleUnit.
    /// </summary>
    public int Index;
    //自己组装
    private string[] partList2 = new string[]
    {
            "胸甲",
            "头盔",
            "左肩胛",
            "左护腕",
            "右肩胛",
            "右护腕",
            "武器",
            "箭袋",
            "裙摆",
            "斗篷",
            "披风",
            "盾",
            "布袋"
    };
    public 技能 位置1 = 技能.矿工_包;
    public 技能 位置2 = 技能.矿工_包;
    public 技能 位置3 = 技能.矿工_包;
    public string 职业 = string.Empty;
    /// <summary>
    /// Slot names for the three skill parts; an empty name skips that part.
    /// </summary>
    public string 部位1 = string.Empty;
    public string 部位2 = string.Empty;
    public string 部位3 = string.Empty;

    int prev1Lv = -1;
    int prev2Lv = -1;
    int prev3Lv = -1;

    /// <summary>
    /// anim comes from the first armature found among the children. Update is called directly so
    /// the preview is dressed before the first frame.
    /// </summary>
    void Start()
    {
        if (anim == null)
        {
            anim = GetComponentInChildren<UnityArmatureComponent>();
        }

        for (int i = 0; i < teamSkin.Length; i++)
        {
            var slot = anim.armature.GetSlot(teamSkin[i]);
            if (slot != null)
            {
                slot.displayIndex = 0;
            }
        }
        Update();
    }


    void Update()
    {
        if (MainData.role != null)
        {
            // A nonzero selectID takes precedence over the saved battle slot.
            if(ArmsSelectUI.Instance.selectID != 0)
            {
                职业 = MainData.allSeeds.units[ArmsSelectUI.Instance.selectID].skinName;
                // Only the preview whose Index equals the selection's index is redressed, but
                // currId is updated for every preview, so the others skip this unit until the
                // selection changes.
                if(currId!= ArmsSelectUI.Instance.selectID && ArmsSelectUI.Instance.GetIndex==Index)
                {
                    if (部位1 != string.Empty)
                    {
                        _SetSlotBySkillLv(位置1, 职业, 部位1, 0);
                    }
                    if (部位2 != string.Empty)
                    {
                        _SetSlotBySkillLv(位置2, 职业, 部位2, 0);
                    }
                    if (部位3 != string.Empty)
                    {
                        _SetSlotBySkillLv(位置3, 职业, 部位3, 0);
                    }
                    InitSlotByList(职业, partList2, false);
                }
                currId = ArmsSelectUI.Instance.selectID;
            }
            else
            {
                // The guard is by count, which matches the keys while they run from 1 to Count, as
                // InitRole and UpdateUnlockList add them in order.
                if (Index <= MainData.role.currBattaleUnit.Count)
                {
                    职业 = MainData.allSeeds.units[MainData.role.currBattaleUnit[Index]].skinName;
                    if (currId != MainData.role.currBattaleUnit[Index])
                    {
                        if (部位1 != string.Empty)
                        {
                            _SetSlotBySkillLv(位置1, 职业, 部位1, 0);
                        }
                        if (部位2 != string.Empty)
                        {
                            _SetSlotBySkillLv(位置2, 职业, 部位2, 0);
                        }
                        if (部位3 != string.Empty)
                        {
                            _SetSlotBySkillLv(位置3, 职业, 部位3, 0);
                        }
                        InitSlotByList(职业, partList2, false);
                    }
                    currId = MainData.role.currBattaleUnit[Index];
                }
            }
           
        }
    }

    /// <summary>
    /// lv is zero-based on input: it is raised by 1, capped at 4, then zero-padded, so lv 0 selects
    /// job_slot_01 and lv 7 selects job_slot_04. This method also picks the active model from the
    /// "2" prefix and points anim at it, and SetSlotByJob later uses that anim. A missing slot or
    /// display name is logged, and the slot is left unchanged.
    /// </summary>
    public void _SetSlotBySkillLv(技能 skl, string jobName, string slotName, int lv)
    {
        if (jobName.StartsWith("2", System.StringComparison.Ordinal))
        {
            jobName = jobName.Replace("2",string.Empty);
            model2.SetActive(true);
            model1.SetActive(false);
            anim = model2.GetComponent<UnityArmatureComponent>();
        }
        else
        {
            model2.SetActive(false);
            model1.SetActive(true);
            anim = model1.GetComponent<UnityArmatureComponent>();
        }
        lv++;
        if (lv >= 5)
        {
            lv = 4;
        }
        string lvStr = lv < 10 ? "0" + lv : lv.ToString();
        Slot slot = anim.armature.GetSlot(slotName);
        if (slot == null)
        {
            Debug.LogError("找不到slot: " + slotName);
            return;
        }
        string skinName = jobName + "_" + slotName + "_" + lvStr;
        for (int i = 0; i < slot._displayDatas.Count; i++)
        {
            if (slot._displayDatas[i].name == skinName)
            {
                slot.displayIndex = i;
                return;
            }
        }
        Debug.LogError("Slot" + slotName + "找不到换装: " + skinName);
    }

    public void InitSlotByList(string jobName, string[] list, bool showError = true)
    {
        for (int i = 0; i < list.Length; i++)
        {
            SetSlotByJob(jobName, list[i], 0, showError);
        }
    }

    /// <summary>
    /// Tries display names in order, job_slot_01 first and then job_slot, and uses the first match.
    /// If nothing matches, a chest-plate slot is hidden with display index -1 while other slots
    /// keep their display. showError silences only missing slots; a missing display is always
    /// logged.
    /// </summary>
    public void SetSlotByJob(string jobName, string slotName, int team, bool showError = true)
    {
        string skinNameF = string.Empty;
        if (jobName.StartsWith("2", System.StringComparison.Ordinal))
        {
            jobName = jobName.Replace("2", string.Empty);
        }
        Slot slot = anim.armature.GetSlot(slotName);
        if (slot == null)
        {
            if (showError)
            {
                Debug.LogError("找不到slot: " + slotName); ;
            }
            return;
        }
        int idx = -1;
        string skinName = jobName + skinNameF + "_" + slotName + "_01";
        idx = FindSkinIdxByName(slot, skinName);
        if (idx == -1)
        {
            string skinName2 = jobName + skinNameF + "_" + slotName;
            idx = FindSkinIdxByName(slot, skinName2);
        }
        if (idx == -1)
        {
            string skinName3 = jobName + "_" + slotName + "_01";
            idx = FindSkinIdxByName(slot, skinName3);
        }
        if (idx == -1)
        {
            string skinName4 = jobName + "_" + slotName;
            idx = FindSkinIdxByName(slot, skinName4);
        }
        if (idx == -1)
        {
            Debug.LogError("Slot" + slotName + "找不到换装: " + skinName);
            if (slotName.Contains("胸甲"))
            {
                slot.displayIndex = -1;
            }
        }
        else
        {
            slot.displayIndex = idx;
        }
    }

    /// <summary>
    /// Returns the first display index whose name matches, or -1 when slot is null or nothing
    /// matches.
    /// </summary>
    public int FindSkinIdxByName(Slot slot, string skinName)
    {
        if (slot != null)
            for (int i = 0; i < slot._displayDatas.Count; i++)
            {
                if (slot._displayDatas[i].name == skinName)
                {
                    return i;
                }
            }
        return -1;
    }


    #endregion
}
