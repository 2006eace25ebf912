/*
 * Wizard variant with a longer, scan-based range and a taller vertical window. It summons data
 * entry 107 instead of 15 and replaces the blast with a GuangQiu orb launched from just in front.
 * The orb receives damage, team, target and whether the player is in control, so its flight and
 * impact depend on GuangQiu.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using WB01;
using WB01.SD;

public class GWizard_100 : GWizard
{
    public GuangQiu guangqiu;

    public override void InitData(WB01.GD.GD_Unit gd)
    {
        base.InitData(gd);
        // For example, a scan range of 8 gives an attack range of 5, the same as the base wizard.
        atkRange = gd.scanRange - 3;
        // Allows targets up to 1 unit apart vertically, against 0.2 in the base.
        shootRangeY = 1;
    }
    
    public override void AI_Enter_攻击()
    {
        if (aiData.atkTarget != null) LookUnit(aiData.atkTarget.gameObject);
        PlayAnim(anim_Atk1, gd.atkSpd, -1, 0.2f);
    }

    protected override SD_Unit GetSummonSD()
    {
        return MainData.allSeeds.units[107];
    }

    protected override void Hit_技能()
    {
        aiData.sklCD = gd.sklCD;
        GUnit gUnit = GBattle.instance.CreateUnit(GetSummonSD(), gd.team, null);
        gUnit.transform.localPosition = transform.localPosition + (gd.team == 0 ? Vector3.right * 1.5f : Vector3.left * 1.5f);
        gUnit.SyncZ();
        sumList.Add(gUnit);
        GSpritesData.CreateEff(6, transform.parent, gUnit.transform.localPosition);
    }

    protected override void Hit_攻击()
    {
        Debug.Log("普攻");
        // Launches 1 unit ahead in the facing direction, at the wizard's height.
        Vector3 launchPos = transform.localPosition + (IsFlipX() ? Vector3.left : Vector3.right) * 1;

        GuangQiu orb = Instantiate(guangqiu, transform.parent);
        // The orb is parented beside the wizard and gets the current target, which may be null.
        orb.SetInit(IsControlByUser(),gd.atk, gd.team, transform.localPosition.y, launchPos, gd.sd.dmgRateForStatus,
            IsFlipX(), aiData.atkTarget);
    }
   
}
