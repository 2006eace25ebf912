/*
 * Runs the reward-chest panel shown after a level. Show or ShowNoUI looks up the level's
 * comma-separated chest ids for the given mode, resets every chest to closed and free, and stores
 * the ids in listScenceAward. Show also starts a 15-second CountTime coroutine, while ShowNoUI
 * opens chest 0 at once. Each GetAward call charges diamonds by how many chests are already open
 * and picks a chest id by weight. It then picks one reward from that chest, credits the role and
 * saves. Next runs the stored callback and hides the panel.
 */
using DG.Tweening;
using Spine.Unity.Modules;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

public class UIAwardBox : MonoBehaviour
{
    public Image winImg;//胜利图片
    /// <summary>
    /// One "type,count" reward string is appended per opened chest; the list is replaced with a new
    /// one on every Show or ShowNoUI.
    /// </summary>
    public List<string> allawardList = new List<string>();
    private System.Action nextAction;
    public Button[] bts;
    public Text timeTx;
    /// <summary>
    /// Whole seconds left on the panel timer; Show sets it to 15 and CountTime lowers it by one per
    /// tick.
    /// </summary>
    private float secondsLeft;
    public GameObject reBt;
    public GameObject nextBt;

    public GameObject[] rmbImgGo;
    public GameObject[] boxOpen;
    public GameObject[] boxclose;

    public TextEx[] freeTx;
    public TextEx[] rmbTx;
    public TextEx bottomTx;

    public Image[] icons;

    public TextEx[] getawardRmbTx;

    /// <summary>
    /// Chest ids still able to be drawn; GetAward removes each id it picks, so the same chest entry
    /// is not drawn twice.
    /// </summary>
    List<int> listScenceAward = new List<int>();

    //关卡数
    private int LevelId;


    //模式类型
    private int modeType;

    //抽奖次数
    private int numAward;
    #region 唯一实例
    private static UIAwardBox _instance;
    public static UIAwardBox Instance
    {
        // FindObjectsOfTypeAll also returns inactive objects, so the panel is found while hidden;
        // the language check runs only on this first access, so winImg keeps the sprite chosen for
        // the language active at that moment.
        get { if (null == _instance) { _instance = Resources.FindObjectsOfTypeAll(typeof(UIAwardBox))[0] as UIAwardBox;
                string lang = Lng._curLang;
                if (lang == "en")
                {
                    _instance.winImg.sprite = Resources.Load<Sprite>("LangImage/胜利_en");
                }
                else
                {
                    _instance.winImg.sprite = Resources.Load<Sprite>("LangImage/胜利");
                }
            }
            return _instance; }
    }
    #endregion

    /// <summary>
    /// Ticks once per second while secondsLeft is above zero. WaitForSeconds uses scaled time, so a
    /// timeScale of 0 holds the countdown.
    /// </summary>
    IEnumerator CountTime()
    {

        while (secondsLeft > 0)
        {
            yield return new WaitForSeconds(1.0f);
            secondsLeft -= 1;
            timeTx.text = secondsLeft.ToString();
        }
        // If the timer runs out before any chest was opened, the player still gets chest 0 for
        // free through ReturnUIAction; otherwise the panel just closes.
        if (numAward == 0)
        {
            ReturnUIAction();
        }
        else
        {
            Next();
        }
    }

