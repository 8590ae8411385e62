/*
 * Plays the board through driver and checks what gamefield reports. Each test first calls
 * driver.start or driver.load for a fresh run on its own save with seed 1, and can then skip the
 * tutorial and name the settled stones with driver.board. It then sends drag and wait commands and
 * checks score, coins, stone flags or the text that "show" prints. Runs share driver's and
 * gamefield's statics, so that first call has to come before anything else.
 */
using System.Linq;
using UnityEngine;
using Xunit;

	/// <summary>
	/// The board: game_stone, the swap, matching, falling and refilling, coins, bomb and freeze coins.
	/// </summary>
	public class board_tests
	{
		/// <summary>
		/// Reads driver.field on every access, so it follows whatever run driver last started.
		/// </summary>
		private static gamefield field { get { return driver.field; } }

		[Fact]
		public void stones_drop_into_place_and_settle()
		{
			driver.start();
			driver.run("wait 0.1");
			// A tenth of a second in, the stone at 3,0 is still above the top row of the board, so
			// stones enter from above and fall.
			Assert.True(driver.stone(3, 0).transform.position.y > 8);
			driver.run("wait 2");
			// After two more seconds every stone sits on its own grid point at z 0. This is the
			// settled layout that driver.board and the drag commands assume.
			for(int x = 0; x < 8; x += 1)
				for(int y = 0; y < 8; y += 1)
					Assert.Equal(new Vector3(x, y, 0), driver.stone(x, y).transform.position);
		}

		[Fact]
		public void a_line_clears_ring_by_ring_from_the_swap_scores_each_stone_and_the_column_falls()
		{
			driver.start();
			driver.skip_tutorial();
			driver.board(driver.one_line);
			driver.run("drag 2 1 2 0", "wait 0.25");
			// The stone dragged to 2,0 goes first, the far end of the line last.
			Assert.True(field.gamefield_array[2, 0].deleted);
			Assert.False(field.gamefield_array[0, 0].deleted);
			// Only the first stone is scored so far, at 15 points.
			Assert.Equal(15, field.current_score);
			driver.run("wait 1");
			// All three greens at 15 each: 3 × 15 = 45.
			Assert.Equal(45, field.current_score);
			// The stones swapped are a green and a purple, so the swap costs one of the 35 coins.
			Assert.Equal(34, field.coins);
			// Each cleared column drops by one, so the y 1 row after the swap (green, blue,
			// purple) becomes the bottom row.
			Assert.Equal(new[] { "green", "blue", "purple" }, new[] { driver.name(0, 0), driver.name(1, 0), driver.name(2, 0) });
			// New stones come from above the board.
			Assert.True(driver.stone(1, 7).transform.position.y > 7);
		}

		[Fact]
		public void a_cascade_scores_its_stones_at_the_next_combo()
		{
			driver.start();
			driver.skip_tutorial();
			driver.board("oprgbopr", "gboprgbo", "prgboprg", "boprgbop", "rgboprgb", "rpbgbopr", "bboprgbo", "rrgboprg");
			// Row 1 clears at 15 a stone, then column 0 falls into a line of reds at 30 a stone.
			driver.run("drag 2 2 2 1", "wait 3");
			// 135 in all, the cascade's reds adding the second combo's 90 to the first combo's 45.
			Assert.Equal(45 + 90, field.current_score);
		}

		[Fact]
		public void a_swap_costs_a_coin_unless_the_stones_are_alike()
		{
			driver.start();
			driver.skip_tutorial();
			driver.board(driver.no_lines);
			// Both 0,0 and 0,5 are purple in no_lines, so this swap of alike stones costs nothing.
			driver.run("drag 0 0 0 5", "wait 1");
			Assert.Equal(35, field.coins);
			// 0,7 is orange and 7,0 green, so this swap costs a coin and leaves the green at 0,7.
			driver.run("drag 0 7 7 0", "wait 1");
			Assert.Equal(34, field.coins);
			Assert.Equal("green", driver.name(0, 7));
		}

		[Fact]
		public void a_cleared_coin_flies_into_the_bag()
		{
			driver.start();
			driver.skip_tutorial();
			driver.board(driver.one_line);
			driver.run("drag 2 1 2 0", "wait 5");
			// Single makes the test fail unless exactly one stone carries a coin once the board
			// has settled.
			game_stone with_coin = field.gamefield_array.Cast<game_stone>().Single(stone => stone.got_coin);
			Transform coin = with_coin.coin_object;
			int coins = field.coins;
			driver.clear_with_a_swap(with_coin.pos_x, with_coin.pos_y);
			driver.run("wait 5");
			// A destroyed Unity object converts to false, so this checks that the coin object is
			// gone.
			Assert.False(coin);
			// The clearing swap puts silver in place of another name and costs a coin, then the
			// coin's value is added. For example, 34 − 1 + 5 = 38 for a coin worth 5.
			Assert.Equal(coins - 1 + with_coin.got_value, field.coins);
		}

		[Fact]
		public void three_single_round_moves_bring_a_bomb_coin_that_blows_up_its_neighbours()
		{
			driver.start();
			driver.skip_tutorial();
			field.next_lvl_score = 100000;
			// A target out of reach keeps the level running while up to 30 matches are played,
			// stopping once bad_combo_counter reaches 3.
			for(int moves = 0; moves < 30 && field.bad_combo_counter < 3; moves += 1) Assert.True(driver.play_a_match());
			game_stone bomb = field.gamefield_array.Cast<game_stone>().Single(stone => stone.got_bomb_coin);
			Assert.True(bomb.is_locked);
			int x = bomb.pos_x, y = bomb.pos_y;
			// The 3 × 3 block around the bomb, clipped to the board: 4 stones at a corner, 6 on an
			// edge, otherwise 9, the bomb's own stone included.
			GameObject[] neighbours = (from nx in Enumerable.Range(x - 1, 3) from ny in Enumerable.Range(y - 1, 3)
				where nx >= 0 && nx < 8 && ny >= 0 && ny < 8 select driver.stone(nx, ny)).ToArray();
			driver.clear_with_a_swap(x, y);
			driver.run("wait 2.6");
			Assert.All(neighbours, neighbour => Assert.False(neighbour));
		}

		[Fact]
		public void a_cleared_freeze_coin_stops_the_clock()
		{
			driver.start();
			driver.skip_tutorial();
			field.gamefield_array[4, 4].got_freeze_coin = true;
			driver.clear_with_a_swap(4, 4);
			driver.run("wait 2");
			// The clock is the second line of "show". It is taken two seconds after the clear,
			// then compared five and fifteen seconds later.
			string clock = driver.run("show").Split('\n')[1];
			driver.run("wait 5");
			Assert.Equal(clock, driver.run("show").Split('\n')[1]);
			driver.run("wait 10");
			Assert.NotEqual(clock, driver.run("show").Split('\n')[1]);
		}

		[Fact]
		public void the_clock_shows_whole_seconds_left_as_it_does_minutes()
		{
			driver.load();
			driver.run("wait 2");
			// On the map the clock stands still.
			field.time_left = Time.time + 59.7f;
			// Minutes and seconds are each printed as two digits, here 00 and 59.
			Assert.Contains("clock: 00  59\n", driver.run("wait 1.1", "show"));
		}

		[Fact]
		public void an_empty_bag_ends_the_level_and_yes_plays_it_again()
		{
			driver.load("max level=1", "coins=1");
			driver.run("wait 2", "click level_1", "click ready", "wait 3");
			driver.board(driver.no_lines);
			// This unlike swap spends the save's only coin, which empties the bag.
			driver.run("drag 0 7 7 0", "wait 6");
			Assert.Contains("shutter: telescope_tex_tryagain", driver.run("show"));
			driver.run("click yes", "wait 3");
			Assert.False(field.game_over);
			Assert.Equal(1, gamefield.current_level);
			// The replay starts with 15 coins, not the none left in the bag.
			Assert.Equal(15, field.coins);
		}

		[Fact]
		public void the_clock_running_out_ends_the_level_and_no_returns_to_the_map()
		{
			driver.start();
			driver.skip_tutorial();
			// 155 seconds outlast the level's clock, which shows 02 minutes right after the skip.
			driver.run("wait 155");
			Assert.Contains("shutter: telescope_tex_tryagain", driver.run("show"));
			// No swap was made, so the coins are still 35.
			Assert.Equal(35, field.coins);
			driver.run("click no", "wait 3");
			Assert.True(field.on_map);
			Assert.Contains("clickable: ready", driver.run("show"));
		}
	}
