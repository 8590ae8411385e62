/*
 * Checks music_playlist through the music line of "show". The music button's setting survives a
 * restart on the same save, and the playlist moves from clip to clip on a timer and starts over.
 */
using Xunit;

	/// <summary>
	/// The music: music_playlist.
	/// </summary>
	public class music_tests
	{
		[Fact]
		public void the_music_button_turns_the_music_off_and_on_and_the_setting_is_kept()
		{
			driver.start();
			Assert.Contains("music: playing music_1\n", driver.run("wait 1", "show"));
			Assert.Contains("music: off (muted mark shown)", driver.run("click music", "wait 1", "show"));
			driver.run("click skip", "wait 1", "key menu", "wait 2", "click return_to_map", "wait 3");
			driver.restart();
			Assert.Contains("music: off", driver.run("wait 1", "show"));
			Assert.Contains("music: playing", driver.run("click music", "wait 1", "show"));
		}

		[Fact]
		public void the_playlist_plays_its_clips_in_turn_and_starts_over()
		{
			driver.start();
			// The second clip plays after 121 seconds, and 240 seconds later the first plays
			// again.
			Assert.Contains("music: playing music_2", driver.run("wait 121", "show"));
			Assert.Contains("music: playing music_1", driver.run("wait 240", "show"));
		}
	}
