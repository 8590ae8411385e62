// The layouts that the scene hands to gamefield: start fields and challenge rooms.
// A layout lists 64 stone names column by column (x = 0: y = 0..7, then x = 1, ...); a leading 1
// puts a bomb coin on that stone.

	public static class scene_data
	{
		/// <summary>
		/// No line of three in any of them.
		/// </summary>
		public static string[] premade_start_fields = {
			"orange,red,blue,purple,purple,red,orange,green,purple,green,red,purple,purple,green,blue,purple,red,purple,green,green,red,green,purple,red,green,purple,green,green,blue,purple,red,purple,green,orange,orange,red,red,purple,green,orange,red,purple,green,green,red,blue,purple,green,purple,green,purple,green,orange,blue,green,blue,orange,blue,green,blue,orange,orange,red,red",
			"red,purple,green,orange,green,blue,orange,blue,orange,green,purple,purple,green,red,orange,red,blue,blue,purple,purple,blue,green,blue,orange,orange,green,green,blue,blue,purple,purple,blue,blue,purple,purple,blue,green,orange,blue,orange,purple,blue,orange,red,green,purple,blue,purple,red,orange,red,red,orange,blue,green,purple,red,blue,blue,green,orange,red,blue,blue",
			"blue,orange,blue,red,red,purple,red,red,red,red,purple,blue,green,red,orange,orange,purple,red,blue,green,orange,green,green,orange,red,purple,blue,green,blue,blue,green,green,purple,blue,green,purple,red,purple,red,blue,red,purple,orange,green,purple,purple,red,green,red,green,purple,orange,green,red,purple,red,green,red,orange,orange,blue,blue,purple,purple",
			"blue,blue,green,blue,orange,purple,red,purple,orange,orange,green,red,green,purple,red,green,orange,red,purple,green,orange,red,blue,green,blue,red,orange,red,green,green,orange,red,green,orange,red,blue,red,red,green,orange,purple,purple,blue,blue,orange,red,green,orange,blue,orange,orange,purple,red,purple,red,green,red,orange,red,blue,green,green,purple,blue",
		};

		/// <summary>
		/// Each room is one chain of bomb coins whose blasts reach every cell: a swap that puts a bomb
		/// stone in a line clears the room, a swap that makes no line loses it.
		/// </summary>
		public static string[] challenge_rooms = {
			// room 0: right swap (0, 0)-(0, 1), wrong swap (7, 3)-(4, 3)
			"red,orange,green,green,red,purple,purple,red,1orange,green,1red,blue,1red,1red,1purple,orange,orange,1red,orange,1green,orange,green,1blue,orange,green,red,purple,orange,blue,1green,green,red,green,orange,green,red,1green,purple,1blue,red,purple,1red,red,1orange,blue,green,purple,purple,orange,green,1green,blue,1purple,green,purple,red,red,1orange,purple,purple,green,1purple,1red,blue",
			// room 1: right swap (1, 5)-(0, 5), wrong swap (0, 1)-(6, 4)
			"orange,purple,red,blue,purple,purple,blue,purple,purple,1orange,purple,green,1purple,red,1purple,purple,orange,1purple,blue,1purple,blue,1green,blue,blue,green,red,1purple,green,red,purple,1red,orange,purple,1red,red,blue,orange,1green,red,orange,blue,orange,1orange,blue,purple,orange,1purple,purple,purple,1green,green,1purple,green,blue,1red,blue,purple,blue,blue,green,green,orange,red,red",
			// room 2: right swap (4, 7)-(4, 6), wrong swap (3, 3)-(7, 7)
			"blue,orange,green,red,red,purple,purple,blue,purple,1red,1blue,1green,1purple,blue,1purple,orange,orange,red,purple,green,green,1red,green,1purple,orange,green,red,orange,1green,red,purple,purple,green,1green,red,1green,purple,1orange,purple,red,purple,purple,1orange,orange,purple,blue,1green,green,purple,1purple,orange,1blue,blue,purple,1blue,purple,red,red,green,blue,orange,purple,orange,red",
			// room 3: right swap (1, 5)-(0, 5), wrong swap (4, 1)-(0, 4)
			"orange,1blue,blue,green,purple,green,green,red,orange,purple,1blue,purple,1green,orange,1green,blue,purple,1green,green,orange,blue,1red,red,purple,green,1purple,1red,green,1orange,orange,1red,green,green,orange,purple,1orange,red,blue,1green,blue,purple,red,1purple,blue,blue,green,1orange,red,blue,1orange,green,1orange,purple,orange,1purple,orange,orange,blue,purple,red,purple,orange,orange,blue",
			// room 4: right swap (6, 7)-(5, 7), wrong swap (0, 2)-(0, 6)
			"green,red,red,green,blue,orange,orange,blue,orange,1orange,1green,red,1orange,blue,1green,blue,purple,red,red,1purple,red,1green,blue,red,blue,orange,1blue,blue,red,1green,1red,red,purple,1red,orange,green,purple,orange,red,blue,orange,green,1red,purple,blue,blue,orange,purple,green,1red,blue,1orange,1orange,1purple,1purple,red,blue,orange,green,orange,red,green,green,red",
			// room 5: right swap (1, 2)-(0, 2), wrong swap (1, 7)-(2, 3)
			"blue,purple,green,purple,purple,blue,green,green,red,1blue,orange,1green,1green,1red,1green,purple,purple,green,1orange,blue,orange,orange,blue,red,blue,green,red,1green,red,purple,blue,orange,1purple,purple,1orange,blue,1blue,purple,1orange,red,blue,1orange,red,blue,purple,1blue,blue,orange,blue,1red,1purple,orange,1green,purple,1red,blue,red,orange,red,red,green,red,orange,1orange",
			// room 6: right swap (1, 3)-(2, 3), wrong swap (0, 4)-(2, 3)
			"blue,purple,orange,blue,orange,orange,green,red,purple,1purple,1red,orange,1green,green,1purple,orange,blue,1red,green,green,red,1blue,orange,orange,blue,purple,1purple,green,red,orange,1green,green,red,1orange,orange,1blue,green,1purple,blue,red,blue,1purple,blue,purple,1blue,purple,purple,blue,red,1purple,green,orange,orange,1blue,1orange,green,purple,blue,orange,orange,1blue,purple,1green,purple",
			// room 7: right swap (4, 5)-(3, 5), wrong swap (3, 4)-(0, 3)
			"blue,red,red,orange,blue,blue,red,green,purple,1orange,orange,1blue,1green,1orange,1orange,blue,orange,red,1blue,red,red,orange,red,red,orange,1green,red,1orange,purple,blue,blue,orange,red,green,green,red,1blue,purple,1blue,blue,purple,1purple,red,1blue,red,1blue,orange,purple,orange,red,1purple,purple,1orange,green,1green,red,purple,1orange,green,red,blue,green,orange,purple",
			// room 8: right swap (5, 5)-(4, 5), wrong swap (3, 0)-(6, 2)
			"purple,orange,green,orange,blue,1blue,purple,orange,1red,blue,1blue,red,purple,blue,1red,blue,purple,1purple,green,green,orange,1green,red,red,purple,purple,1orange,blue,1purple,green,1blue,green,orange,orange,blue,1orange,red,blue,green,red,purple,1purple,1green,blue,1blue,green,1red,orange,red,1purple,blue,1orange,purple,1green,blue,1purple,green,orange,red,green,blue,red,blue,red",
			// room 9: right swap (7, 1)-(7, 0), wrong swap (4, 5)-(6, 2)
			"purple,purple,green,blue,red,blue,green,blue,red,1blue,1blue,1purple,1purple,1orange,1orange,green,orange,1purple,blue,green,green,purple,purple,orange,purple,orange,1purple,purple,green,red,purple,purple,green,1purple,red,1red,orange,orange,1red,red,purple,red,orange,green,1orange,red,1orange,green,orange,1red,blue,1red,blue,1green,blue,1red,red,blue,1green,green,red,orange,orange,purple",
			// room 10: right swap (2, 6)-(2, 7), wrong swap (0, 5)-(5, 7)
			"green,purple,blue,red,red,orange,purple,purple,purple,1green,1green,red,1red,green,1green,red,green,green,blue,1orange,blue,1purple,orange,green,purple,blue,1green,purple,blue,blue,1green,blue,purple,1blue,red,red,purple,1orange,red,purple,red,orange,1orange,purple,orange,green,1blue,green,orange,1orange,red,1purple,green,purple,1red,orange,red,red,orange,blue,red,blue,orange,green",
			// room 11: right swap (0, 1)-(0, 0), wrong swap (3, 4)-(1, 2)
			"red,blue,green,orange,green,orange,1green,red,orange,1red,red,1orange,blue,1red,purple,purple,blue,red,1green,purple,orange,orange,1purple,blue,blue,1purple,blue,purple,orange,1red,blue,1orange,1green,green,red,green,1red,blue,red,green,green,1green,purple,1orange,green,1orange,green,red,1blue,orange,1red,blue,blue,orange,1green,red,red,orange,blue,1red,green,red,orange,blue",
			// room 12: right swap (0, 1)-(0, 0), wrong swap (5, 7)-(7, 6)
			"blue,purple,red,orange,green,blue,purple,red,blue,1blue,green,1red,green,1red,1red,purple,green,blue,1blue,orange,1orange,purple,blue,red,blue,1red,orange,blue,blue,green,purple,green,blue,green,1red,orange,purple,blue,1blue,purple,purple,1orange,green,1red,red,1orange,green,orange,purple,1green,blue,green,1red,blue,1green,purple,blue,green,orange,blue,green,red,red,green",
			// room 13: right swap (2, 6)-(2, 5), wrong swap (2, 0)-(6, 0)
			"red,blue,purple,orange,red,orange,orange,red,green,1purple,1purple,green,1green,blue,1blue,purple,blue,orange,red,1purple,purple,blue,red,1blue,green,purple,1green,green,blue,red,1blue,green,purple,1red,purple,blue,red,1purple,red,purple,blue,purple,1purple,blue,1red,orange,green,orange,orange,1red,green,1purple,blue,1purple,1blue,green,green,purple,blue,green,green,purple,purple,green",
			// room 14: right swap (7, 7)-(6, 7), wrong swap (7, 5)-(1, 7)
			"purple,1purple,red,green,purple,blue,orange,orange,green,red,1blue,1green,purple,orange,1orange,green,blue,1red,red,1purple,blue,red,1green,blue,blue,green,orange,green,1orange,orange,1blue,purple,orange,green,purple,red,green,1orange,green,blue,red,1blue,blue,1green,green,purple,1blue,orange,purple,orange,1orange,blue,1blue,1red,green,purple,purple,1orange,red,green,red,purple,1purple,blue",
			// room 15: right swap (3, 7)-(2, 7), wrong swap (0, 4)-(7, 0)
			"green,red,red,orange,red,purple,red,orange,orange,1green,green,orange,1blue,green,1red,red,purple,blue,1orange,purple,orange,1blue,purple,green,red,1orange,green,purple,orange,green,1green,orange,green,1green,purple,red,purple,1red,green,blue,green,green,1red,orange,1orange,green,1purple,blue,red,1orange,purple,1orange,red,red,1green,purple,purple,purple,red,blue,blue,green,purple,green",
			// room 16: right swap (3, 2)-(2, 2), wrong swap (2, 0)-(4, 2)
			"purple,red,red,purple,green,orange,1red,blue,purple,1blue,1purple,purple,1green,1orange,orange,red,green,1purple,red,1blue,red,blue,red,purple,red,blue,green,red,1red,orange,1blue,red,orange,blue,blue,red,orange,1purple,orange,green,orange,1orange,red,1blue,blue,purple,1orange,blue,green,1purple,1red,green,1purple,1orange,green,orange,purple,orange,orange,blue,blue,orange,1red,red",
			// room 17: right swap (3, 5)-(4, 5), wrong swap (1, 2)-(0, 4)
			"blue,orange,red,red,orange,green,red,1green,orange,1red,purple,purple,1green,purple,1green,orange,orange,1orange,green,purple,purple,1green,blue,red,blue,red,1red,green,1green,orange,1green,purple,red,1orange,green,1green,purple,green,orange,green,blue,green,1purple,purple,1blue,red,orange,blue,green,1purple,orange,purple,blue,1blue,1green,purple,green,green,red,red,1purple,purple,orange,green",
		};
	}
