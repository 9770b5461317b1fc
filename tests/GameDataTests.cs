/*
 * Checks that the game's shipped reference data loads with no error output and that every
 * cross-reference inside it points at something that exists. One test loads all resources and
 * initializes ReferenceDataManager while Console.Error is captured. It then walks constants, jobs,
 * upgrades, battle tabs, research, events, logs, skills, stores, stages and the player template
 * through the manager's getters. The helpers at the end share one rule: an item reference is valid
 * when GetJobData returns a job for it, and None passes only through AssertItemOrNone. Research
 * tiers fill sets and lists that the later reveal, store and stage checks read, so the sections
 * must stay in this order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameDataTests
    {
        [Fact]
        public void ShippedDataLoadsThroughReferenceDataManagerAndItsReferencesResolve()
        {
            // Console.Error is swapped for a StringWriter so any text written while loading
            // becomes a failure; the finally block puts the real stream back even if loading
            // throws.
            TextWriter standardError = Console.Error;
            var errors = new StringWriter();
            Console.SetError(errors);
            try
            {
                // All resources are loaded before Initialize runs, so the manager can read the
                // data from them.
                Resources.LoadAll(string.Empty);
                ReferenceDataManager.Initialize();
            }
            finally
            {
                Console.SetError(standardError);
            }
            // Any text at all on the error stream during loading fails the test.
            Assert.Equal(string.Empty, errors.ToString());

            // Constants
            Assert.Equal(1f, ReferenceDataManager.GetConstant(ConstantType.GLOBAL_GAME_SPEED_MODIFIER));
            Assert.True(ReferenceDataManager.GetConstant(ConstantType.SAVE_GAME_INTERVAL) > 0);
            // STARTING_PAGE is stored as a number and cast to GamePage, so the shipped value must
            // equal the Production member.
            Assert.Equal(GamePage.Production, (GamePage)ReferenceDataManager.GetConstant(ConstantType.STARTING_PAGE));
            Assert.False(string.IsNullOrEmpty(ReferenceDataManager.gameVersion));
            // Both prestige fields hold item references, so each must resolve to a job.
            AssertItem(ReferenceDataManager.prestigeRequirement);
            AssertItem(ReferenceDataManager.prestigeBonus);

            // Jobs: one for every item, each named after its file
            var jobs = new List<JobData>();
            // Every ResourceType except None needs a job whose output is that same resource, and
            // whose name matches what GetNameForItem reports for it.
            foreach (ResourceType resource in Enum.GetValues(typeof(ResourceType)))
            {
                if (resource == ResourceType.None) continue;
                JobData jobData = ReferenceDataManager.GetJobData(resource);
                Assert.NotNull(jobData);
                Assert.Equal(resource, jobData.outputItem);
                Assert.Equal(jobData.name, ReferenceDataManager.GetNameForItem(resource));
                jobs.Add(jobData);
            }
            // Each of these checks needs at least one job to use a feature: a free starter job, a
            // starter job with inputs, a simplified job, a prestige job, an ad job on Tab8, a
            // boost with nonzero width, and revealed details that carry a fix item.
            Assert.Contains(jobs, j => j.startUnlocked && j.inputItems.Count == 0);
            Assert.Contains(jobs, j => j.startUnlocked && j.inputItems.Count > 0);
            Assert.Contains(jobs, j => j.isSimplified);
            Assert.Contains(jobs, j => j.isPrestigeJob);
            Assert.Contains(jobs, j => j.isAdJob && j.productionTab == ProductionTab.Tab8);
            Assert.Contains(jobs, j => j.jobBoostData.type != JobBoostType.None && j.jobBoostData.boostWidth > 0);
            Assert.Contains(jobs, j => j.jobUnlockData.startingStates.details == JobUnlockStartingStateType.Revealed
                && j.jobUnlockData.detailedDisplayFixItem.item != ResourceType.None);
            // Collects the upgrade type of every upgrade on every job, so that after the loop each
            // JobUpgradeType member must have appeared at least once.
            var upgradeTypes = new HashSet<JobUpgradeType>();
            foreach (JobData jobData in jobs)
            {
                // A job's production tab must have tab data, or the job would have nowhere to be
                // shown.
                Assert.NotNull(ReferenceDataManager.GetTabData(jobData.productionTab));
                foreach (ItemWithQuantity input in jobData.inputItems) AssertItem(input.item);
                AssertItemOrNone(jobData.jobUnlockData.detailedDisplayFixItem.item);
                AssertItemOrNone(jobData.jobUnlockData.automationFixItem.item);
                foreach (JobUpgradeData upgrade in jobData.jobUpgradeSet)
                {
                    upgradeTypes.Add(upgrade.upgradeType);
                    AssertItem(upgrade.upgradeResource);
                    AssertItemOrNone(upgrade.unlockResource);
                    // Each upgrade's value curve must be positive at 1 and its cost curve positive
                    // at 0, read through the cached curve.
                    Assert.True(upgrade.valueCurve.GetCachedCurve().GetCurveValue(1) > 0);
                    Assert.True(upgrade.costCurve.GetCachedCurve().GetCurveValue(0) > 0);
                    // A cap upgrade points into another job. The target must exist and differ from
                    // the owner, and the slot must index its upgrade set; a target with 3 upgrades
                    // allows slots 0 to 2.
                    if (upgrade.upgradeType == JobUpgradeType.CapUpgrade)
                    {
                        JobData target = ReferenceDataManager.GetJobData(upgrade.targetJob);
                        Assert.NotNull(target);
                        Assert.NotSame(jobData, target);
                        Assert.InRange(upgrade.targetJobUpgradeSlot, 0, target.jobUpgradeSet.Length - 1);
                    }
                }
            }
            Assert.Equal(Enum.GetValues(typeof(JobUpgradeType)).Length, upgradeTypes.Count);
            // At least one upgrade somewhere must carry message data.
            Assert.Contains(jobs, j => j.jobUpgradeSet.Any(u => u.messageData.Count > 0));

            // Battle tabs
            foreach (BattleTab tab in Enum.GetValues(typeof(BattleTab)))
            {
                // Every BattleTab member is checked, with no member skipped, so each needs tab
                // data.
                BattleTabData battleTabData = ReferenceDataManager.GetBattleTabData(tab);
                Assert.NotNull(battleTabData);
                AssertItemOrNone(battleTabData.ResourceToDisplay);
            }

            // Research and event unlocks: every kind of unlock between them
            List<ResearchData> research = ReferenceDataManager.GetResearchData();
            Assert.Contains(research, r => r.startUnlocked);
            // Gathers every JobRevealModule unlocked by research tiers and, further on, by event
            // tiers; the module check after the events needs both sources.
            var revealed = new HashSet<JobRevealModule>();
            var unlockedResearch = new HashSet<ResearchReference>();
            // These record the stores and stages that research can unlock, so the store and stage
            // sections can require one that starts locked and is reachable this way.
            var unlockedStores = new List<SkillStoreData>();
            var unlockedStages = new List<BattleStageData>();
            bool unlocksJob = false;
            bool unlocksWithPreviousTier = false;
            foreach (ResearchData researchData in research)
            {
                Assert.NotEmpty(researchData.tierData);
                foreach (ResearchTierData tier in researchData.tierData)
                {
                    AssertItem(tier.currency);
                    revealed.Add(tier.uiElementToUnlock);
                    // The UI unlock job is checked only when the tier reveals an element, and even
                    // then None is accepted.
                    if (tier.uiElementToUnlock != JobRevealModule.None) AssertItemOrNone(tier.uiUnlockJob);
                    if (tier.jobToUnlock != ResourceType.None)
                    {
                        AssertItem(tier.jobToUnlock);
                        unlocksJob = true;
                    }
                    // A research unlock must name research that exists in the list, matched by its
                    // reference.
                    if (tier.researchToUnlock != ResearchReference.None)
                    {
                        Assert.Contains(research, r => r.researchReference == tier.researchToUnlock);
                        unlockedResearch.Add(tier.researchToUnlock);
                    }
                    if (tier.storeToUnlock != null) unlockedStores.Add(tier.storeToUnlock);
                    if (tier.stageToUnlock != null) unlockedStages.Add(tier.stageToUnlock);
                    // With |= the flag stays true once any tier sets it.
                    unlocksWithPreviousTier |= tier.unlockWithPreviousTier;
                }
            }
            Assert.True(unlocksJob);
            Assert.True(unlocksWithPreviousTier);
            Assert.NotEmpty(unlockedResearch);
            // The first research that starts unlocked must have at least one tier whose four
            // message texts are all set.
            Assert.Contains(research.First(r => r.startUnlocked).tierData, t => t.notificationMessage != string.Empty
                && t.researchMessageHeader != string.Empty && t.tierMessage != string.Empty && t.logMessage != string.Empty);

            // Event unlocks and logs
            List<EventUnlockData> events = ReferenceDataManager.GetEventUnlockData();
            Assert.NotEmpty(events);
            foreach (EventUnlockData eventData in events)
            {
                AssertItem(eventData.triggerResource);
                Assert.NotEmpty(eventData.triggerTiers);
                foreach (EventUnlockTierData tier in eventData.triggerTiers)
                {
                    revealed.Add(tier.uiElementToUnlock);
                    AssertItemOrNone(tier.jobToUnlock);
                }
            }
            // Every module except None must be revealed by some research tier or event tier.
            foreach (JobRevealModule module in Enum.GetValues(typeof(JobRevealModule)))
            {
                if (module != JobRevealModule.None) Assert.Contains(module, revealed);
            }
            List<LogData> logs = ReferenceDataManager.GetLogData();
            Assert.NotEmpty(logs);
            foreach (LogData log in logs)
            {
                AssertItem(log.logTriggerResource);
                Assert.NotEmpty(log.logEntries);
                // Thresholds must rise strictly: 10, 20, 20 fails on the third entry. A log with
                // one entry has nothing to compare.
                for (int i = 1; i < log.logEntries.Length; i++)
                {
                    Assert.True(log.logEntries[i].resourceThreshold > log.logEntries[i - 1].resourceThreshold);
                }
            }

            // Skills
            var skillTypes = new HashSet<SkillType>();
            // Materialized once, because the names are walked again by the Contains checks below.
            List<string> skillNames = ReferenceDataManager.GetSkillNames().ToList();
            Assert.NotEmpty(skillNames);
            foreach (string skillName in skillNames)
            {
                SkillData skill = ReferenceDataManager.GetSkillData(skillName);
                Assert.NotEmpty(skill.skillEffects);
                foreach (SkillEffectData effect in skill.skillEffects)
                {
                    Assert.NotNull(effect.baseSkill);
                    skillTypes.Add(effect.baseSkill.type);
                    Assert.False(string.IsNullOrEmpty(effect.Description));
                }
                if (skill.UsesAmmoResource) AssertItem(skill.ammoResource);
            }
            // Every SkillType must be the base type of at least one effect across all skills.
            Assert.Equal(Enum.GetValues(typeof(SkillType)).Length, skillTypes.Count);
            Assert.Contains(skillNames, n => ReferenceDataManager.GetSkillData(n).UsesAmmoResource);
            Assert.Contains(skillNames, n => ReferenceDataManager.GetSkillData(n).castingTime > 0);

            // Skill stores
            List<SkillStoreData> stores = ReferenceDataManager.GetAllSkillStoreData();
            Assert.Contains(stores, s => s.startUnlocked);
            // Besides a store open from the start, one must start locked and be unlocked by a
            // research tier.
            Assert.Contains(stores, s => !s.startUnlocked && unlockedStores.Contains(s));
            foreach (SkillStoreData store in stores)
            {
                Assert.NotEmpty(store.storeEntries);
                foreach (SkillStoreEntry entry in store.storeEntries)
                {
                    Assert.NotNull(entry.skill);
                    // The entry must hold the very instance that GetSkillData returns for its
                    // display name, so a lookup by display name leads back to the same skill.
                    Assert.Same(entry.skill, ReferenceDataManager.GetSkillData(entry.skill.displayName));
                    AssertItem(entry.costResource);
                    Assert.True(entry.costAmount > 0);
                    Assert.NotNull(entry.unlocks);
                }
                // GetEntry with the entry count must return the last entry. With 3 entries,
                // GetEntry(3) is storeEntries[2], so entries are addressed from 1.
                Assert.Same(store.storeEntries.Last(), store.GetEntry(store.storeEntries.Count));
            }
            Assert.Contains(stores, s => s.storeEntries.Any(e => e.unlocks.uiElementToUnlock != JobRevealModule.None));

            // Battle stages and opponents
            List<BattleStageData> stages = ReferenceDataManager.GetAllBattleStageData();
            Assert.Contains(stages, s => s.startUnlocked);
            // As with stores, one stage must start locked and be unlocked by research.
            Assert.Contains(stages, s => !s.startUnlocked && unlockedStages.Contains(s));
            foreach (BattleStageData stage in stages)
            {
                AssertItem(stage.costResource);
                Assert.True(stage.totalWinsToBoss > 0);
                Assert.NotEmpty(stage.opponents);
                // The boss is validated like the regular opponents, although it sits outside the
                // opponents list.
                AssertOpponent(stage.boss.opponent);
                foreach (BattleStageOpponentData opponent in stage.opponents) AssertOpponent(opponent.opponent);
                // One random draw must come from the stage's own opponent list.
                Assert.Contains(stage.ChooseRandomOpponent(), stage.opponents.Select(o => o.opponent));
            }

            // Player template
            BattlePlayerData player = ReferenceDataManager.GetBattlePlayerData();
            Assert.NotNull(player);
            // The four player stats are checked alike: a positive base, the manager's own job
            // instance for their resource, and positive curves at 1 and 0.
            foreach (PlayerStatData stat in new[] { player.healthStatData, player.shieldStatData, player.shieldRegenerationStatData, player.shieldRecoveryStatData })
            {
                Assert.True(stat.baseValue > 0);
                Assert.Same(ReferenceDataManager.GetJobData(stat.resource), stat.resourceData);
                Assert.True(stat.valueCurve.GetCurveValue(1) > 0);
                Assert.True(stat.upgradeCostCurve.GetCurveValue(0) > 0);
            }
            // The base slots must hold all starting skills. The list must not be empty and no
            // entry may be null.
            Assert.True(player.skillData.baseSlots >= player.skillData.startingSkills.Length);
            Assert.NotEmpty(player.skillData.startingSkills);
            Assert.All(player.skillData.startingSkills, skill => Assert.NotNull(skill));
        }

        /// <summary>
        /// An item counts as valid exactly when the manager has a job for it, which is how every
        /// reference in the data is resolved.
        /// </summary>
        private static void AssertItem(ResourceType resource)
        {
            Assert.NotNull(ReferenceDataManager.GetJobData(resource));
        }

        private static void AssertItemOrNone(ResourceType resource)
        {
            // None passes here; any other value must resolve to a job.
            if (resource != ResourceType.None) AssertItem(resource);
        }

        /// <summary>
        /// An opponent needs positive health and at least one sequence. Each sequence needs a
        /// positive weight and actions that all carry a skill. Each drop's cached data must be the
        /// manager's job instance for that resource.
        /// </summary>
        private static void AssertOpponent(BattleOpponentData opponent)
        {
            Assert.NotNull(opponent);
            Assert.True(opponent.maxHealth > 0);
            Assert.NotEmpty(opponent.sequences);
            foreach (BattleOpponentActionSequenceData sequence in opponent.sequences)
            {
                Assert.True(sequence.weight > 0);
                Assert.NotEmpty(sequence.actions);
                Assert.All(sequence.actions, action => Assert.NotNull(action.skill));
            }
            foreach (BattleOpponentDropData drop in opponent.drops)
            {
                Assert.Same(ReferenceDataManager.GetJobData(drop.resource), drop.resourceData);
            }
        }
    }
}
