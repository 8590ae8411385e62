/*
 * Runs the game from console commands. Main seeds Random from an optional first argument, calls
 * start and prints the usage. It then passes each input line to command until engine.quit is set
 * or input ends. command turns a line into mouse or key state plus one or two engine frames, or a
 * wait, or returns the text built by show. show and find read the shared field and walk
 * engine.scene, so start must have run before them.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

	/// <summary>
	/// The start: builds the scene, runs the engine stand-in's frame loop and plays it from typed
	/// commands, one a line. An optional argument seeds Random, so a run can be repeated.
	/// </summary>
	public static class play
	{
		/// <summary>
		/// Returned for an unknown command, a wrong word count or a number that will not parse.
		/// </summary>
		public const string usage = "commands: click X Y | click NAME | drag X1 Y1 X2 Y2 | rclick | key menu | wait S | show | quit\n";

		public static gamefield field;

		public static void Main(string[] args)
		{
			// A non-numeric argument makes int.Parse throw before the scene is built; with no
			// argument the seed is left as it is.
			if(args.Length > 0) UnityEngine.Random.seed = int.Parse(args[0]);
			start();
			Console.Write(usage);
			string line;
			while(!engine.quit && (line = Console.ReadLine()) != null) Console.Write(command(line));
		}

		public static void start()
		{
			// The engine is reset before the scene is built and begun only after build has wired
			// every part.
			engine.reset();
			field = scene.build();
			engine.begin();
		}

		public static string command(string line)
		{
			// RemoveEmptyEntries makes repeated spaces harmless, and a blank line yields no words,
			// so it returns an empty string without running a frame.
			string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0) return "";
			try
			{
				// Two words click an object by name and three click a point; any other count falls
				// through to the usage text.
				if(words[0] == "click" && (words.Length == 2 || words.Length == 3))
				{
					if(words.Length == 2)
					{
						GameObject target = find(words[1]);
						// find returns null when no active object has that name, and the bool test
						// on the GameObject catches it.
						if(!target) return "no active object named " + words[1] + "\n";
						Input.mousePosition = target.transform.position;
					}
					else Input.mousePosition = point(words[1], words[2]);
					// Down and up are both set before one frame, so a click is a press and release
					// in a single frame, unlike drag.
					Input.mouse_down[0] = true;
					Input.mouse_up[0] = true;
					engine.frame();
				}
				else if(words[0] == "drag" && words.Length == 5)
				{
					// For "drag 3 4 3 5" the mouse is pressed at (3, 4, 0), a frame runs, then it
					// is released at (3, 5, 0) in a second frame.
					Input.mousePosition = point(words[1], words[2]);
					Input.mouse_down[0] = true;
					engine.frame();
					// If only the second point fails to parse, the press and its frame have
					// already run when the usage text is returned.
					Input.mousePosition = point(words[3], words[4]);
					Input.mouse_up[0] = true;
					engine.frame();
				}
				else if(words[0] == "rclick" && words.Length == 1)
				{
					// Right click leaves the mouse where the last command put it and sets no
					// release flag.
					Input.mouse_down[1] = true;
					engine.frame();
				}
				else if(words[0] == "key" && words.Length == 2)
				{
					// The word is added as typed, so "key menu" adds "menu".
					Input.buttons_down.Add(words[1]);
					engine.frame();
				}
				else if(words[0] == "wait" && words.Length == 2) engine.run(number(words[1]));
				else if(words[0] == "show" && words.Length == 1) return show();
				else if(words[0] == "quit" && words.Length == 1) engine.quit = true;
				else return usage;
			}
			catch(FormatException)
			{
				return usage;
			}
			return "";
		}

		private static float number(string word)
		{
			// The invariant culture makes "0.5" parse with a dot on any machine.
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		private static Vector3 point(string x, string y)
		{
			return new Vector3(number(x), number(y), 0);
		}

		/// <summary>
		/// The front-most active object of that name.
		/// </summary>
		public static GameObject find(string name)
		{
			GameObject found = null;
			foreach(GameObject candidate in engine.scene)
				if(candidate.active && candidate.name == name && (!found || candidate.transform.position.z < found.transform.position.z)) found = candidate;
			return found;
		}

		/// <summary>
		/// What a player would see: the level, score, coins, target and clock, the board with its
		/// top row first, the weapons, the music, sound and animation marks, the texts on screen and what
		/// can be clicked.
		/// </summary>
		public static string show()
		{
			StringBuilder screen = new StringBuilder();
			map_screen map = manager.instance.map_js;
			screen.Append("level " + gamefield.current_level + (map.IsChallengeLevel ? " (challenge room)" : "") + ", score " +
				field.current_score + ", coins " + field.coins + (field.paused ? ", paused" : "") + (field.menu_open ? ", menu open" : "") +
				(field.game_over ? ", game over" : "") + "\n");
			// The target and clock are read through shown_text, so a hidden one prints "hidden".
			screen.Append("target: " + shown_text(field.next_level_score) + ", clock: " + shown_text(field.clock_digital) +
				(field.clock_object_red.active && !field.clock_object.active ? " (red)" : "") + "\n");
			if(field.on_map) screen.Append("on the map: world " + map.worldNb + ", selected place " + map.current_selected_place + "\n");
			else if(field.gamefield_array[0, 0] != null)
			{
				// Rows run from y 7 down to 0; each cell is padded to six characters to line up
				// under the column labels.
				for(int y = 7; y >= 0; y -= 1)
				{
					screen.Append(y + " ");
					for(int x = 0; x < 8; x += 1) screen.Append(cell(field.gamefield_array[x, y]).PadRight(6));
					screen.Append("\n");
				}
				screen.Append("  0     1     2     3     4     5     6     7\n");
			}
			// weapon_names is indexed with the same i, so weapon_array must not be longer than it.
			for(int i = 0; i < field.weapon_array.Length; i += 1)
			{
				weapon the_weapon = field.weapon_array[i];
				screen.Append("weapon " + i + " " + scene.weapon_names[i] + ": unlocked " + the_weapon.unlocked + ", ready " + the_weapon.is_ready +
					", points " + the_weapon.current_points + "/" + the_weapon.ready_points + ", level " + the_weapon.level + "\n");
			}
			// The AudioSource lives on the same object as the music_playlist component.
			AudioSource music = field.music.GetComponent(typeof(AudioSource)) as AudioSource;
			screen.Append("music: " + (music.isPlaying ? "playing " + music.clip.name : "off") + (field.music_button.renderer.enabled ? " (muted mark shown)" : "") + "\n");
			screen.Append("sound: " + (field.sound_active ? "on" : "off") + (field.sound_button.renderer.enabled ? " (muted mark shown)" : "") + "\n");
			screen.Append("animation: " + (field.animation_active ? "on" : "off") + (field.animation_button.renderer.enabled ? " (off mark shown)" : "") + "\n");
			if(field.shutter.active) screen.Append("shutter: " + field.shutter_tex.renderer.material.mainTexture.name + "\n");
			foreach(GameObject shown in engine.scene)
			{
				TextMesh words = shown.GetComponent(typeof(TextMesh)) as TextMesh;
				// The target and clock are skipped here because the second line already prints
				// them.
				if(shown.active && words && shown != field.next_level_score && shown != field.clock_digital) screen.Append("text: " + words.text + "\n");
			}
			foreach(GameObject clickable in engine.scene)
			{
				// Untagged objects and board stones are left out; every other active tagged object
				// counts as clickable.
				if(!clickable.active || clickable.tag == "Untagged" || clickable.tag == "tile") continue;
				button_name names = clickable.GetComponent(typeof(button_name)) as button_name;
				screen.Append("clickable: " + clickable.name + " [" + clickable.tag + (names ? " " + names.type + " " + names.number : "") + "] at " +
					clickable.transform.position.x + " " + clickable.transform.position.y + (find(clickable.name + "_cleared") ? " cleared" : "") + "\n");
			}
			return screen.ToString();
		}

		private static string shown_text(GameObject holder)
		{
			if(!holder.active || !holder.renderer.enabled) return "hidden";
			return ((TextMesh)holder.GetComponent(typeof(TextMesh))).text;
		}

		/// <summary>
		/// The stone's initial; $ and the value for a coin, B for a bomb coin, F for a freeze coin, #
		/// for a lock, * for a credits piece. A cleared or empty cell is a dot.
		/// </summary>
		private static string cell(game_stone stone)
		{
			if(stone == null || stone.deleted || stone.name == null || stone.name == "empty") return ".";
			// A red stone with a coin of value 5 that is locked prints as r$5#.
			return stone.name.Substring(0, 1) + (stone.got_coin ? "$" + stone.got_value : "") + (stone.got_bomb_coin ? "B" : "") +
				(stone.got_freeze_coin ? "F" : "") + (stone.is_locked ? "#" : "") + (carries_credits(stone) ? "*" : "");
		}

		private static bool carries_credits(game_stone stone)
		{
			foreach(GameObject piece in engine.scene)
				if(piece.name.StartsWith("credits_") && piece.transform.parent == stone.@object.transform) return true;
			return false;
		}
	}
