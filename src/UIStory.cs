/*
 * Runs the story-mode screen. It takes a save slot and a difficulty, lays out the level map for
 * one of three chapters (0, 1 or 2), starts a battle for the selected level, and on the battle's
 * end shows the win or fail panels and hands out rewards. selIdx is the zero-based selected level
 * across all chapters, so the level number is selIdx + 1. Map drawing, battle creation and win
 * handling all read and change it, and Chapter offsets map indices by 20 per chapter. Battles are
 * cloned from gb, and their end, reset and exit callbacks come back here to update
 * MainData.role.story, save and redraw the map. Most screen changes run inside UIManager fade-out
 * callbacks, so panels switch while the screen is covered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WB01.GD;
using WB01.SD;

public class UIStory : UIBase
{
    public Image winImg;
    public Image FailImg;
    public ScrollRect scorllRect;
    public Transform mapRoot;
    public Transform mapRoot1;       //添加的第二章
    public Transform mapRoot2;       //添加的第三章
    /// <summary>
    /// Chapter index 0, 1 or 2. It picks which map root is shown and adds 20 per chapter to level
    /// indices, so chapter 1's fourth point is selIdx 23.
    /// </summary>
    public int Chapter=0;
    float sliderWidth;

    public GameObject cell;
    public GameObject scaleGo;
    public GameObject btnOk;
    public GameObject bigreward;
    public Transform rewardIconParent;
    public GameObject BGView;
    public GameObject diffView;
    public GameObject winView;
    public GameObject failView;
    public GameObject mapView;
    public UIStory_LoadView loadView;
    public UIStory_StoryView storyView;
    public Text tUnlock;
    public GBattle gb;
    public Image imgSlider;
    public Text txtWin;
    public Text txtFail;
    public Text txtRMB;
    public Text txtSKL;
    public Text txtRMB2;
    public Text txtBigReward;
    public Text txtTime;
    public GameObject btnDouble;
    public GameObject btnBigReward;
    public GameObject luckyWheel;
    public GameObject signDay;
    /// <summary>
    /// Index into MainData.role.storySaves of the slot that Continue loads. EnterBattle or a save
    /// card sets it before calling Continue.
    /// </summary>
    public int MaxIndex;
    /// <summary>
    /// Zero-based selected level. -1 means none is chosen yet, and UpdateMap then selects the
    /// story's current level.
    /// </summary>
    private int selIdx = -1;
    private GBattle battle;
    /// <summary>
    /// Currency reward for the level being played, after the difficulty bonus. It is set in
    /// _CreateBattle and paid into role.rmb times adRate in Btwin.
    /// </summary>
    private int rewardRMB;
    /// <summary>
    /// Multiplier on rewardRMB. UpdateADReward resets it to 1 for each win, WinDouble raises it to
    /// 2, and WinBigReward sets it to the rate the big-reward view returns.
    /// </summary>
    private int adRate = 1;
    /// <summary>
    /// Last values drawn by Update; -1 makes the first frame with a story redraw both texts.
    /// </summary>
    private int _rmb = -1;
    private int _sklp = -1;

    /// <summary>
    /// Slot that NewStory writes into, set by ShowDiff.
    /// </summary>
    public int saveSlot;

    void Start()
    {
        //解决英文适配问题
        if (Lng._curLang == "en")
        {
            winImg.sprite = Resources.Load<Sprite>("LangImage/胜利_en");
            FailImg.sprite = Resources.Load<Sprite>("LangImage/bgFail_en");
            btnDouble.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-28_en");
            btnBigReward.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-32_en");
        }
        else
        {
            winImg.sprite = Resources.Load<Sprite>("LangImage/胜利");
            FailImg.sprite = Resources.Load<Sprite>("LangImage/bgFail");
            btnDouble.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-28");
            btnBigReward.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("LangImage/g-32");
        }
        // Full slider width, cached before any resize; the big-reward bar is later drawn as
        // sliderWidth times progress.
        sliderWidth = imgSlider.rectTransform.sizeDelta.x;
        // ShowMap refreshes the side icons at once and redraws the map of the current Chapter
        // behind a fade.
        ShowMap();

        // A tap on the guide overlay then enters the selected level; GuideClick2 unhooks itself so
        // later taps do nothing here.
        UIManager.instance.GuideView.GetComponent<GuideView>().clickFun = GuideClick2 ;
    }

    //章节params
    public void Show_Chapter(int tag)
    {
        base.Show();
        // Only tags 0, 1 and 2 switch roots. Each branch points the ScrollRect at the chosen root
        // and hides the other two, so scrolling moves the visible map. Any other tag stores
        // Chapter but leaves the previous root shown.
        Chapter=tag;
        if (Chapter == 0)
        {
            scorllRect.content=mapRoot.GetComponent<RectTransform>();
            mapRoot.gameObject.SetActive(true);
            mapRoot1.gameObject.SetActive(false);
            mapRoot2.gameObject.SetActive(false);
        }
        else if (Chapter == 1)
        {
            scorllRect.content=mapRoot1.GetComponent<RectTransform>();
            mapRoot.gameObject.SetActive(false);
            mapRoot1.gameObject.SetActive(true);
            mapRoot2.gameObject.SetActive(false);
        }
        else if (Chapter == 2)
        {
            scorllRect.content=mapRoot2.GetComponent<RectTransform>();
            mapRoot.gameObject.SetActive(false);
            mapRoot1.gameObject.SetActive(false);
            mapRoot2.gameObject.SetActive(true);
        }
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Win animation, started by UpdateADReward. After short waits it shows child 0 of
    /// rewardIconParent and fills children from index 1 on with the awards in UIAwardBox's list. It
    /// then grows the big-reward bar to bigRewardRate, picks the double or the big-reward button,
    /// scales scaleGo in and finally shows btnOk.
    /// </summary>
    IEnumerator Addrewardicon()
    {
        yield return new WaitForSeconds(0.8f);
        txtBigReward.enabled = false;
        bigreward.SetActive(false);
        // rewardiNums holds a single zero, so only child 0 is switched on, and the following loop
        // waits 0.5 seconds once.
        int[] rewardiNums = new int[1];
        for (int i = 0; i < rewardiNums.Length; i++)
        {
            rewardIconParent.GetChild(rewardiNums[i]).gameObject.SetActive(true);
        }
        for (int i = 0; i < rewardiNums.Length; i++)
        {
            yield return new WaitForSeconds(0.5f);
        }
        for (int i = 0; i < UIAwardBox.Instance.allawardList.Count; i++)
        {
            string award = UIAwardBox.Instance.allawardList[i];
            // Award i goes to child i + 1 because child 0 is the icon shown above; missing
            // children are cloned from cell. AllAdrate relies on the same offset.
            var go = rewardIconParent.childCount > (i + 1) ? rewardIconParent.GetChild(i + 1).gameObject : Instantiate<GameObject>(cell, rewardIconParent);
            go.GetComponent<RewardIcon>().SetData(award);
            go.SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }
        txtBigReward.enabled = true;
        bigreward.SetActive(true);
            float progress = 0;
            float stepTime = 1f / 60;
            // The bar grows by value / stepCount every 1/60 second, about 18 steps over 0.3
            // seconds. For example, a rate of 0.4 adds about 0.022 a step and is clamped to 0.4 on
            // the last. A rate of 0 skips the loop.
            float stepCount = 0.3f / stepTime;
            float value = MainData.role.bigRewardRate;
            while (progress < value)
            {
                progress += value / stepCount;
                if (progress >= value)
                {
                    progress = value;
                }
                // Height is fixed at 37; only the width tracks progress, e.g. rate 0.6 gives 60
                // percent of sliderWidth.
                imgSlider.rectTransform.sizeDelta = new Vector2(sliderWidth * progress, 37);
                txtBigReward.text = Lng.GetText("大奖进度") + ":" + (int)(progress * 100) + "%";
                yield return new WaitForSeconds(stepTime);
        }
        // Below 1, the text keeps the exact percentage and an ad page is shown. At 1, the
        // big-reward button replaces the double button and WinBigReward opens at once.
        if (MainData.role.bigRewardRate < 1)
        {
            txtBigReward.text = Lng.GetText("大奖进度") + ":" + (int)(MainData.role.bigRewardRate * 100) + "%";
            MainData.ShowBattleADPage();
        }
        else
        {
            txtBigReward.text = Lng.GetText("开启大奖");
        }
        btnDouble.SetActive(true);
        btnBigReward.SetActive(false);
        if (MainData.role.bigRewardRate >= 1)
        {
            btnDouble.SetActive(false);
            btnBigReward.SetActive(true);
            WinBigReward();
        }
        yield return new WaitForSeconds(0.5f);
        // scaleGo starts at 1.8 and shrinks by a factor of 0.9 every 0.02 seconds until it is at
        // most 1. That takes six steps and ends near 0.957, not exactly 1.
        scaleGo.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
        scaleGo.SetActive(true);
        while (scaleGo.transform.localScale.x > 1f)
        {
            scaleGo.transform.localScale = scaleGo.transform.localScale * 0.9f;
            yield return new WaitForSeconds(0.02f);
        }
        yield return new WaitForSeconds(0.5f);
        btnOk.SetActive(true);
    }

    void GuideClick2()
    {
        // The callback is cleared before entering, so a later tap on the guide overlay no longer
        // calls this.
        UIManager.instance.GuideView.GetComponent<GuideView>().clickFun = null;
        UIManager.instance.GuideView.SetActive(false);

        EnterBattle();
    }

    /// <summary>
    /// 进入选中关卡
    /// </summary>
    public void EnterBattle()
    {
        Debug.Log(selIdx);
        //没有当前存档
        int curlv = -1;
        // Finds the slot with the furthest level; MaxIndex is left unchanged when every slot is
        // null. The live story's slot, once a card or NewStory has made one live, comes first.
        for (int i = 0; i < MainData.role.storySaves.Count; i++)
        {
            var save = MainData.role.storySaves[i];
            if(save != null)
            {
                if(save.curSceneId > curlv)
                {
                    curlv = save.curSceneId;
                    MaxIndex = i;
                }
            }
        }
        // live is -1 when the current story object is not found in the list, and then MaxIndex
        // keeps the furthest slot.
        int live = MainData.role.storySaves.IndexOf(MainData.role.story);
        if (live >= 0)
        {
            MaxIndex = live;
        }
        // With no save at all, a new story starts at difficulty 1 in saveSlot. If the selected
        // level is below the live story's curSceneId, ShowDiff opens for slot MaxIndex; otherwise
        // that slot continues at its saved difficulty. For example, curSceneId 5 and selIdx 2 give
        // 3 < 5, so ShowDiff runs.
        if(curlv == -1)
        {
            NewStory(1);
        }
        else if(selIdx + 1 < MainData.role.story.curSceneId)
        {
            ShowDiff(MaxIndex);
        }
        else
        {
            Continue(MainData.role.storySaves[MaxIndex].diff);
        }
    }

    public void Continue(int diff)
    {
        diffView.SetActive(false);

        // MaxIndex must point at a filled slot. That save becomes the live story, and its stored
        // difficulty is overwritten by diff.
        MainData.role.story = MainData.role.storySaves[MaxIndex];
        MainData.role.story.diff = diff;
        UIManager.instance.GetView<UIUpgrade>().Show(MainData.GMode.故事);
    }

    public void NewStory(int diff)
    {
        // Fresh campaign: units 1 and 2, no job upgrades, no skill points, level 1 (also the one selected).
        MainData.role.story = new GD_Story();
        MainData.role.story.units = new List<int>();
        MainData.role.story.units.Add(1);
        MainData.role.story.units.Add(2);
        MainData.role.story.JobLvUp = new Dictionary<int, int>();
        MainData.role.story.sklP = 0;
        MainData.role.story.curSceneId = 1;
        selIdx = 0;
        MainData.role.story.diff = diff;
        // The new story replaces whatever saveSlot held and is saved before the intro plays.
        MainData.role.storySaves[saveSlot] = MainData.role.story;
        MainData.SaveGame();

        // When the intro pictures end, the map is redrawn and level 1 (selIdx 0) starts without a
        // second fade, since CreateBattle gets -1 and false.
        UIManager.instance.FadeOut(()=>{
            UIManager.instance.FadeIn();
            storyView.Play(()=>{
                ClearView(true);
                UpdateMap();
                CreateBattle(-1,false);
            });
        },0.5f);
    }

    public void StartBattle(int sid)
    {
        //第一关才先进入剧情动画
        if(MainData.role.story.curSceneId == 1)
        {
            UIManager.instance.FadeOut(()=>{
                UIManager.instance.FadeIn();
                storyView.Play(()=>{
                    CreateBattle(sid);
                });
            },0.5f);
        }
        else
        {
            CreateBattle(sid);
        }
    }

    public void CreateBattle(int sid)
    {
        CreateBattle(sid,true);
    }

    public void CreateBattle(int sid,bool hasFadeOut)
    {
        // Pass false only from a callback that is already behind a fade, as NewStory's intro
        // callback is.
        if(hasFadeOut)
        {
            UIManager.instance.FadeOut(()=>{
                _CreateBattle(sid);
            },0.15f);
        }
        else
        {
            _CreateBattle(sid);
        }
    }

    /// <summary>
    /// Builds the battle for level sid, where -1 means selIdx + 1. It hides this screen, clones gb
    /// under gb's parent, wires the end, reset and exit callbacks, and fills the win, fail, unlock
    /// and reward texts from the level's scene data.
    /// </summary>
    private void _CreateBattle(int sid)
    {
        UIManager.instance.FadeIn();

        if(sid == -1)
        {
            sid = selIdx + 1;
        }
        gameObject.SetActive(false);
        SD_Scene scene = MainData.allSeeds.scenes[sid];
        GD_Battle battledata = new GD_Battle();
        battledata.InitWithStory(sid);

        UIBattle ui = UIManager.instance.GetView<UIBattle>();

        battle = Instantiate<GBattle>(gb, gb.transform.parent);
        battle.CreateNewBattle(battledata, ui, MainData.GMode.故事, MainData.role.story.diff, (进攻策略)scene.AIAttack, (撤退策略)scene.AIFallback, scene.atkBP);
        battle.onBattleEnd = OnBattleEnd;
        // Reset closes this battle and builds a fresh one for the same sid behind a fade. Exit
        // closes it and returns to the map without a fade.
        battle.onResetBattle = ()=>{
            battle.CloseBattle();
            gameObject.SetActive(true);
            CreateBattle(sid);
        };
        battle.onExitBattle = ()=>{
            battle.CloseBattle();
            gameObject.SetActive(true);
            UpdateMap();
            ShowMap(false);
        };

        txtWin.text = scene.winString;
        txtFail.text = scene.failString;
        if (scene.unlocks != null && scene.unlocks != string.Empty)
        {
            tUnlock.text = "解锁" + scene.unlocks;
        }
        else
        {
            tUnlock.text = string.Empty;
        }
        Debug.Log(tUnlock.text);
        UIWinView.Instance.unlockTx.text = tUnlock.text;
        rewardRMB = scene.rewardRMB;
        // Difficulty 2 adds 5, and difficulty 3 multiplies by 1.5 and truncates. A base of 15
        // gives 20 or 22; other difficulties keep the base.
        if (MainData.role.story.diff == 2)
        {
            rewardRMB = rewardRMB + 5;
        }
        else if (MainData.role.story.diff == 3)
        {
            rewardRMB = (int)(rewardRMB * 1.5f);
        }
        txtRMB2.text = rewardRMB.ToString();
        MainData.AddGatherData("第" + sid + "关", 1, 0, MainData.role.story.diff);
    }

    /// <summary>
    /// Team 0 counts as a win. A win records stats, advances the story only when the won level is
    /// its current one, moves selIdx on by one, raises bigRewardRate by 0.2 (capped at 1), hides
    /// the reward widgets and starts the win flow. Any other team shows the fail view and an ad
    /// page.
    /// </summary>
    public void OnBattleEnd(int winTeam)
    {
        // Putting this view last among its siblings draws the result panels over the rest of that
        // parent's UI.
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        ClearView(false);
        int passsecond = (int)battle.passTime;
        if (winTeam == 0)
        {
            GD_Story story = MainData.role.story;
            MainData.AddGatherData("第" + (selIdx + 1) + "关", 1, 1, MainData.role.story.diff);
            MainData.AddGatherData("第" + (selIdx + 1) + "关时间", passsecond, 1, MainData.role.story.diff);
            MainData.AddBadgesData("1", (selIdx + 1).ToString(), MainData.role.story.diff.ToString(), 1);
            MainData.SetVideoCount(MainData.GMode.故事, 1);
            // For example, curSceneId 7 and selIdx 6 advance the story to 8 and give a skill
            // point, while winning level 3 again only moves selIdx to 3.
            bool advanced = selIdx + 1 == story.curSceneId;
            if (advanced)
            {
                // Skill points come only while curSceneId is 40 or less before the increment.
                if (story.curSceneId <= 40)
                {
                    story.sklP++;
                }
                story.curSceneId++;
            }
            selIdx++;
            MainData.UpdateUnlockList();
            // Past level 20, the difficulty achievement fires on every win, replays included. A
            // second achievement fires when sklP is exactly 38.
            if (story.curSceneId > 20)
            {
                switch (MainData.role.story.diff)
                {
                    case 1:
                        GAchievement.FireAchievement(GAchievement.成就.简单难度完成);
                        break;
                    case 2:
                        GAchievement.FireAchievement(GAchievement.成就.困难难度完成);
                        break;
                    case 3:
                        GAchievement.FireAchievement(GAchievement.成就.疯狂难度完成);
                        break;
                }
                if (story.sklP == 38)
                {
                    GAchievement.FireAchievement(GAchievement.成就.不屑升级);
                }
            }

            // Five wins take the rate from 0 to 1; WinBigReward sets it back to 0 once the big
            // reward is taken.
            MainData.role.bigRewardRate += 0.2f;
            if (MainData.role.bigRewardRate > 1)
            {
                MainData.role.bigRewardRate = 1;
            }
            bigreward.SetActive(false);
            for (int k = 0; k < rewardIconParent.childCount; k++)
            {
                rewardIconParent.GetChild(k).gameObject.SetActive(false);
            }
            scaleGo.SetActive(false);
            btnOk.SetActive(false);
            btnDouble.SetActive(false);
            btnBigReward.SetActive(false);
            // After an advance, curSceneId - 1 is the level just finished; levels 1, 4, 6 and 10
            // first show an unlock panel, which then calls ShowWinView. A replay shows no panel.
            if (!advanced)
            {
                ShowWinView();
            }
            else if (story.curSceneId - 1 == 1)
            {
                UIManager.instance.GetViewTop<UIunlockModel>().ShowModel(2, ShowWinView);
            }
            else if (story.curSceneId - 1 == 4)
            {
                UIManager.instance.GetViewTop<UIunlockModel>().ShowModel(3, ShowWinView);
            }
            else if (story.curSceneId - 1 == 6)
            {
                UIManager.instance.GetViewTop<UIunlockModel>().ShowModel(4, ShowWinView);
            }
            else if (story.curSceneId - 1 == 10)
            {
                UIManager.instance.GetViewTop<UIunlockModel>().ShowModel(5, ShowWinView);
            }
            else
            {
                ShowWinView();
            }
            // passsecond is battle.passTime truncated to whole seconds and is added to the story's
            // total time before saving.
            txtTime.text = GameUtil.FormatTimeHHMMSS(passsecond);
            MainData.role.story.useSeconds += passsecond;
            MainData.SaveGame();
        }
        else
        {
            MainData.AddGatherData("第" + (selIdx + 1) + "关", 1, 2, MainData.role.story.diff);
            failView.SetActive(true);
            MainData.ShowBattleADPage();
        }

    }

    public void ShowWinView()
    {
        // With winViewState 0, UIAwardBox shows its own UI and then opens UIWinView with this
        // view's reward and battle time. With any other value, ShowNoUI is called and this view's
        // own winView runs Addrewardicon, with a side ad video offered while the big reward is not
        // yet full.
        if (MainData.role.winViewState == 0)
        {
            UIAwardBox.Instance.Show(() =>
             {

                 UIWinView.Instance.rewardRMB = rewardRMB;
                 UIWinView.Instance.gettime = battle.passTime;
                 UIWinView.Instance.Show(this, null, null, null);
             }, selIdx, (int)MainData.GMode.故事);
        }
        else
        {
            UIAwardBox.Instance.ShowNoUI(selIdx, (int)MainData.GMode.故事);
            winView.SetActive(true);
            UpdateADReward();
            if (MainData.role.bigRewardRate < 1)
            {
                SDKInterface.OpenWinViewLeftADVideo(() =>
                {
                });
            }
        }
    }

    public void UpdateADReward()
    {
        // Clears any earlier multiplier, so each win's shown reward starts at its base value
        // before the icon animation runs.
        adRate = 1;
        txtRMB2.text = (rewardRMB * adRate).ToString();
        StartCoroutine(Addrewardicon());
    }

    public void ShowRmbView()
    {
        UIManager.instance.GetViewTop<RightDaoJuView>().ShowDetailWithType((int)MainData.其它物品.钻石);
    }

    public void ChangeScene(int sid)
    {
        // sid is the point index inside the current chapter. For example, Chapter 2 and sid 4 give
        // selIdx 44, which is level 45.
        selIdx = sid+20*Chapter;
        UpdateMap();
        Debug.Log(selIdx);
    }
    /// <summary>
    /// Draws the current chapter's points. The selected point gets state 1, a point whose index i
    /// is at least curlv gets 0, and the others get 2. It also scrolls the map when the selection
    /// is the story's current level.
    /// </summary>
    void UpdateMap()
    {
        int idxEndCount=0;
        if(Chapter==0){
            idxEndCount=mapRoot.childCount;
        }
        else if(Chapter==1){
            idxEndCount=mapRoot1.childCount;
        }
        else if(Chapter==2){
            idxEndCount=mapRoot2.childCount;
        }

        int curlv = 1;
        if (MainData.role.story !=null )
        {
            // curlv is the story's current level, capped at this chapter's last point. For
            // example, Chapter 1 with 20 points and curSceneId 45 gives 25 > 20, so curlv is 40.
            curlv = MainData.role.story.curSceneId - 20 * Chapter >idxEndCount? 20 * Chapter + idxEndCount : MainData.role.story.curSceneId;
        }
        if (selIdx == -1)
        {
            selIdx = curlv - 1;
        }
        // The selection is clamped to the last point of this chapter.
        if (selIdx > idxEndCount - 1+20*Chapter)
        {
            selIdx = idxEndCount - 1 + 20 * Chapter;
        }
        for (int i = 0; i < idxEndCount; i++)
        {
            int state = selIdx - 20 * Chapter == i ? 1 : 2;
            if (i >= curlv)
            {
                if (state != 1)
                {
                    state = 0;
                }
            }
            if(Chapter==0){
                SetPoint(mapRoot.GetChild(i).gameObject, state, i);
            }
            else if(Chapter==1){
                SetPoint(mapRoot1.GetChild(i).gameObject, state, i);
            }
            else{
                SetPoint(mapRoot2.GetChild(i).gameObject, state, i);
            }
        }
        if (MainData.role.story != null)
        {
            // The map scrolls only when the current level is selected. Levels 9 to 14 of the
            // chapter move x to -600 and level 15 onward to -1230; lower levels leave the position
            // as it was.
            if (selIdx == MainData.role.story.curSceneId - 1)
            {
                Vector3 v3=mapRoot.localPosition;
                var t=mapRoot;
                if (Chapter== 1)
                {
                    v3=mapRoot1.localPosition;
                    t=mapRoot1;
                }
                else if(Chapter==2){
                    v3= mapRoot2.localPosition;
                    t=mapRoot2;
                }
                if (MainData.role.story.curSceneId - 20 * Chapter >= 9  && MainData.role.story.curSceneId - 20 * Chapter<15) 
                {
                    t.localPosition = new Vector3(-600f, v3.y, v3.z);
                }
                else if(MainData.role.story.curSceneId - 20 * Chapter >=15 )
                {
                    t.localPosition =new Vector3(-1230f, v3.y, v3.z);
                }
            }
        }
    }

    /// <summary>
    /// i is the index within the chapter, and the absolute level is i + 1 + 20 * Chapter. Points
    /// above curSceneId are hidden. The current level shows the sword, earlier levels show the pass
    /// mark, and both are clickable. The name is read from allSeeds.scenes by that level number.
    /// </summary>
    public void SetPoint(GameObject point, int state, int i)
    {
        Debug.Log(state);
        int maxid = 1;
        if (MainData.role.story != null)
        {
            maxid = MainData.role.story.curSceneId;
        }
        point.transform.FindEx("btnPoint").GetComponent<Button>().enabled = maxid >= i + 1 + 20 * Chapter;
        point.transform.FindEx("imgSword").gameObject.SetActive(maxid <= i + 1 + 20 * Chapter);
        point.transform.FindEx("PassImg").gameObject.SetActive(maxid > i + 1 + 20 * Chapter );
        point.transform.FindEx("noselect").gameObject.SetActive(state != 1);
        point.transform.FindEx("selected").gameObject.SetActive(state == 1);
        point.gameObject.SetActive(maxid >= i + 1 + 20 * Chapter);
        point.transform.FindEx("Text").GetComponent<TextEx>().text=MainData.allSeeds.scenes[i+1+20*Chapter].name;
    }
    public void ClearView(bool ShowBG)
    {
        // Every sub-panel is hidden, so the caller can then show just the one it needs.
        mapView.SetActive(false);
        diffView.SetActive(false);
        winView.SetActive(false);
        failView.SetActive(false);
        loadView.gameObject.SetActive(false);
    }

    /// <summary>
    /// 选中存档显示难度
    /// </summary>
    public void ShowDiff(int slotIdx)
    {
        // A following NewStory writes into this slot.
        saveSlot = slotIdx;
        diffView.SetActive(true);
        SDKInterface.ShowBanner();
    }

    /// <summary>
    /// 关闭难度选择界面
    /// </summary>
    public void CloseDiff()
    {
        mapView.SetActive(true);
        diffView.SetActive(false);
        SDKInterface.CloseBanner();
    }

    public void ShowUILuckyWheel()
    {
        var ui = UIManager.instance.GetView<UILuckyWheel>();
        // The lucky wheel and the sign board both call back into UpdateMapView, so their icons
        // follow the new counts.
        ui.onWheel = UpdateMapView;
        ui.Show();
    }

    public void ShowUIADShop()
    {
        UIManager.instance.GetView<UIADShop>().Show();
    }

    public void ShowUISignBoard()
    {
        var ui = UIManager.instance.GetView<UISignBoard>();
        ui.onSign = ()=>{
            UpdateMapView();
        };
        ui.onClose = UpdateMapView;
        ui.Show();
    }

    public void UpdateMapView()
    {
        // The wheel icon shows while WheelCount is above zero, and the sign icon while CanSign is
        // true.
        luckyWheel.SetActive(UILuckyWheel.WheelCount() > 0);
        signDay.SetActive(UISignBoard.CanSign());
    }

    public void ShowMap(bool hasFade = true)
    {
        // The icons refresh at once; the map is redrawn behind a 0.2 second fade unless hasFade is
        // false.
        UpdateMapView();
        if(hasFade)
        {
            UIManager.instance.FadeOut(()=>{
                ClearView(true);
                UpdateMap();
                mapView.SetActive(true);
                UIManager.instance.FadeIn(null,0.2f);
            },0.2f);
        }
        else
        {
            ClearView(true);
            UpdateMap();
            mapView.SetActive(true);
        }
    }

    public void Btwin()
    {
        SDKInterface.CloseWinViewLeftVideo(() =>
        {
           
        });
               //领取翻倍奖励
        MainData.role.rmb += rewardRMB*adRate;
        // role.rmb gets rewardRMB times adRate, for example 20 doubled to 40. The listed awards'
        // extra share was already added by AllAdrate.
        WinOK();
    }

    public void WinOK()
    {
        // The game is saved before the battle closes, then the map returns without a fade.
        MainData.SaveGame();
        battle.CloseBattle();
        ShowMap(false);
    }

    public void WinDouble()
    {
        SDKInterface.BattleWin_ADVideo(() =>
        {
            // On ad success, the rate becomes 2, AllAdrate adds one extra copy of each listed
            // award, and the button hides, so the double is offered once per win.
            adRate = 2;
            AllAdrate(adRate);
            txtRMB2.text = (rewardRMB * adRate).ToString();
            btnDouble.SetActive(false);
        });
    }

    /// <summary>
    /// Only when winViewState is non-zero: each award string is split on commas into an id and a
    /// count, and rate - 1 extra copies are added. Three 其它物品 ids go to role.rmb, crystals and
    /// StoneMaterials; any other id goes to role.items. For example, a count of 30 at rate 2 adds
    /// 30.
    /// </summary>
    private void AllAdrate(int rate)
    {
        if(MainData.role.winViewState!=0)
        {
            for (int i = 0; i < UIAwardBox.Instance.allawardList.Count; i++)
            {
                string award = UIAwardBox.Instance.allawardList[i];
                string[] parts = System.Text.RegularExpressions.Regex.Split(award, ",", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                int count = int.Parse(parts[1]);
                if (int.Parse(parts[0]) == (int)MainData.其它物品.钻石)
                {
                    MainData.role.rmb += count * (rate - 1);
                }
                else if (int.Parse(parts[0]) == (int)MainData.其它物品.水晶)
                {
                    MainData.role.crystals += count * (rate - 1);
                }
                else if (int.Parse(parts[0]) == (int)MainData.其它物品.石材)
                {
                    MainData.role.StoneMaterials += count * (rate - 1);
                }
                else
                {//其他道具
                    int itemnum = 0;
                    // TryGetValue leaves itemnum at 0 for an id not yet owned, so the entry is
                    // created holding just the extra.
                    MainData.role.items.TryGetValue(int.Parse(parts[0]), out itemnum);
                    itemnum += count * (rate - 1);
                    MainData.role.items[int.Parse(parts[0])] = itemnum;
                }
                MainData.SaveGame();
                // Icon i + 1 matches the layout built in Addrewardicon, and it is redrawn with the
                // multiplier.
                GameObject go = rewardIconParent.GetChild(i + 1).gameObject;
                go.GetComponent<RewardIcon>().SetRateNum(award, rate);
            }
        }   
    }

    public void WinBigReward()
    {
        //獎勵翻倍 基礎獎勵:
        UIBigADReward.baseReward = rewardRMB;
        // The first callback gets the chosen multiplier, applies it as WinDouble does, resets
        // bigRewardRate to 0 and saves. The second callback only brings the button back.
        var ui = UIManager.instance.GetViewTop<UIBigADReward>();
        btnBigReward.SetActive(false);
        ui.gameObject.SetActive(true);
        ui.SetData((rate)=>{
            adRate = rate;
            AllAdrate(adRate);
            txtRMB2.text = (rewardRMB * rate).ToString();
            MainData.role.bigRewardRate = 0;
            MainData.SaveGame();
        },()=>{
            btnBigReward.SetActive(true);
        });
    }

    public void FailOK()
    {
        // Closes the lost battle and fades back to the map.
        battle.CloseBattle();
        ShowMap();
    }

    public void ShowUpgrade()
    {
        UIManager.instance.FadeOut(()=>{
            UIManager.instance.GetView<UIUpgrade>().Show(MainData.GMode.故事);
            UIManager.instance.FadeIn(null,0.2f);
        },0.2f);
    }

    public void ShowShop()
    {
        UIManager.instance.FadeOut(()=>{
            UIManager.instance.GetView<UIShop>().Show();
            UIManager.instance.FadeIn(null,0.2f);
        },0.2f);
    }

    public void BackToLoginUI()
    {
        UIManager.instance.FadeOut(()=>{
            // CloseUI runs behind the fade, so this screen is gone before the login view appears.
            CloseUI();
            UIManager.instance.GetView<UILogin>().Show();
            UIManager.instance.FadeIn(null,0.2f);
        },0.2f);
    }

    public void BackToWordMap()
    {
        UIManager.instance.FadeOut(()=>{
            CloseUI();
            UIManager.instance.GetView<UIWordMap>().Show();
            UIManager.instance.FadeIn(null,0.2f);
        },0.2f);
    }

    void Update()
    {
        // Redraws the currency and skill-point texts only when one of them changed since the last
        // draw. Nothing is drawn while there is no live story.
        if(MainData.role.story == null)
        {
            return;
        }
        if(_rmb != MainData.role.rmb || _sklp != MainData.role.story.sklP)
        {
            _rmb = MainData.role.rmb;
            _sklp = MainData.role.story.sklP;
            txtRMB.text = _rmb.ToString();
            txtSKL.text = _sklp.ToString();
        }
    }
}