    /// <summary>
    /// Resets the same state as Show but starts no timer and stores no callback. It then opens
    /// chest 0 directly, so the first reward is granted without waiting for a click.
    /// </summary>
    public void ShowNoUI(int getlevelID, int mode)
    {
        Debug.Log(getlevelID);
        LevelId = getlevelID; 
        SD_Scene sc;
        string awardstr = string.Empty;
        modeType = mode;
        switch (modeType)
        {
            case (int)MainData.GMode.故事:
                sc = MainData.allSeeds.scenes[LevelId];
                awardstr = sc.Awardid;
                break;
            case (int)MainData.GMode.锦标赛:
                sc = MainData.allSeeds.matchScenes[LevelId];
                awardstr = sc.Awardid;
                break;
            case (int)MainData.GMode.无尽:
                sc = MainData.allSeeds.endlessScenes[LevelId];
                awardstr = sc.Awardid;
                break;
            case (int)MainData.GMode.石中剑:
                sc = MainData.allSeeds.OtherScenes[LevelId];
                awardstr = sc.Awardid;
                break;
            default:
                break;
        }
        Debug.Log("奖励id" + awardstr);
        numAward = 0;
        foreach (var item in freeTx)
        {
            item.gameObject.SetActive(true);
        }
        foreach (var item in rmbImgGo)
        {
            item.gameObject.SetActive(false);
        }

        foreach (var item in boxOpen)
        {
            item.gameObject.SetActive(false);

        }

        foreach (var item in boxclose)
        {
            item.gameObject.SetActive(true);

        }

        timeTx.text = "15";
        bottomTx.text = Lng.GetText("点击宝箱获取奖励，当前可以免费开启一个宝箱");
        reBt.SetActive(true);
        nextBt.SetActive(false);
        // New lists are made each time, so rewards and ids from an earlier level never leak into
        // this one.
        allawardList = null;
        allawardList = new List<string>();
        listScenceAward = null;
        listScenceAward = new List<int>();
        // With no chest ids there is nothing to open, so the free opening below is skipped.
        if (string.IsNullOrEmpty(awardstr))
        {
            return;
        }

        // Each comma-separated part must parse as an int, or int.Parse throws. For example,
        // "3,7,9" gives ids 3, 7 and 9.
        string[] arrstr = Regex.Split(awardstr, ",", RegexOptions.IgnoreCase);
        foreach (var item in arrstr)
        {
            listScenceAward.Add(int.Parse(item));
        }
        GetAward(0);

    }


   
   
    /// <summary>
    /// Stores getaction as the callback that Next will run and reads the chest ids for the level.
    /// It re-enables every chest button and starts the 15-second countdown. A level without chest
    /// ids closes straight away through Next.
    /// </summary>
    public void Show(System.Action getaction, int getlevelID, int mode)
    {
        secondsLeft = 15;
        Debug.Log(getlevelID);

        LevelId = getlevelID; SD_Scene sc;
        string awardstr = string.Empty;
        modeType = mode;
        switch (modeType)
        {
            case (int)MainData.GMode.故事:
                sc = MainData.allSeeds.scenes[LevelId];
                awardstr = sc.Awardid;
                break;
            case (int)MainData.GMode.锦标赛:
                sc = MainData.allSeeds.matchScenes[LevelId];
                awardstr = sc.Awardid;
                break;
            case (int)MainData.GMode.无尽:
                sc = MainData.allSeeds.endlessScenes[LevelId];
                awardstr = sc.Awardid;
                break;
            case (int)MainData.GMode.石中剑:
                sc = MainData.allSeeds.OtherScenes[LevelId];
                awardstr = sc.Awardid;
                break;
            default:
                break;
        }
        Debug.Log("奖励id" + awardstr);
        nextAction = getaction;
        numAward = 0;
        foreach (var item in bts)
        {
            item.enabled = true;
        }

        foreach (var item in freeTx)
        {
            item.gameObject.SetActive(true);
        }

        foreach (var item in rmbImgGo)
        {
            item.gameObject.SetActive(false);
        }

        foreach (var item in boxOpen)
        {
            item.gameObject.SetActive(false);

        }

        foreach (var item in boxclose)
        {
            item.gameObject.SetActive(true);

        }

        timeTx.text = "15";
        bottomTx.text = Lng.GetText("点击宝箱获取奖励，当前可以免费开启一个宝箱");
        reBt.SetActive(true);
        nextBt.SetActive(false);
        allawardList = null;
        allawardList = new List<string>();
        listScenceAward = null;
        listScenceAward = new List<int>();
        // With no chests, the callback still runs and the panel is hidden, so the flow after the
        // level goes on.
        if (string.IsNullOrEmpty(awardstr)) {
            Next();
            return;
        }

        string[] arrstr = Regex.Split(awardstr, ",", RegexOptions.IgnoreCase);
        foreach (var item in arrstr)
        {
            listScenceAward.Add(int.Parse(item));
        }
        gameObject.SetActive(true);
        // The coroutine is started by its name so the string-based StopCoroutine calls in Next and
        // GetAward can stop it.
        StartCoroutine("CountTime");


    }

