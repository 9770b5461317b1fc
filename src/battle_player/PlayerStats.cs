/*
 * Builds the four battle stats (health, shield, shield regeneration, shield recovery) from their
 * reference data and saved levels. It exposes them by field, by display name, and as current
 * computed values. Each PlayerStat turns its level into a value through its value curve, and into
 * an upgrade cost through its cost curve. Saving writes only the four levels into
 * PlayerStatSaveData, and passing that object back into the constructor rebuilds the same stats.
 * The level order in CreateSaveData and in the save-data constructor must therefore stay matched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle {
	public class PlayerStats {
		private PlayerStat health;
		private PlayerStat shield;
		private PlayerStat shieldRegeneration;
		private PlayerStat shieldRecovery;
		/// <summary>
		/// Keyed by each stat's display name. It is a lookup alongside the four fields, which
		/// remain the source for the typed properties.
		/// </summary>
		private Dictionary<string, PlayerStat> statsDict;

		public PlayerStats(PlayerStatData healthStatData, PlayerStatData shieldStatData, PlayerStatData shieldRegenerationStatData, PlayerStatData shieldRecoveryStatData, PlayerStatSaveData saveData) {
			statsDict = new Dictionary<string, PlayerStat>();

			// With no save, every stat starts at level 0, which makes its Value the plain base
			// value.
			int healthLevel = saveData != null ? saveData.HealthStatLevel : 0;
			int shieldLevel = saveData != null ? saveData.ShieldStatLevel : 0;
			int shieldRegenLevel = saveData != null ? saveData.ShieldRegenStatLevel : 0;
			int shieldRecoveryLevel = saveData != null ? saveData.ShieldRecoveryStatLevel : 0;

			health = new PlayerStat(healthStatData.baseValue, healthStatData.valueCurve, healthStatData.upgradeCostCurve, healthStatData.displayName, healthStatData.resource, healthLevel);
			shield = new PlayerStat(shieldStatData.baseValue, shieldStatData.valueCurve, shieldStatData.upgradeCostCurve, shieldStatData.displayName, shieldStatData.resource, shieldLevel);
			shieldRegeneration = new PlayerStat(shieldRegenerationStatData.baseValue, shieldRegenerationStatData.valueCurve, shieldRegenerationStatData.upgradeCostCurve, shieldRegenerationStatData.displayName, shieldRegenerationStatData.resource, shieldRegenLevel);
			shieldRecovery = new PlayerStat(shieldRecoveryStatData.baseValue, shieldRecoveryStatData.valueCurve, shieldRecoveryStatData.upgradeCostCurve, shieldRecoveryStatData.displayName, shieldRecoveryStatData.resource, shieldRecoveryLevel);

			// A stat whose name collides with an earlier one is logged and left out of the
			// dictionary, but its field and property still work; only GetStatByName cannot reach
			// it.
			AddStatToDictionary(health);
			AddStatToDictionary(shield);
			AddStatToDictionary(shieldRegeneration);
			AddStatToDictionary(shieldRecovery);
		}

		/// <summary>
		/// Returns null for any name not registered, including a name dropped as a duplicate.
		/// </summary>
		public PlayerStat GetStatByName(string statName) {
			if (statsDict.ContainsKey(statName)) {
				return statsDict[statName];
			}
			return null;
		}

		public PlayerStat HealthStat { get { return health; } }
		public PlayerStat ShieldStat { get { return shield; } }
		public PlayerStat ShieldRegenerationStat { get { return shieldRegeneration; } }
		public PlayerStat ShieldRecoveryStat { get { return shieldRecovery; } }

		/// <summary>
		/// Each read recomputes from the stat's level and curve, so these values follow upgrades
		/// immediately.
		/// </summary>
		public float MaxHealth { get { return health.Value; } }
		public float MaxShield { get { return shield.Value; } }
		public float ShieldRegeneration { get { return shieldRegeneration.Value; } }
		public float ShieldRecovery { get { return shieldRecovery.Value; } }

		/// <summary>
		/// Upgrading raises the level by one with no upper bound and no resource check in this
		/// class.
		/// </summary>
		public void UpgradeHealth() {
			health.Upgrade();
		}

		public void UpgradeShield() {
			shield.Upgrade();
		}

		////////////////////////////////
		// SAVE DATA MANAGEMENT
		////////////////////////////////
		public PlayerStatSaveData CreateSaveData() {
			return new PlayerStatSaveData(health.Level, shield.Level, shieldRegeneration.Level, shieldRecovery.Level);
		}

		////////////////////////////////
		// PRIVATE METHODS
		////////////////////////////////
		private void AddStatToDictionary(PlayerStat stat) {
			if (!statsDict.ContainsKey(stat.Name)) {
				statsDict.Add(stat.Name, stat);
			} else {
				Debug.LogError("You have two stats with the same name! (" + stat.Name + ")");
				Debug.LogError("Please select unique stat names for current BattlePlayerData");
			}
		}
	}

	/// <summary>
	/// Class to represent metadata about a stat (such as shield and health) which tracks changes from player input
	/// </summary>
	public class PlayerStat {
		private readonly ResourceType upgradeResource;
		private readonly float baseValue;
		private readonly StatCurve valueCurve; // curve for stat, ex. shield starting at 100 increasing exponentially
		private readonly StatCurve upgradeCurve;
		private readonly string displayName;
		private int statLevel; // default is zero

		public PlayerStat(float baseValue, StatCurve curve, StatCurve upgradeCurve, string displayName, ResourceType upgradeResource, int statLevel) {
			this.baseValue = baseValue;
			this.statLevel = statLevel;
			this.displayName = displayName;
			this.upgradeResource = upgradeResource;
			this.valueCurve = curve;
			this.upgradeCurve = upgradeCurve;
		}

		/////////////
		// GETTERS //
		/////////////
		public string Name {
			get { return displayName; }
		}

		public ResourceType UpgradeResource {
			get { return upgradeResource; }
		}

		public float Value {
			get { return CalculateValue(); }
		}

		/// <summary>
		/// Always reads the value curve at level + 1, even from level 0. At level 0, Value is
		/// baseValue while NextValue is the curve's value at level 1.
		/// </summary>
		public float NextValue {
			get { return CalculateNextValue(); }
		}

		public int Level {
			get { return statLevel; }
		}

		/// <summary>
		/// Cost of the next upgrade, read at the current level: moving from level 0 to 1 costs the
		/// cost curve's value at 0.
		/// </summary>
		public float UpgradeCost {
			get { return upgradeCurve.GetCurveValue(statLevel); }
		}

		////////////////////
		// PUBLIC METHODS //
		////////////////////
		public void Upgrade() {
			statLevel++;
		}

		////////////////////////////////
		// PRIVATE METHODS
		////////////////////////////////

		/// <summary>
		/// If the stat level is zero, return the base value. Else return the curve value at the current level
		/// </summary>
		/// <returns>The value.</returns>
		private float CalculateValue() {
			// Any level of 0 or below uses baseValue, so the value curve is only consulted from
			// level 1 upward. At level 3 the result is valueCurve.GetCurveValue(3).
			return statLevel <= 0 ? baseValue : valueCurve.GetCurveValue(statLevel);
		}

		private float CalculateNextValue(){
			return valueCurve.GetCurveValue(statLevel + 1);
		}
	}

	/// <summary>
	/// Class for serializing data about stats
	/// Useful for transferring over to an actual save class
	/// </summary>
	[Serializable]
	public class PlayerStatSaveData {
		private int healthStatLevel;
		private int shieldStatLevel;
		private int shieldRegenerationStatLevel;
		private int shieldRecoveryStatLevel;

		/// <summary>
		/// Argument order is health, shield, regeneration, recovery, matching both CreateSaveData
		/// and the properties PlayerStats reads when loading.
		/// </summary>
		public PlayerStatSaveData(int healthStatLevel, int shieldStatLevel, int shieldRegenerationStatLevel, int shieldRecoveryStatLevel) {
			this.healthStatLevel = healthStatLevel;
			this.shieldStatLevel = shieldStatLevel;
			this.shieldRegenerationStatLevel = shieldRegenerationStatLevel;
			this.shieldRecoveryStatLevel = shieldRecoveryStatLevel;
		}

		public int HealthStatLevel { get { return healthStatLevel; } }
		public int ShieldStatLevel { get { return shieldStatLevel; } }
		public int ShieldRecoveryStatLevel { get { return shieldRecoveryStatLevel; } }

		public int ShieldRegenStatLevel { get { return shieldRegenerationStatLevel; } }
	}
}
