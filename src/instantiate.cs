/*
 * Spawns one-shot visual effects at fixed scene anchors: each public method copies one or more
 * prefab fields with Instantiate at the world position of a matching anchor object, with no
 * rotation. Colour methods spawn three prefabs at one anchor, in the order confetti, the shared
 * default explosion, then sparks of that colour, while the click, coin, level-up, time and
 * low-coin methods spawn one. No method takes arguments, returns anything or keeps the spawned
 * copies, and the class holds no state beyond its inspector references.
 */
using System;
using UnityEngine;

	[Serializable]
	public class instantiate : MonoBehaviour
	{
		
		/// <summary>
		/// Both click methods use the anchor in position_obj_click, so they differ only in which
		/// prefab they copy.
		/// </summary>
		public GameObject obj_click;

		public GameObject obj_click_with_swoosh;

		/// <summary>
		/// Confetti prefabs, one per colour; each is spawned only by the methods of its own colour.
		/// </summary>
		public GameObject obj_purple_confetti;

		public GameObject obj_red_confetti;

		public GameObject obj_orange_confetti;

		public GameObject obj_blue_confetti;

		public GameObject obj_green_confetti;

		/// <summary>
		/// One explosion prefab shared by all sixteen colour methods, so changing it changes every
		/// colour effect at once.
		/// </summary>
		public GameObject obj_default_explosion;

		/// <summary>
		/// The coin methods _01 to _04 pair these four prefabs in order, 1, 2, 5 then 10, each with
		/// its own anchor.
		/// </summary>
		public GameObject obj_1coin_appears;

		public GameObject obj_2coin_appears;

		public GameObject obj_5coin_appears;

		public GameObject obj_10coin_appears;

		/// <summary>
		/// Sparks prefabs, spawned last in each colour method at the same anchor as that colour's
		/// confetti.
		/// </summary>
		public GameObject obj_purple_sparks;

		public GameObject obj_red_sparks;

		public GameObject obj_orange_sparks;

		public GameObject obj_blue_sparks;

		public GameObject obj_green_sparks;

		/// <summary>
		/// Single-prefab effects for level-up, time running out and low coins, each with its own
		/// anchor below.
		/// </summary>
		public GameObject obj_level_up_applause;

		public GameObject obj_running_out_of_time;

		public GameObject obj_low_on_coins;

		/// <summary>
		/// Only the anchors' transform position is read, at the moment of each call, so moving an
		/// anchor moves later effects; the anchors' rotation and scale are ignored because every
		/// spawn uses Quaternion.identity.
		/// </summary>
		public GameObject position_obj_click;

		/// <summary>
		/// Purple, orange, blue and green each have three anchors and red has four; the number in
		/// each method name picks the anchor with the same number.
		/// </summary>
		public GameObject position_obj_purple_explosion_01;

		public GameObject position_obj_purple_explosion_02;

		public GameObject position_obj_purple_explosion_03;

		public GameObject position_obj_red_explosion_01;

		public GameObject position_obj_red_explosion_02;

		public GameObject position_obj_red_explosion_03;

		public GameObject position_obj_red_explosion_04;

		public GameObject position_obj_orange_explosion_01;

		public GameObject position_obj_orange_explosion_02;

		public GameObject position_obj_orange_explosion_03;

		public GameObject position_obj_blue_explosion_01;

		public GameObject position_obj_blue_explosion_02;

		public GameObject position_obj_blue_explosion_03;

		public GameObject position_obj_green_explosion_01;

		public GameObject position_obj_green_explosion_02;

		public GameObject position_obj_green_explosion_03;

		/// <summary>
		/// Each coin anchor is used by exactly one coin method with the same number.
		/// </summary>
		public GameObject position_obj_coin_appears_01;

		public GameObject position_obj_coin_appears_02;

		public GameObject position_obj_coin_appears_03;

		public GameObject position_obj_coin_appears_04;

		public GameObject position_level_up;

		public GameObject position_running_out_of_time;

		public GameObject position_low_on_coins;

		/// <summary>
		/// The copy is not kept, so nothing in this class removes it later.
		/// </summary>
		public void doInstantiate_click_01()
		{
			UnityEngine.Object.Instantiate(obj_click, position_obj_click.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// Same anchor as doInstantiate_click_01, with the swoosh prefab instead.
		/// </summary>
		public void doInstantiate_click_02()
		{
			UnityEngine.Object.Instantiate(obj_click_with_swoosh, position_obj_click.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// An unassigned anchor throws on its first transform read before anything spawns, while a
		/// missing prefab in a later call leaves the earlier copies in the scene.
		/// </summary>
		public void doInstantiate_purple_01()
		{
			UnityEngine.Object.Instantiate(obj_purple_confetti, position_obj_purple_explosion_01.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_purple_explosion_01.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_purple_sparks, position_obj_purple_explosion_01.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// As purple_01, at anchor 02.
		/// </summary>
		public void doInstantiate_purple_02()
		{
			UnityEngine.Object.Instantiate(obj_purple_confetti, position_obj_purple_explosion_02.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_purple_explosion_02.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_purple_sparks, position_obj_purple_explosion_02.transform.position, Quaternion.identity);
		}

		public void doInstantiate_purple_03()
		{
			UnityEngine.Object.Instantiate(obj_purple_confetti, position_obj_purple_explosion_03.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_purple_explosion_03.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_purple_sparks, position_obj_purple_explosion_03.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// The three copies get no parent, so later moves of the anchor don't drag them along.
		/// </summary>
		public void doInstantiate_red_01()
		{
			UnityEngine.Object.Instantiate(obj_red_confetti, position_obj_red_explosion_01.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_red_explosion_01.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_red_sparks, position_obj_red_explosion_01.transform.position, Quaternion.identity);
		}

		public void doInstantiate_red_02()
		{
			UnityEngine.Object.Instantiate(obj_red_confetti, position_obj_red_explosion_02.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_red_explosion_02.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_red_sparks, position_obj_red_explosion_02.transform.position, Quaternion.identity);
		}

		public void doInstantiate_red_03()
		{
			UnityEngine.Object.Instantiate(obj_red_confetti, position_obj_red_explosion_03.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_red_explosion_03.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_red_sparks, position_obj_red_explosion_03.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// Only red has a fourth anchor, so this method has no counterpart in the other colours.
		/// </summary>
		public void doInstantiate_red_04()
		{
			UnityEngine.Object.Instantiate(obj_red_confetti, position_obj_red_explosion_04.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_red_explosion_04.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_red_sparks, position_obj_red_explosion_04.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// Orange three-part effect at orange anchor 01, in the same confetti, explosion, sparks
		/// order.
		/// </summary>
		public void doInstantiate_orange_01()
		{
			UnityEngine.Object.Instantiate(obj_orange_confetti, position_obj_orange_explosion_01.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_orange_explosion_01.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_orange_sparks, position_obj_orange_explosion_01.transform.position, Quaternion.identity);
		}

		public void doInstantiate_orange_02()
		{
			UnityEngine.Object.Instantiate(obj_orange_confetti, position_obj_orange_explosion_02.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_orange_explosion_02.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_orange_sparks, position_obj_orange_explosion_02.transform.position, Quaternion.identity);
		}

		public void doInstantiate_orange_03()
		{
			UnityEngine.Object.Instantiate(obj_orange_confetti, position_obj_orange_explosion_03.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_orange_explosion_03.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_orange_sparks, position_obj_orange_explosion_03.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// Blue three-part effect at blue anchor 01.
		/// </summary>
		public void doInstantiate_blue_01()
		{
			UnityEngine.Object.Instantiate(obj_blue_confetti, position_obj_blue_explosion_01.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_blue_explosion_01.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_blue_sparks, position_obj_blue_explosion_01.transform.position, Quaternion.identity);
		}

		public void doInstantiate_blue_02()
		{
			UnityEngine.Object.Instantiate(obj_blue_confetti, position_obj_blue_explosion_02.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_blue_explosion_02.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_blue_sparks, position_obj_blue_explosion_02.transform.position, Quaternion.identity);
		}

		public void doInstantiate_blue_03()
		{
			UnityEngine.Object.Instantiate(obj_blue_confetti, position_obj_blue_explosion_03.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_blue_explosion_03.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_blue_sparks, position_obj_blue_explosion_03.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// The sixteen colour methods differ only in prefab colour and anchor, so any new one
		/// follows this same three-line pattern.
		/// </summary>
		public void doInstantiate_green_01()
		{
			UnityEngine.Object.Instantiate(obj_green_confetti, position_obj_green_explosion_01.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_green_explosion_01.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_green_sparks, position_obj_green_explosion_01.transform.position, Quaternion.identity);
		}

		public void doInstantiate_green_02()
		{
			UnityEngine.Object.Instantiate(obj_green_confetti, position_obj_green_explosion_02.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_green_explosion_02.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_green_sparks, position_obj_green_explosion_02.transform.position, Quaternion.identity);
		}

		public void doInstantiate_green_03()
		{
			UnityEngine.Object.Instantiate(obj_green_confetti, position_obj_green_explosion_03.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_default_explosion, position_obj_green_explosion_03.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(obj_green_sparks, position_obj_green_explosion_03.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// Unlike the colour methods, no explosion or sparks are added to the coin effect.
		/// </summary>
		public void doInstantiate_coin_appears_01()
		{
			UnityEngine.Object.Instantiate(obj_1coin_appears, position_obj_coin_appears_01.transform.position, Quaternion.identity);
		}

		public void doInstantiate_coin_appears_02()
		{
			UnityEngine.Object.Instantiate(obj_2coin_appears, position_obj_coin_appears_02.transform.position, Quaternion.identity);
		}

		public void doInstantiate_coin_appears_03()
		{
			UnityEngine.Object.Instantiate(obj_5coin_appears, position_obj_coin_appears_03.transform.position, Quaternion.identity);
		}

		public void doInstantiate_coin_appears_04()
		{
			UnityEngine.Object.Instantiate(obj_10coin_appears, position_obj_coin_appears_04.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// Each call spawns another copy, and repeated calls stack copies, since nothing here
		/// checks for an existing one.
		/// </summary>
		public void doInstantiate_running_out_of_time()
		{
			UnityEngine.Object.Instantiate(obj_running_out_of_time, position_running_out_of_time.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// Same single-spawn pattern for the low-coins effect at its own anchor.
		/// </summary>
		public void doInstantiate_low_on_coins()
		{
			UnityEngine.Object.Instantiate(obj_low_on_coins, position_low_on_coins.transform.position, Quaternion.identity);
		}

		/// <summary>
		/// Like every method here it returns nothing, so callers can't reach the applause copy it
		/// spawns.
		/// </summary>
		public void doInstantiate_level_up()
		{
			UnityEngine.Object.Instantiate(obj_level_up_applause, position_level_up.transform.position, Quaternion.identity);
		}
	}
