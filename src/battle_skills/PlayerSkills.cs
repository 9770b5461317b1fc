/*
 * Tracks which skills the player owns, which of up to six slots each occupies, how many slots are
 * open, and purchase counts per skill store. Owned skills are keyed by display name and mirrored
 * in a six-entry array by slot. Both views are kept in step through each skill's own EquippedSlot.
 * Construction first builds store history from reference data, then either restores a save or
 * equips the starting skills in order. CreateSaveData packs the skills and store purchase counts
 * into PlayerSkillsSaveData, which the constructor reads back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle {
	/// <summary>
	/// Holds data representing skills belonging to player 
	/// </summary>
	public class PlayerSkills {

		private const int MAX_SLOTS = 6;

		private int slotsUnlocked; // does not include base slots
		private int baseSlots;

		private Dictionary<string, PlayerSkill> skills;
		private Dictionary<string, PlayerSkillStoreHistory> skillStoreHistory;

		/// <summary>
		/// The index is the slot number. An entry is null when the slot is empty, and a non-null
		/// entry's EquippedSlot should equal its index.
		/// </summary>
		private PlayerSkill[] equippedSkills;

		public PlayerSkills(int baseSlots, PlayerSkillsSaveData saveData, SkillData[] startingSkills) {
			this.baseSlots = baseSlots;
			slotsUnlocked = 0;
			skills = new Dictionary<string, PlayerSkill>();
			equippedSkills = new PlayerSkill[MAX_SLOTS];
			skillStoreHistory = new Dictionary<string, PlayerSkillStoreHistory>();

			// Store history must exist before loading, since LoadSaveData only updates stores
			// already present here. Saved stores absent from reference data are ignored.
			InitializeSkillStoreHistory(ReferenceDataManager.GetAllSkillStoreData());

			if (saveData != null) {
				LoadSaveData(saveData);
			} else {
				LoadNewPlayerData(startingSkills);
			}
		}

		/////////////
		// GETTERS //
		/////////////

		public PlayerSkill[] Equipped {
			get {
				return equippedSkills;
			}
		}

		/// <summary>
		/// Returns a new list on each call, while Equipped hands back the live slot array.
		/// </summary>
		public List<PlayerSkill> AllSkills {
			get {
				return new List<PlayerSkill>(skills.Values);
			}
		}

		////////////////////
		// PUBLIC METHODS //
		////////////////////

		public PlayerSkill GrantSkill(SkillData skillData){
			// Returns null when a skill with that display name is already owned. A new skill
			// starts at level 1 and unequipped.
			if(!skills.ContainsKey(skillData.displayName)){
				return AddSkill(skillData);
			}else{
				return null;
			}
		}

		public void UpdatePurchasesForSkillStore(string storeName) {
			if (skillStoreHistory.ContainsKey(storeName))
				skillStoreHistory[storeName].AddPurchase();
		}

		public PlayerSkillStoreHistory GetSkillStoreHistory(string storeName) {
			if (skillStoreHistory.ContainsKey(storeName))
				return skillStoreHistory[storeName];
			else
				return null;
		}

		public bool IsSlotUnlocked(int slotIndex) {
			return slotIndex < UnlockedSlots;
		}

		/// <summary>
		/// Base plus unlocked slots, capped at MAX_SLOTS. With 3 base and 2 unlocked this is 5, so
		/// IsSlotUnlocked is true for indices 0 to 4.
		/// </summary>
		public int UnlockedSlots {
			get {
				return Math.Min(MAX_SLOTS, slotsUnlocked + baseSlots);
			}
		}

		/// <summary>
		/// Stops counting once base plus unlocked reaches six, so this method never pushes the
		/// total past MAX_SLOTS.
		/// </summary>
		public void UnlockSlot() {
			if (slotsUnlocked + baseSlots < MAX_SLOTS)
				slotsUnlocked++;
		}

		public void UnlockSkillStore(string storeName) {
			if (skillStoreHistory.ContainsKey(storeName))
				skillStoreHistory[storeName].Unlock();
			else
				Debug.LogError("Attempted to unlock storeName with missing reference (" + storeName + ")");
		}

		/// <summary>
		/// Given a skill name and a slot, will equip a skill to that slot
		/// If another slot has that skill, it will unequip it
		/// If the slot has another skill, it will unequip it.
		/// </summary>
		public void EquipSkillToSlot(string skillName, int slotIndex) {
			// Unknown names are ignored. The slot index is used directly on the six-entry array
			// with no unlock check. Example: with A in slot 1 and B in slot 3, equipping A to slot
			// 3 empties slot 1, unequips B and puts A in slot 3.
			if (skills.ContainsKey(skillName)) {
				PlayerSkill newSkill = skills[skillName];
				PlayerSkill existingSkill = equippedSkills[slotIndex];

				// Switch slots
				if (newSkill.IsEquipped) {
					equippedSkills[newSkill.EquippedSlot] = null;
				}

				if (existingSkill != null) {
					existingSkill.UnEquip();
				}

				newSkill.Equip(slotIndex);
				equippedSkills[slotIndex] = newSkill;
			}
		}

		public void ClearSlot(int slotIndex) {
			PlayerSkill existingSkill = equippedSkills[slotIndex];
			if (existingSkill != null) {
				existingSkill.UnEquip();
				equippedSkills[slotIndex] = null;
			}
		}

		public PlayerSkillsSaveData CreateSaveData() {
			return new PlayerSkillsSaveData(skills, skillStoreHistory);
		}

		////////////////////////////////
		// PRIVATE METHODS
		////////////////////////////////

		private void InitializeSkillStoreHistory(List<SkillStoreData> skillStoreData) {
			for (int i = 0; i < skillStoreData.Count; i++) {
				SkillStoreData currentStore = skillStoreData[i];
				skillStoreHistory.Add(currentStore.displayName, new PlayerSkillStoreHistory(currentStore.displayName, currentStore.startUnlocked));
			}
		}

		/// <summary>
		/// Saved skills keep their own EquippedSlot, so each equipped one is placed straight back
		/// into that array index. A repeated name makes Dictionary.Add throw.
		/// </summary>
		private void LoadSaveData(PlayerSkillsSaveData saveData) {
			for (int i = 0; i < saveData.Skills.Count; i++) {
				PlayerSkill skill = saveData.Skills[i];
				skills.Add(skill.SkillName, skill);

				if (skill.IsEquipped) {
					equippedSkills[skill.EquippedSlot] = skill;
				}
			}

			// Only purchase counts are restored here; each store's unlocked flag comes from its
			// reference startUnlocked value.
			List<StoreHistorySaveData> storeHistory = saveData.StoreHistory;
			for (int i = 0; i < storeHistory.Count; i++) {
				StoreHistorySaveData storeSaveData = storeHistory[i];
				if (skillStoreHistory.ContainsKey(storeSaveData.StoreName))
					skillStoreHistory[storeSaveData.StoreName].SetPurchases(storeSaveData.Purchases);
			}
		}

		/// <summary>
		/// Position in startingSkills becomes the slot number, so the array can hold at most six
		/// entries. Null entries leave their slot empty.
		/// </summary>
		private void LoadNewPlayerData(SkillData[] startingSkills) {
			for (int i = 0; i < startingSkills.Length; i++) {
				SkillData skillData = startingSkills[i];

				if (skillData == null) {
					continue;
				}

				// Duplicates are reported with a 1-based slot number, and that slot stays empty.
				if (skills.ContainsKey(skillData.displayName)) {
					PrintDuplicateSkillError(skillData.displayName, (i + 1));
				} else {
					equippedSkills[i] = AddSkill(skillData);
					equippedSkills[i].Equip(i);
				}
			}
		}

		private PlayerSkill AddSkill(SkillData skillData) {
			PlayerSkill skill = new PlayerSkill(skillData.displayName, skillData.tier, level: 1);
			skills.Add(skillData.displayName, skill);
			return skill;
		}

		public void UpgradeSkill(string skillName) {
		}

		private void PrintDuplicateSkillError(string skillName, int slotNumber) {
			Debug.LogError("DUPLICATE SKILL IN STARTING SKILLS! (" + skillName + ", SLOT #" + slotNumber + ")");
		}
	}

	/// <summary>
	/// Used to represent player skills. This class tracks the name, level, tier and equipped slot. It should remain a data bundle.
	/// </summary>
	[Serializable]
	public class PlayerSkill {
		private readonly string skillName;
		private readonly int tier;

		private int level;
		private int equippedSlot; // -1 means no slot

		public PlayerSkill(string skillName, int tier, int level = 1) {
			this.skillName = skillName;
			this.level = level;
			this.tier = tier;

			equippedSlot = -1;
		}

		/////////////
		// GETTERS //
		/////////////
		public string SkillName { get { return skillName; } }
		public int Tier { get { return tier; } }
		/// <summary>
		/// Looked up from reference data by name on every read.
		/// </summary>
		public SkillData SkillData { get { return ReferenceDataManager.GetSkillData(skillName); } }
		public int Level { get { return level; } }
		public int EquippedSlot { get { return equippedSlot; } }
		public bool IsEquipped { get { return equippedSlot >= 0; } }

		////////////////////
		// PUBLIC METHODS //
		////////////////////
		public void Equip(int slotIndex) {
			equippedSlot = slotIndex;
		}

		public void UnEquip() {
			equippedSlot = -1;
		}
	}

	/// <summary>
	/// Class for serializing data about skills and skill store history
	/// Useful for transferring over to an actual save class
	/// </summary>
	[Serializable]
	public class PlayerSkillsSaveData {
		private List<PlayerSkill> skills; // not using a dictionary for serializability purposes	
		private List<StoreHistorySaveData> storeHistory;

		public PlayerSkillsSaveData(Dictionary<string, PlayerSkill> skillsDict, Dictionary<string, PlayerSkillStoreHistory> skillStoreHistory) {

			// Holds the same PlayerSkill objects as the live dictionary, not copies, so changes to
			// those skills made before serialization show up in the save.
			skills = new List<PlayerSkill>(skillsDict.Values);

			storeHistory = new List<StoreHistorySaveData>();
			foreach (KeyValuePair<string, PlayerSkillStoreHistory> store in skillStoreHistory) {
				storeHistory.Add(new StoreHistorySaveData(store.Key, store.Value.Purchases));
			}
		}

		public List<PlayerSkill> Skills { get { return skills; } }
		public List<StoreHistorySaveData> StoreHistory { get { return storeHistory; } }
	}

	[Serializable]
	public class StoreHistorySaveData {
		private readonly string storeName;
		private readonly int purchases;

		public StoreHistorySaveData(string storeName, int purchases) {
			this.storeName = storeName;
			this.purchases = purchases;
		}

		public string StoreName { get { return storeName; } }
		public int Purchases { get { return purchases; } }
	}
}
