using System;
using UnityEngine;

	/// <summary>
	/// After the first clear of a challenge room the player picks one weapon not yet won.
	/// </summary>
	[Serializable]
	public class choose_weapon : MonoBehaviour
	{
		
		public gamefield gamefield_js;

		public map_screen map_js;

		public weapon_item[] items;

		public void open_weaponscreen()
		{
			gameObject.active = true;
			for(int i = 0; i < items.Length; i += 1)
				items[i].gameObject.active = gamefield_js.weapon_array[items[i].weapon].unlocked == 0;
			gamefield_js.show_weapon_message();
		}

		public void clicked(weapon_item item)
		{
			gamefield_js.weapon_array[item.weapon].unlocked = 1;
			// The next level highlights the new weapon and explains it.
			hint_system.new_weapon(item.weapon);
			gameObject.SetActiveRecursively(false);
			gamefield_js.StartCoroutine(gamefield_js.close_msg_prompt());
			map_js.IsBootyRoom = false;
			gamefield_js.StartCoroutine(gamefield_js.open_the_map(0));
		}
	}
