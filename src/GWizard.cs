/*
 * Ranged caster with two actions triggered by the animation "Hit" event. In the 技能 state it
 * summons a unit beside itself, capped by maxSumCount. Otherwise it drops a blast near an enemy
 * that damages and knocks back up to three foes. CanCastSkillNoTarget both prunes the summon list
 * and gates summoning for the AI and the player. EquipSkill sets the summon cap and attack bonus
 * from two skill levels. Under player control, buttons start attack and summon, and a per-frame
 * callback picks a target and fills cooldown images.
 */
using System;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using WB01;
using WB01.SD;


public class GWizard : GUnit
{
    /// <summary>
    /// Both images are found in OpenUserInterface and used only by UpdateUserSkill to show
    /// cooldowns.
    /// </summary>
    public Image imgAtk;
    public Image imgSummon;
    protected string anim_Atk1 = "Magikill-Spell1";
    string anim_Atk2 = "Magikill-Spell2";
    string anim_Cheering1 = "Magikill-Cheering1";
    string anim_Cheering2 = "Magikill-Cheering2";
    string anim_Cheering3 = "Magikill-Cheering3";
    string anim_Stand1 = "Magikill-Stand1";
    string anim_Walk = "Magikill-Walk";
    /// <summary>
    /// Summoned units that are still alive. Null or dead entries are removed only in
    /// CanCastSkillNoTarget.
    /// </summary>
    protected List<GUnit> sumList = new List<GUnit>();
    /// <summary>
    /// Default cap, replaced by 2 plus the summon skill level in EquipSkill.
    /// </summary>
    int maxSumCount = 2;

    public override void InitData(WB01.GD.GD_Unit gd)
    {
        base.InitData(gd);
        aiData.animStand = anim_Stand1;
        aiData.animRun = anim_Walk;
        aiData.animWalk = anim_Walk;

        aiData.animDeath = "Magikill-Death1";
        aiData.animStrikeFly = "Magikill-Fallback";
        aiData.animStandUp = "Magikill-Get-up";
        aiData.animDeath_ArrowL = "Magikill-Death-Headshot";
        aiData.animDeath_ArrowR = "Magikill-Death-HeadshotForward";
        aiData.animDeath_SpearL = "Magikill-Death-Headshot-Spear";
        aiData.animDeath_SpearR = "Magikill-Death-HeadshotForward-Spear";


        // Integer Range gives 0 to 99, split into near-equal thirds across the three cheers.
        float roll = UnityEngine.Random.Range(0, 100);
        if (roll < 33) aiData.animWin = "Magikill-Cheering1";
        else if (roll < 66) aiData.animWin = "Magikill-Cheering2";
        else aiData.animWin = "Magikill-Cheering3";

        aiData.canBlock = false;
        aiData.isCloser = false;
        atkRange = 5;
        shootRangeY = 0.2f;
        SetSlotBySkillLv(技能.法师_召唤, gd.sd.skinName, "头盔");
        SetSlotBySkillLv(技能.法师_杖, gd.sd.skinName, "武器");
    }

    public override void EquipSkill()
    {
        base.EquipSkill();
        int lv = GetUnitLv(技能.法师_召唤);
        // For example, summon level 1 allows 3 summons at once.
        maxSumCount = 2 + lv;
        lv = GetUnitLv(技能.法师_杖);
        // atkPlus is assigned, e.g. atk 40 at staff level 2 gives (int)12.0 = 12.
        gd.atkPlus = (int)(gd.atk * lv * 0.15f);
    }

    protected override bool CanCastSkillNoTarget()
    {
        // Walks backwards so RemoveAt does not shift an unvisited entry past the index.
        for (int i = sumList.Count - 1; i >= 0; i--)
        {
            if (sumList[i] == null || sumList[i].IsDead()) sumList.RemoveAt(i);
        }
        // Needs the cooldown spent and room under the cap after pruning.
        return aiData.sklCD <= 0 && sumList.Count < maxSumCount;
    }

    public override void AI_Enter_技能()
    {
        PlayAnim(anim_Atk2, 1, -1, 0.2f);
    }

    public override void AI_Enter_攻击()
    {
        if (aiData.atkTarget != null) LookUnit(aiData.atkTarget.gameObject);
        PlayAnim(anim_Atk1, gd.atkSpd, -1, 0.2f);
    }

    protected virtual SD_Unit GetSummonSD()
    {
        // Summons the unit at index 15 of the loaded seed data.
        return MainData.allSeeds.units[15];
    }

    protected virtual void Hit_技能()
    {
        // The cooldown starts at the hit frame. On the user path User_Skill has already set it,
        // and this sets it again.
        aiData.sklCD = gd.sklCD;
        GUnit gUnit = GBattle.instance.CreateUnit(GetSummonSD(), gd.team, null);
        // Places the summon 1.5 units toward the enemy side: to the right for team 0 and to the
        // left otherwise.
        gUnit.transform.localPosition = transform.localPosition + (gd.team == 0 ? Vector3.right * 1.5f : Vector3.left * 1.5f);
        gUnit.SyncZ();
        sumList.Add(gUnit);
        GSpritesData.CreateEff(6, transform.parent, gUnit.transform.localPosition);
    }

