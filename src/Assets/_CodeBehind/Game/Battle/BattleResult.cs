using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle
{
	/// <summary>
	/// Holds the outcome of one battle as read-only fields set once by the constructor. The lists
	/// and the usage array are kept as passed, not copied, so changes by their owner show through
	/// the getters. In Battle, AmmoPool receives the starting ammo per resource type, and
	/// ConsumedAmmo receives the ammo actually spent.
	/// </summary>
	[Serializable]
	public class BattleResult
	{
		private readonly bool playerWon;
		private readonly bool isBoss;
		private readonly string stageReference;
		private readonly string opponentName;
		private readonly List<ItemWithQuantity> drops;
		private readonly List<ItemWithQuantity> consumedAmmo;
        private readonly List<ItemWithQuantity> ammoPool;
        private readonly int[] skillUsages;


        public BattleResult(
			string stageReference, string opponentName, bool playerWon, List<ItemWithQuantity> drops, List<ItemWithQuantity> consumedAmmo, List<ItemWithQuantity> ammoPool,
			bool isBoss, int[] skillUsages)
		{
			this.playerWon = playerWon;
			this.isBoss = isBoss;
			this.stageReference = stageReference;
			this.opponentName = opponentName;
			this.drops = drops;
			this.consumedAmmo = consumedAmmo;
            this.ammoPool = ammoPool;
            this.skillUsages = skillUsages;
		}

        public int[] SkillUsages
        {
            get { return skillUsages; }
        }

		public string StageReference
		{
			get { return stageReference; }
		}

		public string OpponentName
		{
			get { return opponentName; }
		}

		public bool IsBoss
		{
			get { return isBoss; }
		}

		public bool PlayerWon
		{
			get { return playerWon; }
		}

		public List<ItemWithQuantity> Drops
		{
			get { return drops; }
		}

        public List<ItemWithQuantity> ConsumedAmmo
        {
            get { return consumedAmmo; }
        }

        public List<ItemWithQuantity> AmmoPool
        {
            get { return ammoPool; }
        }
	}
}
