using System;
using UnityEngine;

	[Serializable]
	public class shop_item : MonoBehaviour
	{
		/// <summary>
		/// Index in gamefield.weapon_array of the weapon this item raises by one level.
		/// </summary>
		public int weapon;

		public int price;
	}
