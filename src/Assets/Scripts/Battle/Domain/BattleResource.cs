/*
 * Provides clamped numeric resources for health, shield, ammo and skill timers, each paired with a
 * status snapshot. Every change to the value builds a new BattleResourceStatus with a new GUID, so
 * a reader holding an older snapshot can tell the value changed by comparing GUIDs.
 * BattleRegenResource adds a refill proportional to elapsed time on top of the clamped setter.
 */
using System;
using UnityEngine;

namespace Game.Battle
{
    public class BattleResourceStatus
    {
        /// <summary>
        /// Copies of the values at creation time. The owning resource replaces the whole object
        /// rather than updating these fields.
        /// </summary>
        public float max;
        public float current;
        public bool disabled;
        public Guid guid;

        public BattleResourceStatus(
            float max,
            float current
        )
        {
            this.max = max;
            this.current = current;
            disabled = max <= 0;
            guid = Guid.NewGuid();
        }

        /// <summary>
        /// A GUID helps UI provider to identify
        /// changes to the resource
        /// </summary>
        public string GUID {
            get { return guid.ToString(); }
        }
    }

    public class BattleResource
    {
        protected float max;
        protected float current;

        protected BattleResourceStatus status;

        public BattleResource(
            float max,
            bool startAtMax = true
        )
        {
            this.max = max;
            this.current = startAtMax ? max : 0;

            status = new BattleResourceStatus(max, current);
        }

        public BattleResourceStatus Status
        {
            get { return status; }
        }

        /// <summary>
        /// Returns true if any amount remains, false otherwise
        /// </summary>
        public bool Any
        {
            get { return current > 0; }
        }

        public bool Disabled
        {
            // A maximum of zero or less marks the resource as unused, which callers treat as
            // unlimited ammo or an instant cast.
            get { return max <= 0; }
        }

        public bool AtMax
        {
            get { return current >= max; }
        }

        public float Max
        {
            get { return max; }
        }

        public float Current
        {
            get { return current; }
            set { UpdateValue(value); }
        }

        public void SetMax(float max)
        {
            this.max = max;
            RegenerateStatus(current);
        }

        /// <summary>
        /// Clamps only at zero, not at max, so a starting value above the maximum is kept until the
        /// next write through Current.
        /// </summary>
        public void SetStartingValue(float startingValue)
        {
            float safeStart = Mathf.Max(0, startingValue);
            RegenerateStatus(safeStart);
            current = safeStart;
        }

        public void Empty()
        {
            UpdateValue(0);
        }

        private void UpdateValue(float nextCurrent)
        {
            // Clamps into 0..max. With max 3, a write of 5 stores 3 and a write of -1 stores 0.
            float safeValue = Mathf.Min(Mathf.Max(nextCurrent, 0), max);
            RegenerateStatus(safeValue);
            current = safeValue;
        }

        protected void RegenerateStatus(float nextCurrent)
        {
            status = new BattleResourceStatus(max, nextCurrent);
        }
    }

    public class BattleRegenResource : BattleResource
    {
        private float regenRate;

        public BattleRegenResource(
            float max,
            float regenRate
        ) : base(max)
        {
            this.regenRate = regenRate;
        }

        public void Regenerate(float deltaTime)
        {
            if (Current <= Max)
            {
                Current += deltaTime * regenRate;
            }
        }
    }
}
