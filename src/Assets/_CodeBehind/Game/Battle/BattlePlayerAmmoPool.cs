/*
 * Splits the player's stock of each ammo resource among the equipped skills that use it, before a
 * battle. The constructor maps each resource type to the skill slots using it. It then works out
 * how many uses each slot gets and, unless told not to, deducts the cost of those uses from the
 * resource collection into a per-type pool. After the battle, DebitUnusedAmmoResources subtracts
 * what was really spent and hands the rest of each pool back to the collection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle
{
    public class BattlePlayerAmmoPool
    {
        /// <summary>
        /// Indexed by equipped-skill slot; holds a count of uses, not resource units, and stays 0
        /// for slots without an ammo resource.
        /// </summary>
        private readonly float[] ammoPerSkill;
        private Dictionary<ResourceType, float> ammoPool;

        public BattlePlayerAmmoPool(Player player, ResourceCollection resourceCollection, bool shouldConsume = true)
        {
            var resourceToSkillMap = CreateResourceToSkillMap(player.EquippedSkills);
            ammoPerSkill = CalculateAmmoPerSkill(player.EquippedSkills, resourceToSkillMap, resourceCollection);

            if (shouldConsume)
                ammoPool = ConsumeAmmoResources(player.EquippedSkills, resourceCollection);
        }

        public float[] AmmoPerSkill
        {
            get { return ammoPerSkill; }
        }

        /// <summary>
        /// Relies on ammoPool, which is built only when the constructor's shouldConsume is true.
        /// The first loop removes each consumed amount from its type's pool. The second passes what
        /// remains to UpdateResourceQuantity as a positive amount, opposite to the negative amounts
        /// passed in ConsumeAmmoResources.
        /// </summary>
        public void DebitUnusedAmmoResources(ResourceCollection resourceCollection, List<ItemWithQuantity> consumedAmmo)
        {
            for (var i = 0; i < consumedAmmo.Count; i++)
            {
                var consumedPair = consumedAmmo[i];
                ammoPool[consumedPair.item] -= consumedPair.quantity;
            }

            foreach (var entry in ammoPool)
            {
                resourceCollection.UpdateResourceQuantity(entry.Key, entry.Value, true);
            }
        }

        private Dictionary<ResourceType, List<int>> CreateResourceToSkillMap(PlayerSkill[] skills)
        {
            var map = new Dictionary<ResourceType, List<int>>();

            for (var i = 0; i < skills.Length; i++)
            {
                if (skills[i] == null) continue;

                var skillData = skills[i].SkillData;
                if (!skillData.UsesAmmoResource) continue;

                if (map.ContainsKey(skillData.ammoResource))
                {
                    map[skillData.ammoResource].Add(i);
                }
                else
                {
                    map.Add(skillData.ammoResource, new List<int>());
                    map[skillData.ammoResource].Add(i);
                }
            }
            return map;
        }

        /// <summary>
        /// When full use of every skill sharing a resource costs more than the stock, the stock is
        /// split evenly. For example, with 100 units and two skills of ammo 30 at cost 2, usage is
        /// 120, above 100. So each gets floor(floor(100/2)/2) = 25 uses, capped at 30.
        /// </summary>
        private float[] CalculateAmmoPerSkill(PlayerSkill[] skills, Dictionary<ResourceType, List<int>> resourceToSkillMap, ResourceCollection resourceCollection)
        {
            var ammoPerSkill = new float[skills.Length];

            foreach (var entry in resourceToSkillMap)
            {
                var type = entry.Key;
                var skillIndices = entry.Value;
                var ammoTotal = resourceCollection[type];
                var usageTotal = 0f;

                for (var i = 0; i < skillIndices.Count; i++)
                {
                    var skillData = skills[skillIndices[i]].SkillData;
                    usageTotal += skillData.ammo * skillData.ammoCostPerUse;
                }

                for (var i = 0; i < skillIndices.Count; i++)
                {
                    float uses;
                    if (usageTotal > ammoTotal)
                    {
                        var skillData = skills[skillIndices[i]].SkillData;
                        var perSkillAvailable = Mathf.Floor(Mathf.Floor(ammoTotal / entry.Value.Count) / skillData.ammoCostPerUse);
                        uses = Mathf.Min(perSkillAvailable, skillData.ammo);
                    }
                    else
                    {
                        var skillData = skills[skillIndices[i]].SkillData;
                        // With enough stock, each skill keeps its full ammo, rounded down to whole
                        // uses.
                        uses = Mathf.Floor(skillData.ammo);
                    }

                    ammoPerSkill[skillIndices[i]] = uses;
                }
            }

            return ammoPerSkill;
        }

        private Dictionary<ResourceType, float> ConsumeAmmoResources(PlayerSkill[] skills, ResourceCollection resourceCollection)
        {
            var ammoPool = new Dictionary<ResourceType, float>();

            for (var i = 0; i < ammoPerSkill.Length; i++)
            {
                if (skills[i] == null) continue;

                var skillData = skills[i].SkillData;

                if (!skillData.UsesAmmoResource) continue;

                // Uses times cost per use gives the resource units taken out for this slot; pools
                // are summed per type.
                var ammoUsed = ammoPerSkill[i] * skillData.ammoCostPerUse;
                var type = skills[i].SkillData.ammoResource;

                resourceCollection.UpdateResourceQuantity(type, -ammoUsed, true);

                if (ammoPool.ContainsKey(type))
                {
                    ammoPool[type] += ammoUsed;
                }
                else
                {
                    ammoPool.Add(type, ammoUsed);
                }
            }
            return ammoPool;
        }
    }
}
