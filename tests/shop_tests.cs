/*
 * Opens the shop from the map, clicks its buy buttons and checks the coins and weapon_array
 * entries they change. buy_freeze changes index 4 and buy_multiplier changes index 5.
 */
using Xunit;

	/// <summary>
	/// The shop: shop and shop_item.
	/// </summary>
	public class shop_tests
	{
		private static gamefield field { get { return driver.field; } }

		[Fact]
		public void a_bought_freeze_charge_fires_in_the_next_level_and_stops_the_clock()
		{
			driver.load("max level=1", "got freeze_coin=1");
			string shop = driver.run("wait 2", "click shop", "wait 3", "show");
			Assert.Contains("text: Spend your coins", shop);
			// The ready button is hidden while the shop is open.
			Assert.DoesNotContain("clickable: ready", shop);
			driver.run("click buy_freeze");
			// 35 − 25 = 10 coins paid for one freeze charge.
			Assert.Equal(25, field.coins);
			Assert.Equal(1, field.weapon_array[4].level);
			Assert.Equal(1, field.weapon_array[4].is_ready);
			Assert.Contains("clickable: ready", driver.run("click shop_exit", "wait 2", "show"));
			// The charge is fired eight seconds into level 1. Its level then drops to 0 and the
			// clock stops for at least five seconds.
			driver.run("click level_1", "click ready", "wait 8", "click freeze", "wait 1.1");
			Assert.Equal(0, field.weapon_array[4].level);
			string clock = driver.run("show").Split('\n')[1];
			Assert.Equal(clock, driver.run("wait 5", "show").Split('\n')[1]);
		}

		[Fact]
		public void the_shop_sells_nothing_without_the_price_for_a_locked_weapon_or_at_the_cap()
		{
			driver.load("max level=1", "coins=19", "got freeze_coin=1", "got freeze_coin value=5", "got multi value=1");
			driver.run("wait 2", "click shop", "wait 1");
			// The multiplier is not won yet, and the freeze has its five charges.
			driver.run("click buy_multiplier", "click buy_freeze");
			// Neither click spent any of the 19 coins.
			Assert.Equal(19, field.coins);
			Assert.Equal(5, field.weapon_array[4].level);
			Assert.Equal(1, field.weapon_array[5].level);
			// Here the multiplier is won, yet 19 coins still buy nothing.
			driver.load("max level=1", "coins=19", "got multi=1", "got multi value=1");
			driver.run("wait 2", "click shop", "wait 1", "click buy_multiplier");
			Assert.Equal(19, field.coins);
			Assert.Equal(1, field.weapon_array[5].level);
		}

		[Fact]
		public void emptying_the_bag_in_the_shop_after_a_level_starts_no_game_over()
		{
			driver.load("max level=1", "coins=20", "got multi=1", "got multi value=1");
			driver.run("wait 2", "click level_1", "click ready", "wait 3", "key menu", "wait 2", "click return_to_map", "wait 3");
			driver.run("click shop", "wait 1", "click buy_multiplier", "wait 2");
			// All 20 coins went on the multiplier's second level, yet emptying the bag on the map
			// ends no level.
			Assert.Equal(0, field.coins);
			Assert.Equal(2, field.weapon_array[5].level);
			Assert.False(field.game_over);
		}

		[Fact]
		public void the_shop_message_shows_on_the_first_visit_only()
		{
			driver.load("max level=1", "i_have_been_to_the_shop_at_least_once=1");
			// The saved first-visit flag suppresses the shop's greeting.
			Assert.DoesNotContain("text: Spend your coins", driver.run("wait 2", "click shop", "wait 3", "show"));
		}
	}
