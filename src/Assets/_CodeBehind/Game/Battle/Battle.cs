/*
 * Runs one fight between a player and an opponent, advanced by calling Update with a frame time
 * until one side dies. The constructor builds both fighters, and the player's ammo-using skills
 * draw their starting ammo from the supplied ammo pool. On the first Update that finds a side
 * dead, the battle is marked complete and the callback gets a BattleResult. That result holds the
 * drops (only on a win), the spent and starting ammo merged per resource type, and the skill usage
 * counts. The same ammo pool object goes back to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle
{
	public class Battle
	{
		private BattlePlayer player;
		private BattleOpponent opponent;

		/// <summary>
		/// May be null, in which case completion is still recorded but no result is built.
		/// </summary>
		private System.Action<BattleResult, BattlePlayerAmmoPool> onBattleComplete;
		private string stageReference;
		private bool isBossBattle;
        private DateTime startTime;

        private BattlePlayerAmmoPool playerAmmoPool;

		private bool battleComplete = false;

		public Battle (Player playerData, BattleOpponentData opponentData, string stageReference, System.Action<BattleResult, BattlePlayerAmmoPool> onBattleComplete, bool isBossBattle, BattlePlayerAmmoPool playerAmmoPool)
		{
			this.onBattleComplete = onBattleComplete;
			this.stageReference = stageReference;
			this.isBossBattle = isBossBattle;
            this.playerAmmoPool = playerAmmoPool;
            startTime = DateTime.Now;

			InitializePlayers(playerData, opponentData);
		}

		public void Update (float deltaTime)
		{
			// Once complete, further calls do nothing, so the completion callback fires at most
			// once per battle or reset.
			if (battleComplete)
				return;
		
			player.Update(deltaTime);
			opponent.Update(deltaTime);

			// The player is checked first, so if both sides die in the same frame the battle
			// counts as a loss.
			if (!player.Alive)
			{
				OnBattleComplete(false);
			}
            else if (!opponent.Alive)
			{
				OnBattleComplete(true);
			}
		}

		public IBattlePlayer GetPlayer()
		{
			return player;
		}

		public IBattlePlayer GetOpponent()
		{
			return opponent;
		}

		public bool BattleComplete
		{
			get { return battleComplete; }
		}

		public DateTime StartTime
		{
			get { return startTime;}
		}

		/// <summary>
		/// Rebuilds both fighters with the same ammo pool allotments and clears the completion
		/// flag; the start time and callback are kept.
		/// </summary>
		public void ResetBattle(Player playerData, BattleOpponentData opponentData)
		{
			InitializePlayers(playerData, opponentData);

			battleComplete = false;
		}

		public void ForfeitBattle()
		{
			// Completion is not reported here; the next Update sees the dead player and reports a
			// loss.
			player.Kill ();
		}

		public void ForceWin()
		{
			opponent.Kill ();
		}
			
		private void InitializePlayers(Player playerData, BattleOpponentData opponentData)
		{
			// One entry per unlocked slot, reading EquippedSkills at the same index, so
			// EquippedSkills must be at least that long; empty slots stay null.
			var battlePlayerSkills = new BattleSkill[playerData.UnlockedSkillSlots];
			for (int i = 0; i < battlePlayerSkills.Length; i++)
			{
				var equippedSkill = playerData.EquippedSkills[i];
				if (equippedSkill != null)
				{
					var skillData = equippedSkill.SkillData;
					// Skills that use an ammo resource get the pool's allotment for this slot
					// index; others use the skill's own ammo value.
					float startingAmmo = skillData.UsesAmmoResource ? playerAmmoPool.AmmoPerSkill[i] : skillData.ammo;
					battlePlayerSkills[i] = new BattleSkill(skillData, startingAmmo);
				}
			}

			player = new BattlePlayer(
				playerData.MaxHealth,
				playerData.MaxShield,
				playerData.ShieldRegeneration,
                playerData.ShieldRecovery,
				battlePlayerSkills,
				GetOpponent);
			opponent = new BattleOpponent(opponentData, GetPlayer);
		}

		private void OnBattleComplete(bool playerWon)
		{
			battleComplete = true;

			if (onBattleComplete != null)
			{
				var results = new BattleResult(stageReference, opponent.Name, playerWon, GetBattleDrops(playerWon), GetConsumedAmmo(), GetRequestedAmmo(), isBossBattle, player.SkillUsages);

				onBattleComplete(results, playerAmmoPool);
			}
		}

		private List<ItemWithQuantity> GetBattleDrops(bool playerWon)
        {
            var drops = new List<ItemWithQuantity>();
            if (playerWon)
            {
                for (int i = 0; i < opponent.Drops.Length; i++)
                {
                    var dropData = opponent.Drops[i];
                    drops.Add(new ItemWithQuantity(dropData.resource, dropData.quantity));
                }
            }
            return drops;
        }

        /// <summary>
        /// Merges each skill's spent ammo by resource type and skips zero amounts. For example, two
        /// skills spending 3 and 5 of the same resource give one entry of 8. The sum is added into
        /// the first pair object stored for that type.
        /// </summary>
        private List<ItemWithQuantity> GetConsumedAmmo()
        {
            var ammoUsage = new Dictionary<ResourceType, ItemWithQuantity>();

            for (int i = 0; i < player.SkillsTotal; i++)
            {
                var skill = player.GetSkill(i);

                if (skill == null || !skill.HasAmmoResource) continue;

                var ammoPair = skill.GetSpentAmmoResource();
                if (ammoPair.quantity <= 0) continue;

                if (ammoUsage.ContainsKey(ammoPair.item))
                {
                    ammoUsage[ammoPair.item].quantity += ammoPair.quantity;
                }
                else
                {
                    ammoUsage.Add(ammoPair.item, ammoPair);
                }
            }

            return new List<ItemWithQuantity>(ammoUsage.Values);
        }

        /// <summary>
        /// Same merge as GetConsumedAmmo, but over each skill's starting ammo; the result fills
        /// BattleResult's AmmoPool.
        /// </summary>
        private List<ItemWithQuantity> GetRequestedAmmo()
        {
            var ammoUsage = new Dictionary<ResourceType, ItemWithQuantity>();

            for (int i = 0; i < player.SkillsTotal; i++)
            {
                var skill = player.GetSkill(i);

                if (skill == null || !skill.HasAmmoResource) continue;

                var ammoPair = skill.GetStartingAmmoResource();
                if (ammoPair.quantity <= 0) continue;

                if (ammoUsage.ContainsKey(ammoPair.item))
                {
                    ammoUsage[ammoPair.item].quantity += ammoPair.quantity;
                }
                else
                {
                    ammoUsage.Add(ammoPair.item, ammoPair);
                }
            }

            return new List<ItemWithQuantity>(ammoUsage.Values);
        }
	}
}
