/*
 * Shows one tutorial hint at a time in a shared frame, with current_hint picking which of four
 * texts is visible and 0 meaning none. Gameplay calls feed it moves, coin spawns and weapon
 * unlocks, and static counters decide when hints 2, 3 and 4 open or close. Static flags end the
 * coin and move checks for good, and open_hint does nothing on a challenge level.
 */
using System;
using UnityEngine;

	[Serializable]
	public class hint_system : MonoBehaviour
	{
		
		public gamefield gamefield_js;

		public map_screen map_js;

		public GameObject hint_frame;

		public GameObject text_1_bombs;

		public GameObject text_2_coins;

		public GameObject text_3_swap;

		public GameObject text_4_weapons;

		public GameObject fx_new_clickable_stuff;

		/// <summary>
		/// Set by open_hint and reset to 0 by close_hint; update_gui shows the text matching 1 to 4
		/// and hides all four for any other value.
		/// </summary>
		private int current_hint;

		/// <summary>
		/// These counters and flags are static, so every instance shares them and they keep their
		/// values until the process ends.
		/// </summary>
		[NonSerialized]
		public static int large_coins_spawned;

		[NonSerialized]
		public static int small_coins_spawned;

		[NonSerialized]
		public static bool people_get_it_coins;

		[NonSerialized]
		public static int i_got_a_new_weapon;

		private GameObject new_weapon_ready_fx;

		[NonSerialized]
		public static int amount_of_short_moves;

		[NonSerialized]
		public static bool people_get_it_moves;

		public void open_hint(int the_hint)
		{
            if (map_js.IsChallengeLevel) return;
            // The zoom-in plays only when the frame was hidden, so switching hints while it is
            // open just swaps the text.
            if (!hint_frame.active)
			{
				hint_frame.active = true;
				hint_frame.animation.Play("zoom_in");
			}
			current_hint = the_hint;
			update_gui();
		}

		public void close_hint(int the_hint)
		{
			// Passing 0 closes whatever is shown, while any other id closes only if that hint is
			// current.
			if (the_hint == current_hint || the_hint == 0)
			{
				hint_frame.active = false;
				current_hint = 0;
				update_gui();
			}
		}

		private void update_gui()
		{
			text_1_bombs.active = false;
			text_2_coins.active = false;
			text_3_swap.active = false;
			text_4_weapons.active = false;
			if (current_hint == 1)
			{
				text_1_bombs.active = true;
			}
			if (current_hint == 2)
			{
				text_2_coins.active = true;
			}
			if (current_hint == 3)
			{
				text_3_swap.active = true;
			}
			if (current_hint == 4)
			{
				text_4_weapons.active = true;
			}
		}

		public void check_for_short_moves(Vector2 switcher, Vector2 with)
		{
			if (people_get_it_moves)
			{
				return;
			}
			// A diagonal neighbour such as (2,3) to (3,4) still counts as short.
			if ((with.x == switcher.x + 1 || with.x == switcher.x - 1 || with.x == switcher.x) && (with.y == switcher.y + 1f || with.y == switcher.y - 1f || with.y == switcher.y))
			{
				amount_of_short_moves += 1;
				// Three short moves in a row open hint 3, and each further short move calls
				// open_hint again.
				if (amount_of_short_moves >= 3)
				{
					open_hint(3);
				}
			}
			else
			{
				// The first longer move ends this check for good.
				amount_of_short_moves = 0;
				close_hint(3);
				people_get_it_moves = true;
			}
		}

		public void check_for_large_coins(int value)
		{
			if (people_get_it_coins)
			{
				return;
			}
			if (value < 4)
			{
				small_coins_spawned += 1;
				// The eighth small coin opens hint 2, and the fifth coin of value 4 or more closes
				// it and ends the check; the small count is never reset.
				if (small_coins_spawned >= 8)
				{
					open_hint(2);
				}
			}
			else
			{
				large_coins_spawned += 1;
				if (large_coins_spawned >= 5)
				{
					close_hint(2);
					people_get_it_coins = true;
				}
			}
		}

		public void handle_new_weapons_highlight()
		{
			// Any earlier highlight is removed first, even on a challenge level, so at most one
			// exists.
			safely_remove_new_weapon_highlight_fx();
			if (i_got_a_new_weapon > 0)
			{
				if (map_js.IsChallengeLevel) return;
                new_weapon_ready_fx = UnityEngine.Object.Instantiate(fx_new_clickable_stuff, gamefield_js.readys[i_got_a_new_weapon - 1].transform.position, Quaternion.identity) as GameObject;
				open_hint(4);
			}
		}

		public void handle_new_weapon_hint_deactivation(int the_id)
		{
			if (the_id == i_got_a_new_weapon - 1)
			{
				safely_remove_new_weapon_highlight_fx();
				close_hint(4);
				i_got_a_new_weapon = 0;
			}
		}

		public static void new_weapon(int the_new_weapon)
		{
			// Stored plus one so that 0 can mean no pending weapon; weapon 2 is stored as 3 and
			// read back as readys[2].
			i_got_a_new_weapon = the_new_weapon + 1;
		}

		public void safely_remove_new_weapon_highlight_fx()
		{
			// Unity's bool test on an object is false for null or destroyed objects.
			if (new_weapon_ready_fx)
			{
				UnityEngine.Object.Destroy(new_weapon_ready_fx);
				new_weapon_ready_fx = null;
			}
		}
	}
