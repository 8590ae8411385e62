/*
 * Checks the weapons: they are won by clearing a challenge room and picking one, charged by
 * scoring points, and fired with a click on the weapon and a click on the board. play_level_with
 * sets up level 1 so that it cannot end. stones and destroyed snapshot the objects before a shot
 * and list afterwards the grid points whose objects are gone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

	/// <summary>
	/// The weapons: won with choose_weapon and weapon_item, charged with points and fired at the board.
	/// </summary>
	public class weapon_tests
	{
		private static gamefield field { get { return driver.field; } }

		/// <summary>
		/// Level 1 from a save, with a target too far to end it, on a board with no line.
		/// </summary>
		private static void play_level_with(params string[] save)
		{
			driver.load(new[] { "max level=1" }.Concat(save).ToArray());
			driver.run("wait 2", "click level_1", "click ready", "wait 3");
			// A target out of reach keeps the level from ending.
			field.next_lvl_score = 100000;
			driver.board(driver.no_lines);
		}

		private static GameObject[] stones()
		{
			// x is the outer loop, so index i holds stone i / 8, i % 8.
			return (from x in Enumerable.Range(0, 8) from y in Enumerable.Range(0, 8) select driver.stone(x, y)).ToArray();
		}

		/// <summary>
		/// The stones whose objects are gone, as x,y.
		/// </summary>
		private static string[] destroyed(GameObject[] before)
		{
			// Index order matches stones(); for example, i 11 gives "1,3".
			return Enumerable.Range(0, 64).Where(i => !before[i]).Select(i => i / 8 + "," + i % 8).ToArray();
		}

		[Fact]
		public void the_first_clear_of_a_room_offers_a_weapon_whose_pick_is_saved_and_shown_in_the_next_level()
		{
			driver.load("max level=1");
			driver.run("wait 2", "click room_0", "click ready", "wait 3", "drag 0 0 0 1", "wait 20");
			string chooser = driver.run("show");
			Assert.Contains("text: Room cleared! Pick a weapon to keep.", chooser);
			Assert.Contains("clickable: pick_slice [choose]", chooser);
			driver.run("click pick_slice", "wait 3");
			Assert.True(field.on_map);
			driver.restart();
			Assert.Equal(1, field.weapon_array[0].unlocked);
			string level = driver.run("wait 2", "click level_1", "click ready", "wait 3", "show");
			Assert.Contains("clickable: slice [weapon weapon 0]", level);
			Assert.Contains("text: Your new weapon charges with points.", level);
			// The new-weapon effect is in the scene as a clone.
			Assert.Contains("fx_new_clickable_stuff(Clone)", engine.scene.Select(shown => shown.name));
		}

		[Fact]
		public void a_second_clear_of_a_room_offers_no_weapon()
		{
			// "ch0=1" marks room 0 as cleared before.
			driver.load("max level=1", "ch0=1");
			driver.run("wait 2", "click room_0", "click ready", "wait 3", "drag 0 0 0 1", "wait 20");
			Assert.True(field.on_map);
			Assert.DoesNotContain("pick_", driver.run("show"));
		}

		[Fact]
		public void points_charge_the_slice_which_then_clears_a_cross()
		{
			play_level_with("got slice=1", "got slice current points=590");
			// 590 points alone leave the slice not ready; the line cleared next tips it over.
			Assert.False(driver.field.readys[0].active);
			driver.board(driver.one_line);
			driver.run("drag 2 1 2 0", "wait 10");
			Assert.Equal(1, field.weapon_array[0].is_ready);
			Assert.True(field.readys[0].active);
			driver.board(driver.no_lines);
			GameObject[] before = stones();
			driver.run("click slice", "click 3 4", "wait 1");
			// Column 3 and row 4, 15 stones, listed in the same x-major order that destroyed uses.
			string[] cross = (from x in Enumerable.Range(0, 8) from y in Enumerable.Range(0, 8) where x == 3 || y == 4 select x + "," + y).ToArray();
			Assert.Equal(cross, destroyed(before));
			Assert.Equal(0, field.weapon_array[0].is_ready);
		}

		[Fact]
		public void the_meteor_clears_every_stone_of_the_colour_hit()
		{
			play_level_with("got meteor=1", "got meteor ready=1", "got meteor current points=900");
			GameObject[] before = stones();
			string[] reds = (from x in Enumerable.Range(0, 8) from y in Enumerable.Range(0, 8) where driver.name(x, y) == "red" select x + "," + y).ToArray();
			driver.run("click meteor", "click 3 4", "wait 5.6");
			Assert.Equal(reds, destroyed(before));
		}

		[Fact]
		public void the_colour_swap_turns_the_second_colour_picked_into_the_first()
		{
			play_level_with("got swap=1", "got swap ready=1", "got swap current points=900");
			// Purples and reds are counted together before the swap.
			int purples = field.gamefield_array.Cast<game_stone>().Count(stone => stone.name == "purple" || stone.name == "red");
			// 0,0 is purple and 1,0 red in no_lines, so red is turned into purple.
			driver.run("click colour_swap", "click 0 0", "click 1 0", "wait 0.5");
			Assert.DoesNotContain(field.gamefield_array.Cast<game_stone>(), stone => stone.name == "red");
			Assert.Equal(purples, field.gamefield_array.Cast<game_stone>().Count(stone => stone.name == "purple"));
		}

		[Fact]
		public void the_supernova_clears_three_rings_and_so_many_stones_make_a_ten_coin_that_locks()
		{
			play_level_with("got supernova=1", "got supernova ready=1", "got supernova current points=1200");
			GameObject[] before = stones();
			driver.run("click supernova", "click 3 3", "wait 1.4");
			string[] rings = (from x in Enumerable.Range(0, 8) from y in Enumerable.Range(0, 8)
				where Mathf.Round(Vector2.Distance(new Vector2(3, 3), new Vector2(x, y))) <= 3 select x + "," + y).ToArray();
			Assert.Equal(rings, destroyed(before));
			driver.run("wait 20");
			// After the clear settles, some stone carries a locked coin worth 10.
			Assert.Contains(field.gamefield_array.Cast<game_stone>(), stone => stone.got_value == 10 && stone.is_locked);
		}

		[Fact]
		public void a_right_click_cancels_a_chosen_weapon()
		{
			play_level_with("got slice=1", "got slice ready=1", "got slice current points=600");
			GameObject[] before = stones();
			driver.run("click slice", "rclick", "click 3 4", "wait 1");
			// With the weapon cancelled, the board click destroys nothing and the charge stays
			// ready.
			Assert.Empty(destroyed(before));
			Assert.Equal(1, field.weapon_array[0].is_ready);
		}

		[Fact]
		public void the_multiplier_starts_the_combo_at_its_level_while_it_runs()
		{
			play_level_with("got multi=1", "got multi ready=1", "got multi current points=1500", "got multi value=2");
			driver.board(driver.one_line);
			driver.run("click multiplier", "drag 2 1 2 0", "wait 1.25");
			// Three stones at points_a_block x (2 + 1).
			Assert.Equal(135, field.current_score);
			// The multiplier's charge is spent once it fires.
			Assert.Equal(0, field.weapon_array[5].is_ready);
		}
	}
