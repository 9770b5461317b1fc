using System;

namespace Game.Battle {
	
	/// <summary>
	/// Class to serve as data container for player skill store history
	/// </summary>
	[Serializable]
	public class PlayerSkillStoreHistory {
		private readonly string storeName;

		private int purchases;
		private bool unlocked;

		/// <summary>
		/// A new history starts with 0 purchases; unlocked comes only from startUnlocked or a later
		/// Unlock call.
		/// </summary>
		public PlayerSkillStoreHistory(string storeName, bool startUnlocked, int purchases = 0) {
			this.storeName = storeName;
			this.unlocked = startUnlocked;
			this.purchases = purchases;
		}

		/////////////
		// GETTERS //
		/////////////
		public int Purchases { get { return purchases; } }
		public bool Unlocked { get { return unlocked; } }

		////////////////////
		// PUBLIC METHODS //
		////////////////////
		public void AddPurchase() {
			purchases++;
		}

		/// <summary>
		/// Overwrites the count, which LoadSaveData relies on to restore saved purchases.
		/// </summary>
		public void SetPurchases(int total) {
			purchases = total;
		}

		public void Unlock() {
			unlocked = true;
		}
	}
}
