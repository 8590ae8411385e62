/*
 * Checks the start: the tutorial over a premade board, the command parser's answers, the menu and
 * its yes-or-no shutters, and the option buttons whose settings the map writes to the save. Each
 * test begins with driver.start, so runs are seeded alike and start from the tutorial.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

	/// <summary>
	/// The start: the scene built in code, the typed commands, and the menu they reach.
	/// </summary>
	public class start_tests
	{
		private static gamefield field { get { return driver.field; } }

		[Fact]
		public void a_first_start_shows_the_tutorial_over_a_premade_board_and_skip_closes_it()
		{
			driver.start();
			string tutorial = driver.run("wait 2", "show");
			Assert.Contains("paused", tutorial);
			Assert.Contains("text: Swap two stones", tutorial);
			// The bottom-left column pair appears among premade_start_fields, so the tutorial
			// board is one of those layouts.
			Assert.Contains(driver.name(0, 0) + "," + driver.name(0, 1), string.Join("|", field.premade_start_fields));
			string board = driver.run("click skip", "wait 1", "show");
			Assert.DoesNotContain("paused", board);
			Assert.DoesNotContain("skip", board);
			Assert.Contains("coins 35", board);
			Assert.Contains("clock: 02 ", board);
			Assert.Contains("\n7 ", board);
		}

		[Fact]
		public void a_command_the_start_does_not_know_prints_the_usage()
		{
			driver.start();
			// Both an unknown command and a bad wait argument get the usage text back.
			Assert.Equal(play.usage, driver.run("jump"));
			Assert.Equal(play.usage, driver.run("wait soon"));
			// Clicking an inactive object gets its own message rather than the usage.
			Assert.Equal("no active object named resume\n", driver.run("click resume"));
		}

		[Fact]
		public void the_same_seed_plays_the_same_game()
		{
			driver.start();
			driver.skip_tutorial();
			driver.play_a_match();
			string first = driver.run("show");
			// restart sets the random seed to 1, so a second start with the same first match
			// prints the same board.
			driver.start();
			driver.skip_tutorial();
			driver.play_a_match();
			Assert.Equal(first, driver.run("show"));
		}

		[Fact]
		public void the_menu_pauses_the_level_and_resume_or_the_menu_key_closes_it()
		{
			driver.start();
			driver.skip_tutorial();
			string menu = driver.run("key menu", "wait 2", "show");
			Assert.Contains("paused, menu open", menu);
			Assert.Contains("shutter: telescope_tex_paused", menu);
			Assert.DoesNotContain("paused", driver.run("click resume", "wait 2", "show"));
			// The menu button opens the menu just as the menu key does.
			Assert.Contains("menu open", driver.run("click menu", "wait 2", "show"));
			Assert.DoesNotContain("menu open", driver.run("key menu", "wait 2", "show"));
		}

		[Fact]
		public void quit_asks_first_and_yes_ends_the_run()
		{
			driver.start();
			driver.skip_tutorial();
			driver.run("key menu", "wait 2", "click quit", "wait 2");
			Assert.Contains("shutter: telescope_tex_quit", driver.run("show"));
			driver.run("click no", "wait 2");
			// "no" leaves the run going; only "yes" sets engine.quit.
			Assert.False(engine.quit);
			driver.run("click quit", "wait 2", "click yes");
			Assert.True(engine.quit);
		}

		[Fact]
		public void the_sound_and_animation_buttons_switch_and_the_map_saves_them()
		{
			driver.start();
			driver.run("click sound", "click animation");
			Assert.False(field.sound_active);
			// The sound button is still drawn while sound is off.
			Assert.True(field.sound_button.renderer.enabled);
			Assert.False(field.animation_active);
			driver.run("click skip", "wait 1", "key menu", "wait 2", "click return_to_map", "wait 3");
			// The settings reach the save file once the game returns to the map.
			Assert.Contains("sound_active\t0", File.ReadAllText(PlayerPrefs.path));
			Assert.Contains("animation_active\t0", File.ReadAllText(PlayerPrefs.path));
		}

		[Fact]
		public void a_web_button_in_the_menu_prints_its_address()
		{
			driver.start();
			StringWriter printed = new StringWriter();
			TextWriter console = Console.Out;
			// Console output is captured, and the finally block restores it even if the run fails
			// an assertion.
			Console.SetOut(printed);
			try { driver.run("click skip", "wait 1", "key menu", "wait 2", "click web_twitter"); }
			finally { Console.SetOut(console); }
			Assert.Contains("open url: http://twitter.com/#!/examplegame", printed.ToString());
		}
	}
