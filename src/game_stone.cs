using System;
using UnityEngine;

	/// <summary>
	/// One cell of the board. gamefield keeps it in gamefield_array and moves it by array index.
	/// </summary>
	[Serializable]
	public class game_stone
	{
		public string name;

		/// <summary>
		/// The prefab that @object was made from.
		/// </summary>
		public GameObject graphic;

		public GameObject @object;

		public int pos_x;

		public int pos_y;

		public int offset_y;

		public float points;

		public bool multiplier;

		public Vector2 multiplier_vec;

		public bool deleted;

		public bool deleted_checked;

		public bool got_coin;

		public int got_value;

		public bool got_freeze_coin;

		public bool got_bomb_coin;

		public bool got_bomb_fuse;

		public bool is_locked;

		public bool dont_move;

		public Transform coin_object;

		/// <summary>
		/// Units a second the stone moves toward its cell.
		/// </summary>
		public float move_speed = 10.0f;

		private float move_time;

		public void move_to(int x, int y)
		{
			pos_x = x;
			pos_y = y;
		}

		/// <summary>
		/// The stone does not start moving before this time.
		/// </summary>
		public void make_move_time(float time)
		{
			move_time = time;
		}

		/// <summary>
		/// Called every fixed step with the stone's cell in gamefield_array, which wins over move_to:
		/// a column shift can leave one stone in several cells for a moment. The object moves toward
		/// the cell and back to z 0, where a swap pulled it forward.
		/// </summary>
		public void calc_pos(int x, int y)
		{
			move_to(x, y);
			if(!@object || dont_move || Time.time < move_time) return;
			@object.transform.position = Vector3.MoveTowards(@object.transform.position, new Vector3(x, y, 0), move_speed * Time.deltaTime);
		}

		/// <summary>
		/// A stone with no object, such as an emptied cell of a challenge room, is always in place.
		/// </summary>
		public bool is_on_position()
		{
			return !@object || @object.transform.position == new Vector3(pos_x, pos_y, 0);
		}

		/// <summary>
		/// The coin goes with the object, unless it was taken off first to fly into the bag.
		/// </summary>
		public void destroy_me(bool quick)
		{
			if(@object) UnityEngine.Object.Destroy(@object);
		}

		/// <summary>
		/// The lock is a copy of locked_image on the object, so it moves and goes with it.
		/// </summary>
		public void lock_me(GameObject locked_image)
		{
			GameObject lock_object = UnityEngine.Object.Instantiate(locked_image, @object.transform.position + locked_image.transform.position, Quaternion.identity) as GameObject;
			lock_object.transform.parent = @object.transform;
		}
	}
