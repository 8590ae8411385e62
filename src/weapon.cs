using System;
using UnityEngine;

	/// <summary>
	/// Index in gamefield.weapon_array: 0 slice, 1 meteor, 2 colour swap, 3 supernova, 4 freeze,
	/// 5 multiplier.
	/// </summary>
	[Serializable]
	public class weapon
	{
		/// <summary>
		/// 1 once won in a challenge room.
		/// </summary>
		public int unlocked;

		public int is_ready;

		/// <summary>
		/// Freeze charges (0..5) for the freeze, the multiplier (0..9) for the multiplier.
		/// </summary>
		public int level;

		public float current_points;

		public float ready_points;

		/// <summary>
		/// The weapon's button.
		/// </summary>
		public GameObject @object;

		/// <summary>
		/// One graphic a level, for the freeze and the multiplier.
		/// </summary>
		public GameObject[] graphic;
	}
