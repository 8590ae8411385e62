using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

	/// <summary>
	/// Starts the game as the README's start command does, with a save file of its own, and plays it
	/// through the start's typed commands.
	/// </summary>
	public static class driver
	{
		public static gamefield field { get { return play.field; } }

		public static map_screen map { get { return manager.instance.map_js; } }

		/// <summary>
		/// A save as the game writes it, with these "key=value" pairs changed.
		/// </summary>
		public static void load(params string[] changes)
		{
			start(new string[] { "max level=0", "coins=35", "got multi value=1", "sound_active=1", "music_active=1", "animation_active=1" }.Concat(changes).ToArray());
		}

		/// <summary>
		/// A save is "key=value" pairs; with none the game starts with the tutorial.
		/// </summary>
		public static void start(params string[] save)
		{
			string path = Path.Combine(Path.GetTempPath(), "match3-test-" + Guid.NewGuid() + ".txt");
			File.WriteAllLines(path, save.GroupBy(pair => pair.Split('=')[0]).Select(pairs => pairs.Last().Replace('=', '\t')));
			Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", path);
			restart();
		}

		/// <summary>
		/// Starts the game again on the same save.
		/// </summary>
		public static void restart()
		{
			// The statics live as long as the process, which is one run of the game.
			gamefield.max_level = 0;
			gamefield.current_level = 0;
			hint_system.people_get_it_moves = false;
			hint_system.people_get_it_coins = false;
			hint_system.amount_of_short_moves = 0;
			hint_system.small_coins_spawned = 0;
			hint_system.large_coins_spawned = 0;
			hint_system.i_got_a_new_weapon = 0;
			UnityEngine.Random.seed = 1;
			play.start();
			Assert.Empty(engine.errors);
		}

		public static string run(params string[] commands)
		{
			string said = "";
			foreach(string command in commands) said += play.command(command);
			Assert.Empty(engine.errors);
			return said;
		}

		public static void skip_tutorial()
		{
			run("wait 2", "click skip", "wait 2");
		}

		/// <summary>
		/// Names the settled board's stones, top row first, by their initials (p r o b g); gamefield
		/// matches stones by name. The rows below have no two alike stones side by side.
		/// </summary>
		public static void board(params string[] rows)
		{
			for(int y = 0; y < 8; y += 1)
				for(int x = 0; x < 8; x += 1)
					field.gamefield_array[x, y].name = scene.stone_names.First(stone => stone[0] == rows[7 - y][x]);
		}

		public static readonly string[] no_lines = {
			"oprgbopr",
			"gboprgbo",
			"prgboprg",
			"boprgbop",
			"rgboprgb",
			"oprgbopr",
			"gboprgbo",
			"prgboprg" };

		/// <summary>
		/// Makes a line of three through x, y with one swap: a name no other stone has goes on that
		/// stone, on the next one in its column and on a neighbour of the third, which is then dragged
		/// into place. x, y must not be locked.
		/// </summary>
		public static void clear_with_a_swap(int x, int y)
		{
			int dy = y < 6 ? 1 : -1, nx = x < 7 ? x + 1 : x - 1;
			field.gamefield_array[x, y].name = "silver";
			field.gamefield_array[x, y + dy].name = "silver";
			field.gamefield_array[nx, y + 2 * dy].name = "silver";
			run("drag " + nx + " " + (y + 2 * dy) + " " + x + " " + (y + 2 * dy));
		}

		/// <summary>
		/// no_lines but for the bottom left: dragging 2,1 to 2,0 makes a line of three greens there.
		/// </summary>
		public static readonly string[] one_line = no_lines.Take(6).Concat(new[] { "gbgprgbo", "ggpboprg" }).ToArray();

		public static GameObject stone(int x, int y)
		{
			return field.gamefield_array[x, y].@object;
		}

		public static string name(int x, int y)
		{
			return field.gamefield_array[x, y].name;
		}

		/// <summary>
		/// Drags a neighbouring, unlocked stone so that it makes a line of three or more; false when
		/// the board has no such swap.
		/// </summary>
		public static bool play_a_match()
		{
			for(int x = 0; x < 8; x += 1)
				for(int y = 0; y < 8; y += 1)
					for(int d = 0; d < 2; d += 1)
					{
						int x2 = x + d, y2 = y + 1 - d;
						if(x2 > 7 || y2 > 7 || name(x, y) == name(x2, y2) || field.gamefield_array[x, y].is_locked ||
							field.gamefield_array[x2, y2].is_locked || !(lines_through(x, y, name(x2, y2), x2, y2) || lines_through(x2, y2, name(x, y), x, y))) continue;
						run("drag " + x + " " + y + " " + x2 + " " + y2, "wait 5");
						return true;
					}
			return false;
		}

		/// <summary>
		/// Whether the stone named stone, put at x, y in place of the one that leaves for from_x,
		/// from_y, stands in a line of three.
		/// </summary>
		private static bool lines_through(int x, int y, string stone, int from_x, int from_y)
		{
			Func<int, int, bool> same = (cx, cy) => cx >= 0 && cx < 8 && cy >= 0 && cy < 8 && !(cx == from_x && cy == from_y) && name(cx, cy) == stone;
			for(int d = 0; d < 2; d += 1)
			{
				int dx = d, dy = 1 - d, run_length = 1;
				for(int i = 1; same(x + dx * i, y + dy * i); i += 1) run_length += 1;
				for(int i = 1; same(x - dx * i, y - dy * i); i += 1) run_length += 1;
				if(run_length >= 3) return true;
			}
			return false;
		}

		/// <summary>
		/// Makes matches until the level is won and the map is open.
		/// </summary>
		public static void win_level()
		{
			for(int moves = 0; moves < 60 && !field.on_map; moves += 1) Assert.True(play_a_match());
			Assert.True(field.on_map);
			run("wait 5");
		}
	}
