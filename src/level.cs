/*
 * Plain serializable record for one level, with fields only and no logic.
 */
using System;
using UnityEngine;

	[Serializable]
	public class level
	{
		public int open_at_level;

		public GameObject level_gameObject;

		public bool is_challenge_lvl;

		public GameObject checkmark;
	}
