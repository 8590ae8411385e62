/*
 * Serializable record grouping a world's levels with its scene objects and buttons, with fields
 * only and no logic.
 */
using System;
using UnityEngine;

	[Serializable]
	public class world
	{
		public string name;

		public int open_at_level;

		public level[] levels;

		public GameObject world_gameObject;

		public GameObject world_background;

		public GameObject worldmap_button;

		public GameObject shop_button;
	}