    public void StartCountTime()
    {
        StartCoroutine("CountTime");

    }

    public void Next()
    {
        StopCoroutine("CountTime");
        if (nextAction != null)
        {
            nextAction();
        }
        gameObject.SetActive(false);
    }

  

    /// <summary>
    /// Used when the timer expires: it grants the free first chest from slot 0 and then closes the
    /// panel.
    /// </summary>
    public void ReturnUIAction() {
        GetAward(0);
        Next();
    }

    /// <summary>
    /// Opens the chest in slot tag. The numAward chests already opened set the diamond cost, and
    /// that count must stay in step with the price labels set further down.
    /// </summary>
    public void GetAward(int tag) {
        reBt.SetActive(false);
        nextBt.SetActive(true);
        int price = 0;
        Debug.Log("当前抽取次数" + numAward);
        //钻石首抽0钻石 第二抽50，第三抽100，第四抽150
        if (numAward == 1)
        {
            price = 50;
        }else if (numAward == 2)
        {
            price = 100;
        }else if (numAward == 3)
        {
            price = 150;
        }

        // The first opening is free; later ones are refused without any change to the picks if
        // MainData.role.rmb is below the price.
        if (numAward != 0)
        {
            // The timer is paused while the dialog is open. Accepting opens the ad shop and
            // resumes the timer through backAction when it closes. Declining resumes the timer at
            // once.
            if (MainData.role.rmb < price)
            {
                StopCoroutine("CountTime");
                UIPopDialog.PopOKCANCEL(Lng.GetText( "提示"), Lng.GetText("钻石不足，是否免费获取钻石？"), () =>
                {
                    UIADShop shop = UIManager.instance.GetViewTop<UIADShop>();
                    shop.gameObject.SetActive(true);
                    shop.backAction = StartCountTime;
                }, () =>
                {
                    StartCoroutine("CountTime");
                },Lng.GetText("获取钻石"), Lng.GetText("不用了"));
                return;
            }
            MainData.role.rmb -= price;
           
        }

        // Disabling the clicked chest button stops the same slot from being opened twice.
        bts[tag].enabled = false;

        // numAward has not been incremented yet here, so the labels show the price of the next
        // opening. For example, after the free first chest (numAward 0) they read 50.
        if (numAward == 0)
        { 
            foreach (var item in rmbTx)
            {
                item.text = "50";
            }

            bottomTx.text = Lng.GetText("点击宝箱获取奖励，当前可以消耗") + "50" + Lng.GetText("钻石开启一个宝箱");
        }
        else if (numAward == 1)
        {
            foreach (var item in rmbTx)
            {
                item.text = "100";
            }

            bottomTx.text = Lng.GetText("点击宝箱获取奖励，当前可以消耗") + "100" + Lng.GetText("钻石开启一个宝箱");
        }
        else if (numAward == 2)
        {
            foreach (var item in rmbTx)
            {
                item.text = "150";
            }

            bottomTx.text = Lng.GetText("点击宝箱获取奖励，当前可以消耗") + "150" + Lng.GetText("钻石开启一个宝箱");
        }
        else
        {
            bottomTx.text = string.Empty;

        }

        foreach (var item in freeTx)
        {
            item.gameObject.SetActive(false);
        }
      
        // Diamond icons appear on the other chests only after the free pick, when every later
        // opening costs diamonds.
        if (numAward == 0)
        {
            foreach (var item in rmbImgGo)
            {
                item.gameObject.SetActive(true);
            }
        }


        freeTx[tag].gameObject.SetActive(false);
        rmbImgGo[tag].gameObject.SetActive(false);
        // Weighted draw. Only chest ids whose miniNum is at most the number of chests already
        // opened take part, and their quanzhong values are summed into maxquanzhong.
        List<SD_AwardBox> quanZhongList = new List<SD_AwardBox>();

        int maxquanzhong = 0;
        SD_AwardBox cellSd=null;
        foreach (var item in listScenceAward)
        {
            Debug.Log(item);
            SD_AwardBox boxSd = MainData.allSeeds.AwardBox[item];
            if (boxSd.miniNum <= numAward)
            {
                quanZhongList.Add(boxSd);
                // cellSd starts as the eligible chest with the highest quanzhong; it stays the
                // result only if the walk below matches none of them.
                if (cellSd==null)
                {
                    Debug.Log("初始宝箱");
                    cellSd = boxSd;
                }else if (boxSd.quanzhong> cellSd.quanzhong)
                {
                    Debug.Log("取得权重最大宝箱");
                    cellSd = boxSd;
                }
                maxquanzhong = maxquanzhong + boxSd.quanzhong;
            }
            
        }
   
        Debug.Log(maxquanzhong);
        // The int overload of Random.Range excludes the upper bound, so random runs from 0 to
        // maxquanzhong - 1.
        int random = Random.Range(0, maxquanzhong);
        Debug.Log("随机数"+ random);
        // Walks the weights, subtracting each one. For example, with weights 10, 30 and 60 and
        // random 35: 35 is not below 10, so it becomes 25, which is below 30, and the second chest
        // is picked.
        for (int i = 0; i < quanZhongList.Count; i++)
        {
            SD_AwardBox cell = quanZhongList[i];
            
            if (random< cell.quanzhong)
            {
                
                cellSd = cell;
                break;
            }
            random -= cell.quanzhong;
        }

       
        Debug.Log("抽取的宝箱id" + cellSd.id);
        // List.Remove drops only the first matching id, so an id listed twice can still be drawn
        // again.
        listScenceAward.Remove(cellSd.id);
        string awardstr = cellSd.Award;
        string[] pairs = Regex.Split(awardstr, ";", RegexOptions.IgnoreCase);

        // cellSd.Award holds ";"-separated rewards and one is picked with equal odds. For example,
        // "1,50;2,10" gives each pair a 50% chance.
        int pairIndex = Random.Range(0, pairs.Length);
        Debug.Log(pairIndex);
        Debug.Log(awardstr);
        foreach (var item  in pairs)
        {
            Debug.Log(item);
        }

        allawardList.Add(pairs[pairIndex]);

        //给角色道具

        numAward++;
        boxOpen[tag].SetActive(true);
        boxclose[tag].SetActive(false);
        //添加道具
        string[] pair = Regex.Split(pairs[pairIndex], ",", RegexOptions.IgnoreCase);

        // pair[0] is the reward type id and pair[1] the amount; the amount is shown on the chest
        // before it is credited.
        getawardRmbTx[tag].text = pair[1];
        // Diamonds, crystals and stone materials go into their own role counters; any other type
        // id is treated as an item id.
        if (int.Parse (pair[0]) == (int)MainData.其它物品.钻石)
        {
            icons[tag].sprite = Resources.Load<Sprite>("UI/icon_3");
            MainData.role.rmb += int.Parse(pair[1]);
        }else if (int.Parse(pair[0]) == (int)MainData.其它物品.水晶)
        {
            icons[tag].sprite = Resources.Load<Sprite>("UI/icon_2");
            MainData.role.crystals += int.Parse(pair[1]);
        }
        else if (int.Parse(pair[0]) == (int)MainData.其它物品.石材)
        {
            icons[tag].sprite = Resources.Load<Sprite>("UI/icon_1");
            MainData.role.StoneMaterials += int.Parse(pair[1]);
        }
        else
        {
            int count = 0;
            // TryGetValue leaves count at 0 for an item the role does not own yet, so the amount
            // is added to zero.
            MainData.role.items.TryGetValue(int.Parse(pair[0]), out count);
            count += int.Parse(pair[1]);
            MainData.role.items[int.Parse(pair[0])] = count;
            // Item icons are stored from index 0, so item id n uses itemIcons[n - 1].
            icons[tag].sprite = GSpritesData.instance.itemIcons[int.Parse(pair[0]) - 1];
        }
        // Saves right after each credit, so an opened chest stays granted even if the panel is
        // closed early.
        MainData.SaveGame();

    }




}