    protected virtual void Hit_攻击()
    {
        // Caps the number of enemies damaged by one blast.
        int hitsLeft = 3;
        // Default centre is 5 units in the facing direction when no enemy is close enough.
        Vector3 blastCenter = transform.localPosition + (IsFlipX() ? Vector3.left * 5 : Vector3.right * 5);
        float disTarget = 5;
        for (int i = 0; i < GBattle.instance.units.Count; i++)
        {
            GUnit unit = GBattle.instance.units[i];
            if (unit.IsDead()) continue;
            if (unit.gd.team == gd.team) continue;
            float dis = Vector3.Distance(transform.position, unit.transform.position);
            // Every enemy within 5 world units overwrites the centre, so the last one in list
            // order wins, not the nearest.
            if (dis < disTarget)
            {
                blastCenter = unit.transform.localPosition;
            }
            if (unit is GRoadblock)
            {
                // Any living enemy roadblock, whatever its distance, sets the centre's y to the
                // wizard's own. A qualifying unit later in the list still replaces the whole
                // centre.
                blastCenter.y = transform.localPosition.y;
            }
        }
        GSpritesData.CreateEff(4, transform.parent, blastCenter);

        for (int i = 0; i < GBattle.instance.units.Count; i++)
        {
            GUnit unit = GBattle.instance.units[i];
            if (unit.IsDead()) continue;
            if (unit.gd.team == gd.team) continue;
            // The radius is 3, measured in local space around the chosen centre.
            float dis = Vector3.Distance(blastCenter, unit.transform.localPosition);
            if (dis > 3) continue;
            // Knockback is 2 units along the world direction from the wizard to the victim and is
            // applied before damage.
            Vector3 knockback = (unit.transform.position - transform.position).normalized * 2;
            unit.BeStrikeFly(knockback, 0);
            unit.Behurt(this, gd.atk, transform.localPosition, IsFlipX());
            if (unit.IsDead() && IsControlByUser())
            {
                GAchievement.FireAchievement(GAchievement.成就.巫师首胜);
            }
            // Counted per enemy in list order, so only the first three inside the radius are hit.
            hitsLeft--;
            if (hitsLeft <= 0) break;
        }
    }

    protected override void HandlerEvent(string type, EventObject eventObject)
    {
        base.HandlerEvent(type, eventObject);
        switch (eventObject.name)
        {
            case "Hit":
                // One event serves both actions. The state decides which runs, and the attack also
                // needs the object active.
                if (sm.curState == AIState.技能) Hit_技能();
                else if (gameObject.activeSelf) Hit_攻击();
                break;
        }
    }

    public override void OpenUserInterface()
    {
        // Does nothing if any unit is already under user control.
        if (GBattle.instance.userControlUnit != null) return;
        base.OpenUserInterface();
        userInterface.btnAtk.gameObject.SetActive(true);
        userInterface.btnSummon.gameObject.SetActive(true);
        userInterface.btnAtkOnClick = User_Atk;
        userInterface.btnSummonOnClick = User_Skill;
        userInterface.onUpdateInterface = UpdateUserSkill;

        imgAtk = userInterface.btnAtk.transform.FindEx("Image").GetComponent<Image>();
        imgSummon = userInterface.btnSummon.transform.FindEx("Image").GetComponent<Image>();
    }

    public void UpdateUserSkill()
    {
        bool canSummon = CanCastSkillNoTarget();
        userInterface.btnBlock.GetComponent<Button>().enabled = canSummon;
        userInterface.btnBlock.GetComponent<Image>().color = canSummon ? Color.white : Color.white * 0.5f;

        // Picks the first living unit not on team 0 that CanAttack accepts, or leaves none.
        aiData.atkTarget = null;
        for (int j = 0; j < GBattle.instance.units.Count; j++)
        {
            var u = GBattle.instance.units[j];
            if (u.gd.team == 0) continue;
            if (u.IsDead()) continue;
            if (CanAttack(u))
            {
                aiData.atkTarget = u;
                break;
            }
        }

        // Shows the remaining cooldown fraction, e.g. atkCD 0.5 of 2 gives 0.25.
        imgAtk.fillAmount = Mathf.Clamp01(aiData.atkCD / gd.atkCD);
        imgSummon.fillAmount = Mathf.Clamp01(aiData.sklCD / gd.sklCD);
    }

    public void User_Atk()
    {
        if (!StateEnableUserControl()) return;
        if (aiData.atkCD > 0) return;
        lockUserControl = true;
        aiData.isBlocking = false;
        // The cooldown is set here on press, before the animation and state change.
        aiData.atkCD = gd.atkCD;
        PlayAnim(anim_Atk1, gd.atkSpd, -1, 0.2f);
        sm.ChangeState(AIState.攻击);
    }

    public void User_Skill()
    {
        if (!StateEnableUserControl()) return;
        // Also prunes dead summons and checks the cap, before the separate cooldown test.
        if (!CanCastSkillNoTarget()) return;
        if (aiData.sklCD > 0) return;
        aiData.sklCD = gd.sklCD;
        lockUserControl = true;
        aiData.isBlocking = false;
        PlayAnim(anim_Atk2, 1, -1, 0.2f);
        sm.ChangeState(AIState.技能);
    }

}
