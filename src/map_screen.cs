using System;
using System.Collections;
using UnityEngine;

	/// <summary>
	/// The map: each world shows its level and challenge room buttons up to gamefield.max_level, and
	/// the map and the world map show the worlds reached. The ready button starts the selected place.
	/// </summary>
	[Serializable]
	public class map_screen : MonoBehaviour
	{
		
		public gamefield gamefield_js;

		public shop shop_js;

		public world[] worlds;

		public int worldNb;

		public GameObject ready_button;

		public GameObject reset_button;

		/// <summary>
		/// The level number, or the challenge room's index when IsChallengeLevel is set.
		/// </summary>
		[NonSerialized]
		public int current_selected_place;

		[NonSerialized]
		public bool IsChallengeLevel;

		/// <summary>
		/// Set while the weapon chooser after a first room clear is open.
		/// </summary>
		[NonSerialized]
		public bool IsBootyRoom;

		[NonSerialized]
		public int i_have_been_to_the_shop_at_least_once;

		public IEnumerator show_map()
		{
			show_worlds_reached();
			world the_world = worlds[worldNb];
			the_world.world_gameObject.active = true;
			the_world.world_background.active = true;
			the_world.shop_button.active = true;
			for(int i = 0; i < the_world.levels.Length; i += 1)
			{
				level the_level = the_world.levels[i];
				the_level.level_gameObject.active = gamefield.max_level >= the_level.open_at_level;
				// A challenge room's number is its index in challenges_completed.
				if(the_level.is_challenge_lvl) the_level.checkmark.active = gamefield_js.challenges_completed[button_number(the_level)] == 1;
			}
			ready_button.active = true;
			reset_button.active = true;
			yield break;
		}

		public IEnumerator show_world_map()
		{
			show_worlds_reached();
			yield break;
		}

		private void show_worlds_reached()
		{
			hide_worlds();
			for(int i = 0; i < worlds.Length; i += 1)
				worlds[i].worldmap_button.active = gamefield.max_level >= worlds[i].open_at_level;
		}

		private void hide_worlds()
		{
			for(int i = 0; i < worlds.Length; i += 1)
			{
				worlds[i].world_gameObject.SetActiveRecursively(false);
				worlds[i].worldmap_button.active = false;
			}
			ready_button.active = false;
			reset_button.active = false;
		}

		private int button_number(level the_level)
		{
			return ((button_name)the_level.level_gameObject.GetComponent(typeof(button_name))).number;
		}

		public void lvl_click(string type, int number, GameObject obj, bool flag)
		{
			if(type == "newlvl")
			{
				current_selected_place = number;
				for(int i = 0; i < worlds[worldNb].levels.Length; i += 1)
					if(worlds[worldNb].levels[i].level_gameObject == obj) IsChallengeLevel = worlds[worldNb].levels[i].is_challenge_lvl;
			}
			else if(type == "worldmap")
			{
				worldNb = number;
				StartCoroutine(show_map());
			}
			else if(type == "shop")
			{
				hide_worlds();
				shop_js.open_shop();
				// The shop explains itself on the first visit only.
				if(i_have_been_to_the_shop_at_least_once == 0)
				{
					i_have_been_to_the_shop_at_least_once = 1;
					gamefield_js.shop_message();
				}
			}
			else if(type == "reset") gamefield_js.StartCoroutine(gamefield_js.open_reset());
		}

		/// <summary>
		/// start_new_lvl sets up the challenge side of the board; a normal level gets its coin bag
		/// back here.
		/// </summary>
		public IEnumerator start_place()
		{
			gameObject.SetActiveRecursively(false);
			gamefield_js.on_map = false;
			if(!IsChallengeLevel) show_normal_level_gui();
			gamefield_js.StartCoroutine(gamefield_js.start_new_lvl());
			yield break;
		}

		public void setup_after_reset()
		{
			worldNb = 0;
			current_selected_place = 0;
			IsChallengeLevel = false;
			IsBootyRoom = false;
			i_have_been_to_the_shop_at_least_once = 0;
			show_normal_level_gui();
			gameObject.SetActiveRecursively(false);
		}

		private void show_normal_level_gui()
		{
			gamefield_js.coin_bag.active = true;
			gamefield_js.next_level_score_challenge.active = false;
		}
	}
