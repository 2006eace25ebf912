// 物品 = SD_Item.id of the battle items (GBattle.UseItem, GetItemDuration).
public enum 物品
{
    黄金锄头 = 1,
    狂热之剑 = 2,
    万箭齐发 = 3,
    鼓舞士气 = 4,
    加固雕像 = 5,
    虔诚之心 = 6,
    禁卫军 = 7,
    勇者之令 = 8,
    巨人之骸 = 9,
}
