using System;
using UnityEngine;

	/// <summary>
	/// Sells freeze charges and multiplier levels for coins from the bag. Opened from the map.
	/// </summary>
	[Serializable]
	public class shop : MonoBehaviour
	{
		
		public gamefield gamefield_js;

		public map_screen map_js;

		public void open_shop()
		{
			gameObject.SetActiveRecursively(true);
		}

		/// <summary>
		/// Buys nothing unless the bag holds the price, the weapon is won and its level is below the
		/// cap that gamefield clamps it to: 5 freeze charges, multiplier 9.
		/// </summary>
		public void clicked(shop_item item)
		{
			weapon the_weapon = gamefield_js.weapon_array[item.weapon];
			int max_level = 9;
			if(item.weapon == 4) max_level = 5;
			if(gamefield_js.coins < item.price || the_weapon.unlocked == 0 || the_weapon.level >= max_level) return;
			gamefield_js.coins -= item.price;
			the_weapon.level += 1;
			// A freeze charge can be fired at once.
			if(item.weapon == 4) the_weapon.is_ready = 1;
		}

		public void exit()
		{
			gameObject.SetActiveRecursively(false);
			gamefield_js.StartCoroutine(gamefield_js.close_msg_prompt());
			map_js.StartCoroutine(map_js.show_map());
		}
	}
