using System;
using UnityEngine;

	[Serializable]
	public class weapon_item : MonoBehaviour
	{
		/// <summary>
		/// Index in gamefield.weapon_array of the weapon this item gives.
		/// </summary>
		public int weapon;
	}
