/*
 * Creates the game's objects in code and connects them. build makes the manager, board, map, shop,
 * weapon chooser and music objects and sets their cross references. It then hands each part to its
 * build_ helper and finally gives any public field still null a named blank through fill_blanks.
 * Every object comes from make, which adds a Renderer and an Animation and places it at z -5.
 * button adds a tag and a button_name, prefab registers the object with the engine, and text adds
 * a TextMesh. play.show also indexes weapon_names, so that array and the weapon array built from
 * it keep the same length.
 */
using System;
using System.Reflection;
using UnityEngine;

	/// <summary>
	/// Builds in code the scene that Unity would load: the manager, the board (gamefield,
	/// hint_system, instantiate), the map, the shop, the weapon chooser and the music, wired as their
	/// fields expect. The art is blank placeholder objects. The board lies at x 0..7, y 0..7; every
	/// clickable object has a place of its own outside it, in front of the stones (z -5).
	/// </summary>
	public static class scene
	{
		/// <summary>
		/// The order sets the index of each stone in game_stones, and the initials must stay
		/// distinct because play.cell shows only the first letter.
		/// </summary>
		public static readonly string[] stone_names = { "purple", "red", "orange", "blue", "green" };

		/// <summary>
		/// Indices are fixed: build_weapons treats 4 as freeze and 5 as multiplier, and the shop
		/// sells weapons 4 and 5.
		/// </summary>
		public static readonly string[] weapon_names = { "slice", "meteor", "colour_swap", "supernova", "freeze", "multiplier" };

		/// <summary>
		/// Matched to weapon_names by index.
		/// </summary>
		public static readonly float[] weapon_ready_points = { 600, 900, 900, 1200, 1000, 1500 };

		/// <summary>
		/// Seven worlds of seven levels give levels 0 to 48; the eighth button of the last world
		/// adds level 49.
		/// </summary>
		public const int worlds = 7;

		public const int levels_a_world = 7;

		/// <summary>
		/// Must match the number of layouts in scene_data.challenge_rooms, which has eighteen.
		/// </summary>
		public const int challenge_rooms = 18;

		public static gamefield build()
		{
			GameObject manager_object = make("manager", 0, 0, null);
			manager the_manager = (manager)manager_object.AddComponent(typeof(manager));

			GameObject board = make("board", 0, 0, null);
			gamefield field = (gamefield)board.AddComponent(typeof(gamefield));
			hint_system hints = (hint_system)board.AddComponent(typeof(hint_system));
			instantiate effects = (instantiate)board.AddComponent(typeof(instantiate));

			GameObject map_object = make("map", 0, 0, null);
			map_screen map = (map_screen)map_object.AddComponent(typeof(map_screen));
			GameObject shop_object = make("shop", 0, 0, null);
			shop the_shop = (shop)shop_object.AddComponent(typeof(shop));
			GameObject chooser_object = make("weapon_chooser", 0, 0, null);
			choose_weapon chooser = (choose_weapon)chooser_object.AddComponent(typeof(choose_weapon));
			GameObject music_object = make("music_player", 0, 0, null);
			// show reads the AudioSource from this object through field.music.
			music_object.AddComponent(typeof(AudioSource));
			music_playlist music = (music_playlist)music_object.AddComponent(typeof(music_playlist));

			// The cross references are set before the build_ helpers run.
			the_manager.gamefield_js = field;
			the_manager.map_js = map;
			the_manager.shop_js = the_shop;
			hints.gamefield_js = field;
			hints.map_js = map;
			field.hint_js = hints;
			field.choose_weapon_js = chooser;
			field.music = music;
			music.clips = new AudioClip[] { clip("music_1", 120), clip("music_2", 120), clip("music_3", 120) };

			build_board(field);
			build_weapons(field);
			build_menu(field);
			build_messages(field, hints);
			build_map(map, field, the_shop);
			build_shop(the_shop, field, map);
			build_chooser(chooser, field, map);

			// fill_blanks skips any field that is not null, so running it last keeps everything
			// the helpers assigned; the map, shop and chooser are not filled.
			fill_blanks(field);
			fill_blanks(hints);
			fill_blanks(effects);
			fill_blanks(the_manager);
			return field;
		}

		private static void build_board(gamefield field)
		{
			field.game_stones = new game_stone[stone_names.Length];
			for(int i = 0; i < stone_names.Length; i += 1)
			{
				field.game_stones[i] = new game_stone();
				field.game_stones[i].name = stone_names[i];
				// The stone graphics are tagged tile, which keeps them out of show's clickable
				// list.
				field.game_stones[i].graphic = prefab(stone_names[i], "tile");
			}
			field.premade_start_fields = scene_data.premade_start_fields;
			field.challenge_rooms = scene_data.challenge_rooms;
			field.challenges_completed = new int[challenge_rooms];
			// Level 49 is the credits level; its target is never reached.
			field.next_level_scores = new int[50];
			// Level 0 needs 300, level 10 needs 1300 and level 49 needs 5200.
			for(int i = 0; i < field.next_level_scores.Length; i += 1) field.next_level_scores[i] = 300 + 100 * i;
			// One coin for three stones cleared, and one more for every two stones after that.
			field.first_coin = 3;
			field.for_every_other = 2;

			field.locked_image = prefab("lock", "Untagged");
			// One credits piece for each of the 64 cells of the 8 by 8 board.
			field.credits_array = new GameObject[64];
			for(int i = 0; i < field.credits_array.Length; i += 1) field.credits_array[i] = prefab("credits_" + i, "Untagged");
			// Fifty backgrounds, one for each level 0 to 49, and 101 coin bag pictures.
			field.current_level_background = textures("background", 50);
			field.coin_bag_tex = textures("coin_bag", 101);
			field.score_number_graphics = textures("digit", 10);
			for(int slot = 1; slot <= 12; slot += 1)
			{
				GameObject[] digits = new GameObject[10];
				for(int i = 0; i < digits.Length; i += 1) digits[i] = make("score_" + slot + "_digit_" + i, 0, 0, null);
				// Fills the fields score_number1 to score_number12 by name; a missing name makes
				// GetField return null and the SetValue call throw.
				typeof(gamefield).GetField("score_number" + slot).SetValue(field, digits);
			}
			field.multi_prefab = new GameObject[9];
			// Index i holds the prefab named x(i + 1), so indices 0 to 8 are x1 to x9.
			for(int i = 0; i < field.multi_prefab.Length; i += 1) field.multi_prefab[i] = prefab("multiplier_x" + (i + 1), "Untagged");
			field.level_up_ani_names = new string[] { "level_up" };
			field.tile_mat = new Material();
			// The target and clock start shown, while the challenge target starts hidden.
			field.next_level_score = text("target", "", true);
			field.next_level_score_challenge = text("challenge_target", "clear every stone", false);
			field.clock_digital = text("clock", "", true);
		}

		private static void build_weapons(gamefield field)
		{
			field.weapon_array = new weapon[weapon_names.Length];
			field.readys = new GameObject[weapon_names.Length];
			field.shadows = new GameObject[weapon_names.Length];
			for(int i = 0; i < weapon_names.Length; i += 1)
			{
				weapon the_weapon = new weapon();
				// The weapons sit in a column at x 10, from slice at y 7 down to multiplier at y
				// 2.
				float y = 7 - i;
				// The multiplier's graphics are its button, one a level; its own object stays hidden.
				if(i == 5) the_weapon.@object = make(weapon_names[i] + "_slot", 10, y, null);
				else the_weapon.@object = button(weapon_names[i], "weapon", "weapon", i, 10, y, null);
				the_weapon.ready_points = weapon_ready_points[i];
				// Freeze gets five level graphics, multiplier nine and the others none.
				the_weapon.graphic = new GameObject[i == 4 ? 5 : i == 5 ? 9 : 0];
				for(int level = 0; level < the_weapon.graphic.Length; level += 1)
				{
					// All nine multiplier graphics are buttons with the same name, number and
					// spot, so find picks the first active one in scene order.
					if(i == 5) the_weapon.graphic[level] = button(weapon_names[i], "weapon", "weapon", i, 10, y, null);
					else the_weapon.graphic[level] = make(weapon_names[i] + "_" + (level + 1), 10, y, null);
				}
				field.weapon_array[i] = the_weapon;
				// The ready and shadow marks share the weapon's spot.
				field.readys[i] = make(weapon_names[i] + "_ready", 10, y, null);
				field.shadows[i] = make(weapon_names[i] + "_shadow", 10, y, null);
			}
		}

		private static void build_menu(gamefield field)
		{
			// The menu buttons lie in a row at y -2 with x from 0 to 11, below the board; each
			// carries its own type word.
			field.telescope_menu_button = button("menu", "menu_button", "menu", 0, 0, -2, null);
			field.resume_button = button("resume", "menu_button", "resume", 0, 1, -2, null);
			field.return_to_map_button = button("return_to_map", "menu_button", "return_to_map", 0, 2, -2, null);
			field.quit_button = button("quit", "menu_button", "quit", 0, 3, -2, null);
			field.yes_button = button("yes", "menu_button", "yes", 0, 4, -2, null);
			field.no_button = button("no", "menu_button", "no", 0, 5, -2, null);
			field.music_button = button("music", "menu_button", "music", 0, 6, -2, null);
			field.sound_button = button("sound", "menu_button", "sound", 0, 7, -2, null);
			field.animation_button = button("animation", "menu_button", "animation", 0, 8, -2, null);
			field.web_ese_button = button("web_ese", "menu_button", "ese", 0, 9, -2, null);
			field.web_facebook_button = button("web_facebook", "menu_button", "facebook", 0, 10, -2, null);
			field.web_twitter_button = button("web_twitter", "menu_button", "twitter", 0, 11, -2, null);
			// Only the menu, music, sound and animation buttons start active.
			GameObject[] hidden = { field.resume_button, field.return_to_map_button, field.quit_button, field.yes_button,
				field.no_button, field.web_ese_button, field.web_facebook_button, field.web_twitter_button };
			foreach(GameObject hidden_button in hidden) hidden_button.active = false;

			field.shutter = make("shutter", 0, 0, null);
			field.shutter_tex = make("shutter_picture", 0, 0, field.shutter.transform);
			// Hiding recursively also hides the shutter picture, which is its child.
			field.shutter.SetActiveRecursively(false);
			field.telescope = make("telescope", 0, 0, null);
			field.telescope_renderer = field.telescope.renderer;
			field.trans_effect = make("transition", 0, 0, null);
			field.trans_effect_renderer = field.trans_effect.renderer;
			field.level_up_object = make("level_up", 0, 0, null);
			field.level_up_object_renderer = field.level_up_object.renderer;

			field.tutorial = make("tutorial", 0, 0, null);
			// The tutorial text and the skip button are children of the tutorial object and are
			// attached before it goes to engine.prefab.
			text("tutorial_text", "Swap two stones to make a line of three or more. A swap of two different stones costs a coin.", true).transform.parent = field.tutorial.transform;
			button("skip", "menu_button", "skiptutorial", 0, 0, -4, field.tutorial.transform);
			engine.prefab(field.tutorial);
			field.demo_screen = make("demo_screen", 0, 0, null);
			button("buy_now", "menu_button", "buynow", 0, 1, -4, field.demo_screen.transform);
			// The demo screen and its buy_now button start hidden together.
			field.demo_screen.SetActiveRecursively(false);
		}

		private static void build_messages(gamefield field, hint_system hints)
		{
			field.message_prompt = make("message", 0, 0, null);
			field.message_prompt_renderer = field.message_prompt.renderer;
			// These fields hold the TextMesh components, not their objects, and each text starts
			// inactive.
			field.challenge_text = text("challenge_message", "A challenge room: one move to clear every stone.", false).GetComponent(typeof(TextMesh)) as TextMesh;
			field.weapon_text = text("weapon_message", "Room cleared! Pick a weapon to keep.", false).GetComponent(typeof(TextMesh)) as TextMesh;
			field.normal_level_text = text("level_message", "Reach the target score before the clock runs out.", false).GetComponent(typeof(TextMesh)) as TextMesh;
			field.map_text = text("map_message", "Pick a level, then press ready.", false).GetComponent(typeof(TextMesh)) as TextMesh;
			field.shop_text = text("shop_message", "Spend your coins on freeze charges and a stronger multiplier.", false).GetComponent(typeof(TextMesh)) as TextMesh;
			field.intel_text = text("licence_message", "This copy is not authorized.", false).GetComponent(typeof(TextMesh)) as TextMesh;

			hints.hint_frame = make("hint", 0, 0, null);
			// The hint frame and the four hint texts all start hidden.
			hints.hint_frame.active = false;
			hints.text_1_bombs = text("hint_bombs", "Clear a bomb coin and its eight neighbours go with it.", false);
			hints.text_2_coins = text("hint_coins", "Long chains make big coins. Your coins pay for your swaps.", false);
			hints.text_3_swap = text("hint_swap", "You may swap any two stones, not only neighbours.", false);
			hints.text_4_weapons = text("hint_weapons", "Your new weapon charges with points. Click it, then a stone.", false);
		}

		private static void build_map(map_screen map, gamefield field, shop the_shop)
		{
			map.gamefield_js = field;
			map.shop_js = the_shop;
			Transform root = map.transform;
			map.worlds = new world[worlds];
			for(int w = 0; w < worlds; w += 1)
			{
				world the_world = new world();
				the_world.name = "world " + w;
				// World w opens at level 7w, so world 3 opens at level 21.
				the_world.open_at_level = w * levels_a_world;
				the_world.world_gameObject = make("map_world_" + w, 0, 0, root);
				Transform world_root = the_world.world_gameObject.transform;
				the_world.world_background = make("map_world_" + w + "_background", 0, 0, world_root);
				// Every world has a shop button named shop at the same spot under its own world
				// object.
				the_world.shop_button = button("shop", "map", "shop", 0, 2, 24, world_root);
				// The world buttons hang from the map root, not from a world object, at x equal to
				// the world number.
				the_world.worldmap_button = button("world_" + w, "map", "worldmap", w, w, 22, root);
				// The eighth level button is the next world's first level.
				System.Collections.Generic.List<level> levels = new System.Collections.Generic.List<level>();
				// i runs 0 to 7 inclusive, so world 1 gets levels 7 to 14 at x 0 to 7 and y 20.
				for(int i = 0; i <= levels_a_world; i += 1)
				{
					int number = w * levels_a_world + i;
					levels.Add(place(number, false, button("level_" + number, "map", "newlvl", number, i, 20, world_root)));
				}
				// Room r opens one level after the level whose background it shares.
				for(int r = 0; r < challenge_rooms; r += 1)
				{
					// r 0 opens at 1, r 1 at 3, r 2 at 6 and r 3 at 9; integer division by 7 puts
					// the first three in world 0 and r 3 in world 1, and r 17 opens at 48 in world
					// 6.
					int open_at = Mathf.FloorToInt(r * 2.8f) + 1;
					if(open_at / levels_a_world != w) continue;
					// A room button goes right after the buttons already listed, so the first room
					// of a world sits at x 8; its number is the room index, not a level.
					level room = place(open_at, true, button("room_" + r, "map", "newlvl", r, levels.Count, 20, world_root));
					// play.show marks room_r as cleared while this checkmark is active.
					room.checkmark = make("room_" + r + "_cleared", 0, 0, world_root);
					levels.Add(room);
				}
				the_world.levels = levels.ToArray();
				map.worlds[w] = the_world;
			}
			map.ready_button = button("ready", "map", "map_ready", 0, 0, 24, root);
			map.reset_button = button("reset", "map", "reset", 0, 1, 24, root);
			// The map and everything under it start hidden.
			map.gameObject.SetActiveRecursively(false);
		}

		private static level place(int open_at_level, bool is_challenge_lvl, GameObject level_button)
		{
			level the_level = new level();
			the_level.open_at_level = open_at_level;
			the_level.is_challenge_lvl = is_challenge_lvl;
			the_level.level_gameObject = level_button;
			return the_level;
		}

		private static void build_shop(shop the_shop, gamefield field, map_screen map)
		{
			the_shop.gamefield_js = field;
			the_shop.map_js = map;
			// Setting tag on the component sets the tag of its object; freeze costs 10 and the
			// multiplier 20.
			shop_item freeze = (shop_item)make("buy_freeze", 0, 30, the_shop.transform).AddComponent(typeof(shop_item));
			freeze.tag = "shopitem";
			freeze.weapon = 4;
			freeze.price = 10;
			shop_item multiplier = (shop_item)make("buy_multiplier", 1, 30, the_shop.transform).AddComponent(typeof(shop_item));
			multiplier.tag = "shopitem";
			multiplier.weapon = 5;
			multiplier.price = 20;
			// The exit has the shopexit tag but no button_name, so show lists it without type or
			// number.
			make("shop_exit", 2, 30, the_shop.transform).tag = "shopexit";
			the_shop.gameObject.SetActiveRecursively(false);
		}

		private static void build_chooser(choose_weapon chooser, gamefield field, map_screen map)
		{
			chooser.gamefield_js = field;
			chooser.map_js = map;
			chooser.items = new weapon_item[weapon_names.Length];
			for(int i = 0; i < weapon_names.Length; i += 1)
			{
				// The picks lie in a row at y 32, x 0 to 5, and each item's weapon is its index in
				// weapon_names.
				chooser.items[i] = (weapon_item)make("pick_" + weapon_names[i], i, 32, chooser.transform).AddComponent(typeof(weapon_item));
				chooser.items[i].tag = "choose";
				chooser.items[i].weapon = i;
			}
			chooser.gameObject.SetActiveRecursively(false);
		}

		/// <summary>
		/// A blank placeholder: nothing to see, but it can be shown, hidden and animated.
		/// </summary>
		private static GameObject make(string name, float x, float y, Transform parent)
		{
			GameObject placeholder = new GameObject(name);
			placeholder.AddComponent(typeof(Renderer));
			placeholder.AddComponent(typeof(Animation));
			// Every object starts at z -5, and the position is set before the parent.
			placeholder.transform.position = new Vector3(x, y, -5);
			placeholder.transform.parent = parent;
			return placeholder;
		}

		private static GameObject button(string name, string tag, string type, int number, float x, float y, Transform parent)
		{
			GameObject clickable = make(name, x, y, parent);
			clickable.tag = tag;
			button_name names = (button_name)clickable.AddComponent(typeof(button_name));
			names.type = type;
			names.number = number;
			return clickable;
		}

		private static GameObject prefab(string name, string tag)
		{
			// The tag is set before the object goes to engine.prefab.
			GameObject original = make(name, 0, 0, null);
			original.tag = tag;
			engine.prefab(original);
			return original;
		}

		private static GameObject text(string name, string words, bool shown)
		{
			GameObject holder = make(name, 0, 0, null);
			((TextMesh)holder.AddComponent(typeof(TextMesh))).text = words;
			// A text built hidden makes play.shown_text report "hidden".
			holder.active = shown;
			return holder;
		}

		private static Texture2D[] textures(string name, int count)
		{
			Texture2D[] blank = new Texture2D[count];
			// Names run name_0 to name_(count - 1), for example background_0 to background_49.
			for(int i = 0; i < count; i += 1) blank[i] = texture(name + "_" + i);
			return blank;
		}

		private static Texture2D texture(string name)
		{
			Texture2D blank = new Texture2D();
			blank.name = name;
			return blank;
		}

		private static AudioClip clip(string name, float length)
		{
			AudioClip blank = new AudioClip();
			blank.name = name;
			blank.length = length;
			return blank;
		}

		/// <summary>
		/// Gives every art, sound and effect field that is still empty a blank placeholder named after
		/// the field.
		/// </summary>
		private static void fill_blanks(Component component)
		{
			// Only public instance fields are filled; value-type fields box to non-null values and
			// are skipped at the null check.
			foreach(FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if(field.GetValue(component) != null) continue;
				Type type = field.FieldType;
				object blank = null;
				// A field of any type not listed keeps its null.
				if(type == typeof(GameObject)) blank = make(field.Name, 0, 0, null);
				else if(type == typeof(Transform)) blank = make(field.Name, 0, 0, null).transform;
				else if(type == typeof(Renderer)) blank = make(field.Name, 0, 0, null).renderer;
				else if(type == typeof(AudioSource)) blank = make(field.Name, 0, 0, null).AddComponent(typeof(AudioSource));
				else if(type == typeof(AudioClip)) blank = clip(field.Name, 1);
				else if(type == typeof(Texture2D)) blank = texture(field.Name);
				if(blank != null) field.SetValue(component, blank);
			}
		}
	}
