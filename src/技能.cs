// 技能 = SD_JobLvUp.id = key of every JobLvUp dictionary = index into UIUpgrade.skls.
public enum 技能
{
    自然助力 = 0,
    矿工_包 = 1,
    剑士_剑 = 2,
    剑士_头盔 = 3,
    弓手_弓 = 4,
    矛兵_头盔 = 5,
    矛兵_盾 = 6,
    矛兵_矛 = 7,
    法师_召唤 = 8,
    法师_杖 = 9,
    基地_产出 = 10,
    巨人_武器 = 11,
    巨人_体型 = 12,
    基地_射手 = 13,
    基地_生命 = 14,
    桎梏 = 15,
}
