/*
 * Gathers a player's persistent state into three parts (stats, skills and stage progress) and
 * exposes them through one facade. The constructor builds each part from static configuration plus
 * the matching section of a save state, which may be absent. UpdateStageProgress turns a battle
 * result into progress changes, and most other members forward directly to one part. SaveData
 * snapshots all three parts into a PlayerSaveData for storage.
 */
using System;
using System.Collections.Generic;

namespace Game.Battle
{
    public class Player
    {
        private PlayerStats stats;
        private PlayerSkills skills;
        private PlayerStageProgress stageProgress;

        public Player(
            BattlePlayerData battlePlayerData,
            List<BattleStageData> allStageData,
            MainSaveState mainSaveState
        )
        {
            // The null-conditional reads leave all three save sections null when there is no save
            // state, so each part is built with null save data.
            PlayerSkillsSaveData skillsSaveData = mainSaveState?.playerSaveData.SkillsSaveData;
            PlayerStatSaveData statSaveData = mainSaveState?.playerSaveData.StatSaveData;
            PlayerStageProgressSaveData stageProgressSaveData = mainSaveState?.playerSaveData.StageProgressSaveData;
            // Each stat is built from its configuration entry and the shared stat save section.
            stats = new PlayerStats(
                battlePlayerData.healthStatData,
                battlePlayerData.shieldStatData,
                battlePlayerData.shieldRegenerationStatData,
                battlePlayerData.shieldRecoveryStatData,
                statSaveData
            );

            skills = new PlayerSkills(
                battlePlayerData.skillData.baseSlots,
                skillsSaveData,
                battlePlayerData.skillData.startingSkills
            );

            // Stage progress receives every stage's data along with its saved section.
            stageProgress = new PlayerStageProgress(allStageData, stageProgressSaveData);
        }

        public void UpdateStageProgress(BattleResult battleResult)
        {
            // The branches are ordered so that a boss win counts only as a boss defeat, an
            // ordinary win adds a completion, a lost boss fight records an encounter, and an
            // ordinary loss changes no counters.
            if (battleResult.PlayerWon && battleResult.IsBoss)
            {
                stageProgress.OnBossDefeat(battleResult.StageReference);
            }
            else if (battleResult.PlayerWon)
            {
                stageProgress.AddStageCompletion(battleResult.StageReference);
            }
            else if (battleResult.IsBoss)
            {
                stageProgress.OnBossEncounter(battleResult.StageReference);
            }

            // Runs for every result, win or loss, so the stage always keeps its latest battle.
            stageProgress.SetLastBattleResultForStage(
                battleResult.StageReference,
                battleResult
            );
        }

        #region Skills
        /// <summary>
        /// Skill slot, equipment and store calls are passed unchanged to PlayerSkills.
        /// </summary>
        public bool IsSlotUnlocked(int slotIndex)
        {
            return skills.IsSlotUnlocked(slotIndex);
        }

        public void UnlockSkillSlot()
        {
            skills.UnlockSlot();
        }

        public PlayerSkill GrantSkill(SkillData skillData)
        {
            return skills.GrantSkill(skillData);
        }

        public void ClearSkillSlot(int slotIndex)
        {
            skills.ClearSlot(slotIndex);
        }

        public void EquipSkillToSlot(
            string skillName,
            int slotIndex
        )
        {
            skills.EquipSkillToSlot(skillName, slotIndex);
        }

        public PlayerSkillStoreHistory GetSkillStoreHistory(string storeName)
        {
            return skills.GetSkillStoreHistory(storeName);
        }

        public void UpdatePurchasesForSkillStore(string storeName)
        {
            skills.UpdatePurchasesForSkillStore(storeName);
        }
        #endregion

        #region Stageprogress
        public PlayerStageProgressItem GetStageProgress(string stageName)
        {
            return stageProgress.GetStageProgress(stageName);
        }
        #endregion

        #region Stats Accessors
        /// <summary>
        /// Stat objects by name or by role, forwarded from PlayerStats. The value getters below
        /// return the numbers directly.
        /// </summary>
        public PlayerStat GetStatByName(string statName)
        {
            return stats.GetStatByName(statName);
        }

        public PlayerStat HealthStat
        {
            get { return stats.HealthStat; }
        }

        public PlayerStat ShieldStat
        {
            get { return stats.ShieldStat; }
        }

        public PlayerStat ShieldRegenerationStat
        {
            get { return stats.ShieldRegenerationStat; }
        }

        public PlayerStat ShieldRecoveryStat
        {
            get { return stats.ShieldRecoveryStat; }
        }
        #endregion

        #region Stats Value Getters
        public float MaxHealth
        {
            get { return stats.MaxHealth; }
        }

        public float MaxShield
        {
            get { return stats.MaxShield; }
        }

        public float ShieldRegeneration
        {
            get { return stats.ShieldRegeneration; }
        }

        public float ShieldRecovery
        {
            get { return stats.ShieldRecovery; }
        }
        #endregion

        #region Skill Getters
        public List<PlayerSkill> AllSkills
        {
            get { return skills.AllSkills; }
        }

        public PlayerSkill[] EquippedSkills
        {
            get { return skills.Equipped; }
        }

        public int UnlockedSkillSlots
        {
            get { return skills.UnlockedSlots; }
        }
        #endregion

        #region Save Data
        /// <summary>
        /// Builds a new snapshot on every read by asking each part for its save data; nothing is
        /// cached.
        /// </summary>
        public PlayerSaveData SaveData
        {
            get
            {
                return new PlayerSaveData(
                    skills.CreateSaveData(),
                    stageProgress.CreateSaveData(),
                    stats.CreateSaveData()
                );
            }
        }
        #endregion
    }

    /// <summary>
    /// Serializable container for the three save sections. Its fields are readonly and set only by
    /// the constructor.
    /// </summary>
    [Serializable]
    public class PlayerSaveData
    {
        private readonly PlayerSkillsSaveData skillsSaveData;
        private readonly PlayerStageProgressSaveData stageProgressSaveData;
        private readonly PlayerStatSaveData statSaveData;

        /// <summary>
        /// Accepts null sections. Player passes whatever each part's CreateSaveData returns.
        /// </summary>
        public PlayerSaveData(
            PlayerSkillsSaveData skillsSaveData,
            PlayerStageProgressSaveData stageProgressSaveData,
            PlayerStatSaveData statSaveData
        )
        {
            this.skillsSaveData = skillsSaveData;
            this.stageProgressSaveData = stageProgressSaveData;
            this.statSaveData = statSaveData;
        }

        /// <summary>
        /// Gets the skill data for this player. Will be null if there is no save data
        /// </summary>
        public PlayerSkillsSaveData SkillsSaveData
        {
            get { return skillsSaveData; }
        }

        /// <summary>
        /// Gets the stage progress save data for this player. Will be null if there is
        /// no save data
        /// </summary>
        public PlayerStageProgressSaveData StageProgressSaveData
        {
            get { return stageProgressSaveData; }
        }

        /// <summary>
        /// Gets the player stat save state.
        /// </summary>
        public PlayerStatSaveData StatSaveData
        {
            get { return statSaveData; }
        }
    }
}
