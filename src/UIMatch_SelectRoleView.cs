/*
 * Builds the role picker. Start spawns one button per match head, greys out the locked ones, fires
 * the unlock achievements and shows the first head. A head is unlocked when the player's match win
 * count and match level both reach its needWinCount and needMatchLevel. Clicking a head calls
 * ChangeRole with its 1-based id, which shows either the OK button or an unlock hint. ChooseRole
 * stores the selection as playerRole, asks the parent UIMatch for the VS view, and saves.
 */
using Lean.Gui;
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

/// <summary>
/// 选择角色界面
/// </summary>
public class UIMatch_SelectRoleView : MonoBehaviour
{
    public Text txtUnlock;
    public Text txtRoleDesc;
    public GameObject btnOK;
    public Transform root;
    public GameObject unlockhead;
    /// <summary>
    /// Index into matchheads. Start resets it to 0 whatever value the Inspector holds.
    /// </summary>
    public int selIdx = 1;
    private void Start()
    {
        this.selIdx = 0;
        bool isAll = true;
        for (int i = 0; i < MainData.allSeeds.matchheads.Count; i++)
        {
            var head = MainData.allSeeds.matchheads[i];
            // For example, needWinCount 3 and needMatchLevel 2 unlock only when
            // GetMatchWinCount(0) is at least 3 and match_LevelId is 2 or more.
            bool unlocked = (head.needWinCount <= MainData.role.GetMatchWinCount(0) && head.needMatchLevel <= MainData.role.match_LevelId); //可以解锁头像
            GameObject go = Instantiate(unlockhead, root);
            // head is declared inside the loop, so each listener captures its own entry's id.
            go.GetComponent<Button>().onClick.AddListener(() => { ChangeRole(head.id); });
            if (!unlocked) { isAll = false; }
            Image headImage = go.GetComponentInChildren<Image>();
            headImage.color = unlocked ? Color.white : Color.gray;
            // Sprites are taken by loop index, so matchRoles must follow the same order as
            // matchheads.
            headImage.sprite = GSpritesData.instance.matchRoles[i];

            if (unlocked)
            {
                // Heads at indices 2 to 5 have their own achievements. These fire on every Start
                // while the head is unlocked.
                switch (i)
                {
                    case 2:
                        GAchievement.FireAchievement(GAchievement.成就.解锁弓箭手头像);
                        break;
                    case 3:
                        GAchievement.FireAchievement(GAchievement.成就.解锁矛士头像);
                        break;
                    case 4:
                        GAchievement.FireAchievement(GAchievement.成就.解锁巫师头像);
                        break;
                    case 5:
                        GAchievement.FireAchievement(GAchievement.成就.解锁巨人头像);
                        break;
                }
            }
        }
        if (isAll)
        {
            GAchievement.FireAchievement(GAchievement.成就.解锁所有头像);
        }
        // ChangeRole is not called here, so btnOK keeps its state from the scene until a head is
        // clicked.
        txtUnlock.gameObject.SetActive(false);
        UpdateView();
    }

    void UpdateView()
    {
        Debug.Log(this.selIdx);
        var head = MainData.allSeeds.matchheads[this.selIdx];
        txtRoleDesc.text = head.name + "\n" + head.desc;
        for (int i = 0; i < root.childCount; i++)
        {
            // Turns on the first child of the spawned head at index selIdx and turns it off on all
            // the others.
            root.GetChild(i).GetChild(0).gameObject.SetActive(this.selIdx == i);
        }
    }

    void ChangeRole(int i)
    {
        // Ids are treated as 1-based: clicking head id 1 selects matchheads[0].
        this.selIdx = i - 1;
        var head = MainData.allSeeds.matchheads[this.selIdx];
        btnOK.SetActive(head.needWinCount <= MainData.role.GetMatchWinCount(0) && head.needMatchLevel <= MainData.role.match_LevelId);

        txtUnlock.gameObject.SetActive(!btnOK.activeSelf);
        string text = Lng.GetText("锦标赛通关{0}次后解锁");
        txtUnlock.text = text.Replace("{0}", MainData.role.GetMatchWinCount(0) + "/" + head.needWinCount);
        // When a rank is required, its hint replaces the win-count hint, so only the rank name is
        // shown even if wins are also short.
        if (head.needMatchLevel != 0)
        {
            text = Lng.GetText("需要达到段位{0}后解锁");
            var duanwei = MainData.allSeeds.mactchLevel[head.needMatchLevel];
            txtUnlock.text = text.Replace("{0}", duanwei.name);
        }
        UpdateView();
    }

    public void ChooseRole()
    {
        SDKInterface.CloseBanner();
        this.gameObject.SetActive(false);
        var view = GetComponentInParent<UIMatch>();
        MainData.role.match.playerRole = this.selIdx;
        MainData.role.MatchWeekStart = true; //清除状态
        view.ShowVSView();
        MainData.SaveGame();
    }
}
