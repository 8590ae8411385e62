using System;
using UnityEngine;

	/// <summary>
	/// PlayerPrefs keeps only numbers, so the save stores flags as 1 and 0.
	/// </summary>
	public class tools
	{
		public static int bool_to_int(bool value)
		{
			if(value) return 1;
			return 0;
		}

		public static bool int_to_bool(int value)
		{
			return value != 0;
		}
	}
