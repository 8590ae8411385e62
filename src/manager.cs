/*
 * Keeps the last awakened instance in a static field so other code can reach the shared sound and
 * script references.
 */
using System;
using UnityEngine;

	[Serializable]
	public class manager : MonoBehaviour
	{
		
		public AudioSource menu_button_sound;

		public gamefield gamefield_js;

		public map_screen map_js;

		public shop shop_js;

		[NonSerialized]
		public static manager instance;

		public void Awake()
		{
			instance = this;
		}
	}
