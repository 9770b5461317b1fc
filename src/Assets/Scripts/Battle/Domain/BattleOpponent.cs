/*
 * Drives the computer-controlled combatant through weighted, randomly drawn action sequences, each
 * an ordered list of timed skills. Every Update it regenerates, advances the waiting skill's
 * timer, fires that skill when the timer fills, and draws a new sequence once the last skill has
 * fired. Fired effects are signed amounts sent either to itself or to the target from the base
 * class's delegate. Interrupts arrive as a flag that the next Update applies, so the waiting skill
 * fires without effects.
 */
using System;
using UnityEngine;

namespace Game.Battle
{
    public class BattleOpponent : AbstractBattlePlayer
    {
        private string name;
        private BattleOpponentDropData[] drops;

        private BattleOpponentSequence[] sequences;
        /// <summary>
        /// Lookup table in which each sequence index appears as many times as its weight, so a
        /// uniform draw over the table is a weighted draw over sequences.
        /// </summary>
        private int[] sequenceWeightTable;
        private BattleOpponentSequence currentSequence;

        /// <summary>
        /// Set by InterruptAction and used up during Update, so an interrupt requested between
        /// frames takes effect on the opponent's next tick.
        /// </summary>
        private bool justInterrupted;

        public BattleOpponent(
            BattleOpponentData opponentData,
            Func<IBattlePlayer> getTarget
        ) : base(
            opponentData.maxHealth,
            opponentData.maxShield,
            opponentData.shieldRegenerationRate,
            opponentData.shieldRecoveryTime,
            getTarget
        )
        {
            name = opponentData.displayName;
            drops = opponentData.drops;
            sequences = new BattleOpponentSequence[opponentData.sequences.Length];
            for (int i = 0; i < opponentData.sequences.Length; i++)
            {
                sequences[i] = new BattleOpponentSequence(
                    opponentData.sequences[i]
                );
            }

            sequenceWeightTable = BuildSequenceWeightTable();
            currentSequence = ChooseNextSequence();
        }

        public BattleResourceStatus ActionTimer
        {
            get { return currentSequence.GetSkill().ExecutionTime; }
        }

        public string CurrentAction
        {
            get { return currentSequence.GetSkill().SkillName; }
        }

        public bool WasInterrupted
        {
            get { return currentSequence.GetSkill().WasInterrupted; }
        }

        public BattleOpponentDropData[] Drops
        {
            get { return drops; }
        }

        public override bool AI
        {
            get { return true; }
        }

        public override string Name
        {
            get { return name; }
        }

        public override void Update(float deltaTime)
        {
            Regenerate(deltaTime);
            currentSequence.Update(deltaTime);
            if (currentSequence.NextSkillReady)
            {
                currentSequence.UseNextSkill(OnSkillReady);
            }

            // A finished sequence is replaced before the interrupt is handled, so the interrupt
            // lands on the first skill of the new sequence rather than on a completed one.
            if (currentSequence.Complete)
            {
                currentSequence = ChooseNextSequence();
            }

            if (justInterrupted)
            {
                Interrupt();
            }

            ProcessHealthEffectQueue(false);
        }

        public void InterruptAction()
        {
            justInterrupted = true;
        }

        protected override void Interrupt()
        {
            InterruptNextSkill();
            justInterrupted = false;
        }

        private BattleOpponentSequence ChooseNextSequence()
        {
            // UnityEngine.Random.Range with integers excludes the upper bound, so every table slot
            // is equally likely. With weights 2 and 1 the table is [0, 0, 1], and the first
            // sequence is chosen two times in three.
            int randomInt = UnityEngine.Random.Range(0, sequenceWeightTable.Length);
            int sequenceIndex = sequenceWeightTable[randomInt];
            return sequences[sequenceIndex].Reset();
        }

        private void InterruptNextSkill()
        {
            currentSequence.Interrupt();
        }

        /// <summary>
        /// Sizes the table as the sum of the weights, then writes each sequence index weight times
        /// in order. A sequence with weight 0 gets no slots and is never drawn.
        /// </summary>
        private int[] BuildSequenceWeightTable()
        {
            int table_size = 0;
            for (int i = 0; i < sequences.Length; i++)
            {
                table_size += sequences[i].Weight;
            }

            int[] table = new int[table_size];
            for (int i = 0, index = 0; i < sequences.Length; i++)
            {
                BattleOpponentSequence sequence = sequences[i];
                for (int j = 0; j < sequence.Weight; j++)
                {
                    table[index] = i;
                    index++;
                }
            }

            return table;
        }

