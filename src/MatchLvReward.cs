/*
 * Shows one reward from a "type,amount" string and credits it to MainData.role in the same call,
 * so each SetData call grants the reward once. The first field selects a currency counter or, for
 * any other value, an item id whose count in role.items goes up. ShowView later opens the item
 * detail for the stored id.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class MatchLvReward : RewardIcon
{
    public override void SetData(string awardstr)
    {
        // For "5,3", parts[0] is "5" and parts[1] is "3"; any fields after the second are ignored.
        var parts=Regex.Split(awardstr, ",", RegexOptions.IgnoreCase);
        numTx.text = parts[1];
        if(int.Parse(parts[0])==(int)MainData.其它物品.钻石)
        {
            Icon.sprite = Resources.Load<Sprite>("UI/icon_3");
            MainData.role.rmb +=int.Parse(parts[1]);
        }
        else if(int.Parse(parts[0])==(int)MainData.其它物品.水晶)
        {
            Icon.sprite = Resources.Load<Sprite>("UI/icon_2");
            MainData.role.crystals += int.Parse(parts[1]);
        }
        else if (int.Parse(parts[0]) == (int)MainData.其它物品.石材)
        {
            Icon.sprite = Resources.Load<Sprite>("UI/icon_1");
            MainData.role.StoneMaterials += int.Parse(parts[1]);
        }
        else
        {
            // Item ids start at 1, so id 1 uses itemIcons[0].
            Icon.sprite = GSpritesData.instance.itemIcons[int.Parse(parts[0]) - 1];
            //奖励的是道具先判断是否存在字典里
            var itemNum = 0;
            MainData.role.items.TryGetValue(int.Parse(parts[0]), out itemNum);
            //数量更新
            itemNum += int.Parse(parts[1]);
            //数据更新
            MainData.role.items[int.Parse(parts[0])] = itemNum;
        }
        // Kept for ShowView.
        getId=int.Parse(parts[0]);
    }

    public override void ShowView()
    {
        UIManager.instance.GetView<DaoJuDetail>().DetailWithType(getId);
    }
}
