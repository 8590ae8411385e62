/*
 * Drives map_screen from saves that driver.load writes and reads the clickable buttons out of
 * "show". Clicking a level or room button and then ready starts that level. Winning or losing
 * returns to the map, so tests chain map and board commands in that order and check the level,
 * target, background and save file that result. World buttons switch which levels the map lists.
 */
using System.IO;
using UnityEngine;
using Xunit;

	/// <summary>
	/// The map: map_screen with its worlds, levels and challenge rooms.
	/// </summary>
	public class map_tests
	{
		private static gamefield field { get { return driver.field; } }

		[Fact]
		public void a_save_opens_the_map_with_the_levels_and_rooms_reached()
		{
			driver.load("max level=3");
			string map = driver.run("wait 2", "show");
			Assert.Contains("on the map: world 0", map);
			Assert.Contains("clickable: level_3 [map newlvl 3]", map);
			// With max level 3 the highest level button is level_3.
			Assert.DoesNotContain("level_4", map);
			// Rooms 0 and 1 open at levels 1 and 3, room 2 at level 6.
			Assert.Contains("clickable: room_1 [map newlvl 1]", map);
			Assert.DoesNotContain("room_2", map);
			Assert.Contains("clickable: world_0 [map worldmap 0]", map);
			Assert.DoesNotContain("world_1", map);
			// A new load replaces the whole run. At max level 10 world 1 is reached but not world
			// 2.
			driver.load("max level=10");
			map = driver.run("wait 2", "show");
			Assert.Contains("clickable: world_1 [map worldmap 1]", map);
			Assert.DoesNotContain("world_2", map);
			map = driver.run("click world_1", "wait 1", "show");
			Assert.Contains("clickable: level_10", map);
			Assert.Contains("clickable: room_3", map);
			Assert.DoesNotContain("level_11", map);
			// The space after level_1 keeps level_10 from satisfying the check, so this proves
			// world 0's own list is back.
			Assert.Contains("clickable: level_1 ", driver.run("click world_0", "wait 1", "show"));
			driver.run("click world_1", "wait 1", "click level_10", "click ready", "wait 3");
			Assert.Equal(10, gamefield.current_level);
			// "target:" is the level's score goal as "show" prints it.
			Assert.Contains("target: 1300,", driver.run("show"));
		}

		[Fact]
		public void a_level_button_then_ready_starts_that_level_with_its_target_and_background()
		{
			driver.load("max level=3");
			driver.run("wait 2", "click level_2", "click ready", "wait 3");
			Assert.False(field.on_map);
			Assert.Equal(2, gamefield.current_level);
			Assert.Contains("target: 500,", driver.run("show"));
			// The background texture is named after the level number.
			Assert.Equal("background_2", field.background_plane.renderer.material.mainTexture.name);
		}

		[Fact]
		public void a_won_level_returns_to_the_map_with_the_next_level_open_and_saved()
		{
			driver.load("max level=1");
			driver.run("wait 2", "click level_1", "click ready", "wait 3");
			driver.win_level();
			Assert.Contains("clickable: level_2", driver.run("show"));
			// The save file stores each key and value separated by a tab, as driver.start writes
			// it.
			Assert.Contains("max level\t2", File.ReadAllText(PlayerPrefs.path));
		}

		[Fact]
		public void the_last_level_of_a_world_opens_the_world_map_and_a_world_button_its_map()
		{
			driver.load("max level=6");
			driver.run("wait 2", "click level_6", "click ready", "wait 3");
			driver.win_level();
			string world_map = driver.run("show");
			Assert.Contains("clickable: world_1 [map worldmap 1]", world_map);
			Assert.DoesNotContain("world_2", world_map);
			// After the last level of a world the world map opens, listing worlds and no level
			// buttons.
			Assert.DoesNotContain("level_", world_map);
			Assert.Contains("clickable: level_7", driver.run("click world_1", "wait 1", "show"));
			// worldNb records which world's map is open.
			Assert.Equal(1, driver.map.worldNb);
		}

		[Fact]
		public void a_challenge_room_starts_with_its_layout_and_one_move_and_the_right_swap_clears_it()
		{
			// Every weapon is already won, so clearing the room offers no pick.
			driver.load("max level=1", "got slice=1", "got meteor=1", "got swap=1", "got supernova=1", "got freeze_coin=1", "got multi=1");
			driver.run("wait 2", "click room_0", "click ready", "wait 3");
			Assert.True(driver.map.IsChallengeLevel);
			Assert.False(field.coin_bag.active);
			Assert.True(field.gamefield_array[1, 0].got_bomb_coin);
			// 0,0 to 0,1 is the room's one winning swap; 20 seconds let the clear play out.
			driver.run("drag 0 0 0 1", "wait 20");
			Assert.Equal(1, field.challenges_completed[0]);
			// Every weapon is won already, so the map opens again with the room checked.
			Assert.True(field.on_map);
			// Room 0's checkmark sits at index 8 of world 0's levels.
			Assert.True(driver.map.worlds[0].levels[8].checkmark.active);
		}

		[Fact]
		public void a_wrong_swap_loses_the_room_and_no_returns_to_the_map()
		{
			driver.load("max level=1");
			driver.run("wait 2", "click room_0", "click ready", "wait 3");
			driver.run("drag 7 3 4 3", "wait 8");
			Assert.Contains("shutter: telescope_tex_tryagain", driver.run("show"));
			// After the loss a drag no longer swaps stones, so 0,0 stays red.
			driver.run("drag 0 0 0 1", "wait 1");
			Assert.Equal("red", driver.name(0, 0));
			driver.run("click no", "wait 3");
			Assert.True(field.on_map);
			Assert.Equal(0, field.challenges_completed[0]);
			// The coin bag, hidden in the room, is back for a normal level.
			driver.run("click level_1", "click ready", "wait 3");
			Assert.True(field.coin_bag.active);
			// The challenge score display is hidden again for the normal level.
			Assert.False(field.next_level_score_challenge.active);
		}

		[Fact]
		public void reset_with_yes_deletes_the_save_and_starts_the_tutorial_and_with_no_only_closes()
		{
			driver.load("max level=3");
			driver.run("wait 2", "click reset", "wait 2");
			Assert.Contains("shutter: telescope_tex_restart", driver.run("show"));
			driver.run("click no", "wait 2");
			Assert.True(field.on_map);
			Assert.False(field.menu_open);
			// "no" leaves the reached level as it was.
			Assert.Equal(3, gamefield.max_level);
			driver.run("click reset", "wait 2", "click yes", "wait 3");
			Assert.Equal(0, gamefield.max_level);
			Assert.False(field.on_map);
			Assert.Contains("clickable: skip", driver.run("show"));
			// "yes" removes the key from the save file, not just from memory.
			Assert.DoesNotContain("max level", File.ReadAllText(PlayerPrefs.path));
		}
	}