        private void OnSkillReady(BattleSkillEffect[] skillEffects)
        {
            for (int i = 0; i < skillEffects.Length; i++)
            {
                BattleSkillEffect effect = skillEffects[i];
                Action<float, BattleHealthEffect> affectFunc;
                // Self-targeted effects go to this opponent. All other effects go to whatever the
                // target delegate returns at this moment.
                if (effect.SelfTargeting)
                {
                    affectFunc = AffectHealth;
                }
                else
                {
                    affectFunc = GetTarget().AffectHealth;
                }
                affectFunc.Invoke(effect.Amount, effect.HealthEffect);
            }
        }
    }

    /// <summary>
    /// Ordered list of opponent skills walked by an index. It is Complete once the index passes the
    /// last skill; after that GetSkill returns null and Update and UseNextSkill do nothing.
    /// </summary>
    public class BattleOpponentSequence
    {
        private int weight;

        private BattleOpponentSkill[] skills;
        private int currentSkillIndex;

        public BattleOpponentSequence(BattleOpponentActionSequenceData sequenceData)
        {
            weight = sequenceData.weight;
            currentSkillIndex = 0;
            skills = new BattleOpponentSkill[sequenceData.actions.Length];
            for (int i = 0; i < sequenceData.actions.Length; i++)
            {
                BattleOpponentActionData actionData = sequenceData.actions[i];
                skills[i] = new BattleOpponentSkill(actionData);
            }
        }

        public int Weight
        {
            get { return weight; }
        }

        public bool NextSkillReady
        {
            get { return GetSkill().ReadyToUse; }
        }

        public bool Complete
        {
            get { return currentSkillIndex >= skills.Length; }
        }

        public void Update(float deltaTime)
        {
            if (Complete)
            {
                return;
            }

            GetSkill().Update(deltaTime);
        }

        public BattleOpponentSequence Reset()
        {
            currentSkillIndex = 0;
            return this;
        }

        public BattleOpponentSkill GetSkill()
        {
            if (Complete)
            {
                return null;
            }
            else
            {
                return skills[currentSkillIndex];
            }
        }

        public void UseNextSkill(Action<BattleSkillEffect[]> onSkillReady)
        {
            if (Complete)
            {
                return;
            }

            // The index advances even when the skill was interrupted, so an interrupted action is
            // lost rather than retried.
            GetSkill().Use(onSkillReady);
            currentSkillIndex++;
        }

        public void Interrupt()
        {
            GetSkill().Interrupt();
        }
    }

    /// <summary>
    /// Opponent version of BattleSkill that replaces the cast, cooldown and ammo cycle with a
    /// single execution timer. The timer fills from zero by elapsed time, and the skill is ready
    /// when it is full. Using the skill fires its effects unless it was interrupted, then empties
    /// the timer. The overridden Use, Update and ActivateSkill never touch the base ammo, cooldown
    /// or casting timers.
    /// </summary>
    public class BattleOpponentSkill : BattleSkill
    {
        private BattleResource executionTime;

        private bool interrupted;

        private string skillName;

        public BattleOpponentSkill(BattleOpponentActionData opponentActionData) : base(opponentActionData.skill, 0)
        {
            executionTime = new BattleResource(
                opponentActionData.timeToExecute,
                startAtMax: false
            );
            skillName = opponentActionData.actionName;
        }

        public BattleResourceStatus ExecutionTime
        {
            get { return executionTime.Status; }
        }

        public bool WasInterrupted
        {
            get { return interrupted; }
        }

        public override string SkillName
        {
            get { return skillName; }
        }

        public override bool ReadyToUse
        {
            get { return executionTime.AtMax; }
        }

        public override void Use(Action<BattleSkillEffect[]> onSkillReady)
        {
            this.onSkillReady = onSkillReady;
            ActivateSkill();
        }

        public override void Update(float deltaTime)
        {
            executionTime.Current += deltaTime;
        }

        protected override void ActivateSkill()
        {
            if (!interrupted)
            {
                OnSkillReady();
            }
            // Resetting after every use, interrupted or not, empties the timer for the next time
            // this sequence is drawn. It also clears the flag, so WasInterrupted is true only
            // between an interrupt and the skill's turn.
            Reset();
        }

        public override void Interrupt()
        {
            interrupted = true;
        }

        private void Reset()
        {
            executionTime.Empty();
            interrupted = false;
        }
    }
}
