/*
 * Flattens one battle's player stats and skill use into strings for analytics. The constructor
 * fills two six-entry arrays by skill slot: equipped skill names, and for each equipped slot the
 * usage count. Ammo-using slots have the ammo allotted from the pool appended. The getters join
 * these with commas.
 */
using System;
using System.Linq;
using Game.Battle;

public class CombatLog
{
    public DateTime combatStart;
    public string stageName;
    public string enemyName;
    public float maxHp;
    public float maxShield;
    public float regenRate;
    public float shieldDowntime;
    public int skillSlotsUnlocked;
    public string[] equippedSkills;
    public string[] skillUseData;
    public bool playerWon;

    public CombatLog(
        bool playerWon,
        DateTime combatStart,
        string stageName,
        string enemyName,
        float maxHp,
        float maxShield,
        float regenRate,
        float shieldDowntime,
        int skillSlotsUnlocked,
        PlayerSkill[] skills,
        BattlePlayerAmmoPool ammoPool,
        int[] skillUsages)
    {
        this.playerWon = playerWon;
        this.combatStart = combatStart;
        this.stageName = stageName;
        this.enemyName = enemyName;
        this.maxHp = maxHp;
        this.maxShield = maxShield;
        this.regenRate = regenRate;
        this.shieldDowntime = shieldDowntime;
        this.skillSlotsUnlocked = skillSlotsUnlocked;

        // Fixed at six entries regardless of how many skills are passed; unfilled entries stay
        // null, which string.Join writes as empty.
        equippedSkills = new string[6];
        skillUseData = new string[6];

        for (int i = 0; i < skills.Length; i++)
        {
            if (skills[i] != null)
                equippedSkills[i] = skills[i].SkillName;
        }

        // Bounded by the pool's slot count, so skills and skillUsages must be at least that long.
        for (int i = 0; i < ammoPool.AmmoPerSkill.Length; i++)
        {
            var hasEquippedSkill = skills[i] != null;
            var usesAmmo = hasEquippedSkill && skills[i].SkillData.UsesAmmoResource;

            if (!hasEquippedSkill)
            {
                skillUseData[i] = string.Empty;
                continue;
            }

            // For example, 4 uses of a skill allotted 25 ammo gives "4 / 25"; skills without an
            // ammo resource give just "4".
            var ammoUsage = usesAmmo ? " / " + ammoPool.AmmoPerSkill[i] : string.Empty;
            skillUseData[i] = skillUsages[i] + ammoUsage;
        }
    }

    public string StatList
    {
        get
        {
            return maxHp + ", " + maxShield + ", " + regenRate + ", " + shieldDowntime;
        }
    }

    public string ActiveSkills
    {
        get
        {
            return string.Join(", ", equippedSkills);
        }
    }

    public string SkillUseData
    {
        get
        {
            return string.Join(", ", skillUseData);
        }
    }
}
