/*
 * Holds a badge detail popup and a right-side item panel. HuiJi_Detail is reached through a lazily
 * found singleton. ShowDetail draws a badge as unlocked (date, colour icon, claim button) or
 * locked (gray material, unlock condition). GetAward adds sd.award to rmb, writes 2 to the badge's
 * BadgesAwardDic entry and saves. RightDaoJuView repeats the currency-or-item display of
 * DaoJuDetail.DetailWithType.
 */
using UnityEngine;
using UnityEngine.UI;
using WB01.SD;

public class HuiJi_Detail : MonoBehaviour
{
    public GameObject AwardGo;
    public Text timeTx;
    public GameObject BtnAward;
    public Image icon;
    public Text title;
    public Text des;
    public Text unlockDes;
    public Text awardTx;
    public SD_Badges sd;
    static HuiJi_Detail _instance = null;
    public static HuiJi_Detail Instance
    {
        get
        {
            if (null == _instance)
            {
                // FindObjectsOfTypeAll also returns inactive objects, so a hidden popup is found;
                // at least one instance must be loaded or index 0 fails.
                _instance = (Resources.FindObjectsOfTypeAll(typeof(HuiJi_Detail))[0]) as HuiJi_Detail;
            }
            return _instance;
        }
    }
    public void ShowDetail(Sprite sp ,SD_Badges getsd,bool unlock)
    {
        sd = getsd;
        title.text = sd.name;
        icon.sprite = sp;
        awardTx.text = "x" + sd.award.ToString();
        timeTx.gameObject.SetActive(unlock);
        if (unlock)
        {
            string time = string.Empty;
            // The saved string is read as a 4-character year followed by a 2-character month and
            // day, so it needs at least 8 characters; a missing key leaves time null and the date
            // is skipped.
            MainData.role.stringSaves.TryGetValue(sd.id,out time);
            if(time != null)
                timeTx.text =  Lng.GetText("获得于") + time.Substring(0,4) + Lng.GetText("年")+time.Substring(4, 2)+ Lng.GetText("月") + time.Substring(6, 2)+ Lng.GetText("日");
            icon.material = null;
            des.text = sd.desunlock;
            unlockDes.gameObject.SetActive(false);
            BtnAward.SetActive(true);
            // An unlocked badge must have a BadgesAwardDic entry; the award block stays visible
            // until that entry is 2, the value GetAward writes.
            AwardGo.SetActive(MainData.role.BadgesAwardDic[sd.id]!= 2);
        }
        else
        {
            des.text = sd.des;
            icon.material = UIManager.instance.GetGrayMat();
            unlockDes.text = sd.desUnlockCondition;
            unlockDes.gameObject.SetActive(true);
            BtnAward.SetActive(false);
        }
        this.gameObject.SetActive(true); 
    }
    public void CloseUi()
    {
        this.gameObject.SetActive(false);
    }
    public void GetAward()
    {
        AwardGo.SetActive(false);
        MainData.role.rmb += sd.award;
        // Writing 2 before SaveGame persists the claim, so reopening the badge hides the award
        // block through ShowDetail's check.
        MainData.role.BadgesAwardDic[sd.id] = 2;
        MainData.SaveGame();
    }
}
public class RightDaoJuView : UIBase
{
    public TextEx desTx;
    public Image icon;
    public TextEx titleTx;
    public TextEx NumTx;
    public void ShowDetailWithType(int type)
    {
        // Same branch order as DaoJuDetail.DetailWithType: the three currencies first, then any
        // other value as a 1-based item id whose count defaults to 0.
        NumTx.gameObject.SetActive(type != (int)MainData.其它物品.钻石);
        if (type == (int)MainData.其它物品.钻石)
        {
            icon.sprite = Resources.Load<Sprite>("UI/icon_3");
            titleTx.text = Lng.GetText("钻石");
            desTx.text = Lng.GetText("贵重的钻石，可以在商店中购买道具或在国库中兑换物品。");
        }
        else if (type == (int)MainData.其它物品.水晶)
        {
            icon.sprite = Resources.Load<Sprite>("UI/icon_2");
            titleTx.text = Lng.GetText("水晶");
            desTx.text = Lng.GetText("蕴含魔力的结晶，可以在兵营中解锁和强化作战单位。");
            NumTx.text = Lng.GetText("已拥有：") + MainData.role.crystals;
        }
        else if (type == (int)MainData.其它物品.石材)
        {
            icon.sprite = Resources.Load<Sprite>("UI/icon_1");
            titleTx.text = Lng.GetText("石材");
            desTx.text = Lng.GetText("结实的建筑材料，可以在主城中对城镇的建筑进行升级。");
            NumTx.text = Lng.GetText("已拥有：") + MainData.role.StoneMaterials;
        }
        else
        {
            SD_Item sd = MainData.allSeeds.items[type];
            icon.sprite = GSpritesData.instance.itemIcons[type - 1];
            titleTx.text = sd.name;
            desTx.text = sd.desc;
            int num = 0;
            MainData.role.items.TryGetValue(type, out num);
            NumTx.text = Lng.GetText("已拥有：") + num;
        }
        this.gameObject.SetActive(true);
    }
}
