/*
 * Giant variant whose skill adds the unit's base attack to atkPlus and heals it for a few seconds
 * while the cooldown runs. Update heals 2% of max HP each second for up to five seconds, and
 * removes the bonus once aiData.sklCD stops being positive. When the player controls it, the
 * shutdown button starts the skill, and a per-frame interface callback picks a target and shows
 * the cooldown.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using WB01;
using WB01.GD;

public class GGaint_100 : GGaint
{
    private bool isSkillIng;

    public Image skillImg;

    private float buffTimeLeft = 5f;

    private float healTick = 1f;


    protected override bool CanCastSkill()
    {
        // The cooldown must be exactly zero, which is why Update forces it back to 0 when the
        // skill ends.
        return aiData.sklCD == 0 && aiData.disY < 0.2f && aiData.disX <= aiData.sklRange;
    }

    public override void AI_Enter_技能()
    {
        PlayAnim(anim_Atk2, 2, -1, 0.1f);
        healTick = 1;
        buffTimeLeft = 5;
        // The bonus is added here and subtracted once in Update, guarded by isSkillIng, so the two
        // stay paired.
        gd.atkPlus += gd.sd.atk;
        isSkillIng = true;
    }

    public override void Update()
    {
        base.Update();

        if (aiData.sklCD > 0)
        {
            // With hpMax 500, each tick heals (int)(500 * 0.02) = 10. Ticks come roughly every
            // second for five seconds. Because the test is healTick < 0, a tick fires slightly
            // after a full second.
            if (buffTimeLeft > 0)
            {
                buffTimeLeft -= Time.deltaTime;
                healTick -= Time.deltaTime;
                if (healTick < 0)
                {
                    BeHealth(this, (int)(gd.hpMax * 0.02f));
                    healTick = 1f;
                }
            }
        }
        else if (isSkillIng)
        {
            // Resetting to exactly 0 clears any negative leftover, so CanCastSkill's == 0 test can
            // pass again.
            aiData.sklCD = 0;
            gd.atkPlus -= gd.sd.atk;
            isSkillIng = false;
        }
    }

    public override void OpenUserInterface()
    {
        if (GBattle.instance.userControlUnit != null) return;
        base.OpenUserInterface();
        userInterface.btnAtk.gameObject.SetActive(true);
        userInterface.btnShutdown.gameObject.SetActive(true);
        userInterface.btnAtkOnClick = User_Atk;
        userInterface.btnShutdownOnClick = User_Skill;
        userInterface.onUpdateInterface = UpdateUserSkill_100;
        
        // Taken from the shutdown button so UpdateUserSkill_100 can draw the cooldown on it.
        skillImg = userInterface.btnShutdown.transform.FindEx("Image").GetComponent<Image>();
    }

    public void UpdateUserSkill_100()
    {
        // Cleared each call and then set to the first living unit not on team 0 that CanAttack
        // accepts, in list order.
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
        // Fill is the remaining fraction of the cooldown, e.g. 3 of 6 seconds gives 0.5.
        skillImg.fillAmount = Mathf.Clamp01(aiData.sklCD / gd.sklCD);
        if (sm.curState == AIState.技能)
        {
            AI_Update_技能();
        }
    }
    public void User_Skill()
    {
        if (!StateEnableUserControl()) return;
        if (aiData.sklCD > 0) return;
        // The cooldown is set before the state change, so a second press fails the sklCD > 0 check
        // at once.
        aiData.sklCD = gd.sklCD;
        lockUserControl = true;
        aiData.isBlocking = false;
        PlayAnim(anim_Atk2, 1, -1, 0.2f);
        sm.ChangeState(AIState.技能);
    }
}
