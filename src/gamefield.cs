/*
 * Runs a match-three board: an 8 by 8 grid of game_stone entries plus a parallel destroy mask,
 * mouse input read through raycasts, and a cycle of swap, match, destroy, fall and refill built
 * from chained coroutines. switch_stone starts check_match, which marks runs through match_three.
 * move_and_check then destroys the marked tiles outward from land_position, drops the columns in
 * move_loose_blocks and calls check_match again until a pass finds nothing, after which
 * create_coins turns the cascade's tile count into coins on the board. FixedUpdate updates the
 * coin bag, weapons, clock and score every tick, and those checks start game over or level
 * completion. Shared flags such as gamefield_is_working, all_stones_in_place, paused and on_map
 * gate input and make the coroutines wait; the menu, message prompt, weapons and the PlayerPrefs
 * save all work through the same state.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class gamefield : MonoBehaviour
{
	private bool INTELBUILD = true;
    /// <summary>
    /// Both are taken from manager.instance in Start, so they stay null until Start has run;
    /// InputControl, do_scores, do_clock and the weapon code all read map_js.
    /// </summary>
    private shop shop_js;
    private map_screen map_js;
	public hint_system hint_js;
	public choose_weapon choose_weapon_js;
	
    /// <summary>
    /// Returns the index of the first game_stones entry whose name equals name exactly, or -1 if no
    /// entry has that name; generate_gamefield and color_swap use the result directly as an index
    /// into game_stones.
    /// </summary>
    private int return_tile_id(String name)
    {
        for(int i = 0; i < game_stones.Length; i++)
        {
            if(game_stones[i].name == name)
            {
                return i;
            }
        }
        return -1;
    }
	public GameObject demo_screen;
	public TextMesh intel_text;
	
	/// <summary>
	/// Display time is message_base_duration plus message_length_modifier per character, plus
	/// message_newbie_factor divided by max_level + 1. With the defaults 1, 0.03 and 8, a 40
	/// character text shows for 1 + 1.2 + 8 = 10.2 seconds at max_level 0, and for 1 + 1.2 + 2 =
	/// 4.2 seconds at max_level 3.
	/// </summary>
	private float MessageShowTime(TextMesh textmesh) {
	
		int text_lenght = textmesh.text.Length;
		float show_time;
		
		show_time = message_base_duration + ( text_lenght * message_length_modifier );
		
		show_time = show_time + ( message_newbie_factor / ( max_level + 1 ) );
		
		return show_time;
	}

	/// <summary>
	/// Opens the shared message prompt with one text after a one second delay, waits for the
	/// opening animation, then shows the text. Unless infinite_show is set, it closes the prompt
	/// again after MessageShowTime. It checks msg_prompt_open at every step, so a close_msg_prompt
	/// call at any point cancels the rest.
	/// </summary>
	private IEnumerator show_msg(TextMesh textmesh, bool infinite_show) {
		
		
		// Only one prompt shows at a time; a request made while the prompt is open is dropped, not
		// queued.
		if(message_prompt.active) yield break;
		
		msg_prompt_open = true;
		
		// msg_prompt_open is set before the wait, so a close_msg_prompt call during that second
		// clears it and the check below abandons the opening.
		yield return new WaitForSeconds(1);
		
		if(message_prompt.active || !msg_prompt_open) yield break;
		
		message_prompt.SetActiveRecursively(true);
		message_prompt.animation.Play("opening");
		
		// The text stays hidden while the opening animation plays.
		textmesh.gameObject.active = false;

		// Kept so that close_msg_prompt can hide whichever text is showing.
		current_textmesh = textmesh;
		
		while(message_prompt.animation.isPlaying) yield return null;

		// close_msg_prompt may have run while the animation played; in that case the text is not
		// switched back on.
		if(!msg_prompt_open) yield break;
		textmesh.gameObject.active = true;

		// Weapon and shop messages pass true and stay until close_msg_prompt is called, for
		// example by open_menu.
		if(infinite_show) yield break;
		
		yield return new WaitForSeconds(MessageShowTime(textmesh));
		
		// The timed close only happens if nothing closed the prompt during the wait.
		if(msg_prompt_open) StartCoroutine(close_msg_prompt());
	}
	
	/// <summary>
	/// Clears msg_prompt_open first, so any show_msg still waiting stops at its next check. It then
	/// hides the current text, plays the closing animation and deactivates the prompt once the
	/// animation is done. It returns at once if no prompt is open.
	/// </summary>
	public IEnumerator close_msg_prompt()
	{
		if(!msg_prompt_open) yield break;
		
		msg_prompt_open = false;
		if(current_textmesh) current_textmesh.gameObject.active = false;

		message_prompt.animation.Play("closing");
		
		while(message_prompt.animation.isPlaying) yield return null;
		
		message_prompt.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// The challenge and normal level messages close on their own; the weapon and shop messages
	/// stay open until closed.
	/// </summary>
	private	void show_challenge_message() {
		
		StartCoroutine(show_msg(challenge_text, false));
	}
	
	public void show_weapon_message() {
		
		StartCoroutine(show_msg(weapon_text, true));
	}
	
	private void normal_level_message() {

		StartCoroutine(show_msg(normal_level_text, false));
	}
	
	public void shop_message() {
		StartCoroutine(show_msg(shop_text, true));
	}

	
	/// <summary>
	/// Attaches one credits piece to every board cell, walking x in the outer loop, so cell (x, y)
	/// gets credits_array[x * field_y + y]. On 8 by 8 that needs 64 entries, and tile (1, 2) gets
	/// entry 10.
	/// </summary>
	public void this_is_finally_the_last_function_in_the_game_before_the_beta_so_yeah_credits()
	{
		GameObject instance = null;
		int gamefield_array_id = 0;
		
		for(int x = 0; x < field_x; x += 1)
		{
			for(int y = 0; y < field_y; y += 1)
			{
				// Each piece is created at world position (0, 9, -2). Assigning transform.parent
				// keeps that world position, and from then on the piece moves with its tile.
				instance = Instantiate(credits_array[gamefield_array_id], new Vector3(0, 9, -2), Quaternion.identity) as GameObject;
				
				instance.transform.parent = gamefield_array[x,y].@object.transform;
				
				gamefield_array_id += 1;
			}
		}
	}
	
	/// <summary>
	/// Clears every mask flag and asks every existing stone to destroy itself with the quick
	/// option. It uses the current field_x and field_y, which generate_gamefield sets before
	/// calling it.
	/// </summary>
	private void clear_gamefield()
	{
		for(int temp_x = 0; temp_x < field_x; ++temp_x)
		{
			for(int temp_y = 0; temp_y < field_y; ++temp_y)
			{
				gamefield_destroy_mask[temp_x, temp_y] = false;
				
				if(gamefield_array[temp_x, temp_y] != null) gamefield_array[temp_x, temp_y].destroy_me(true);
			}
		}
	}
	
	/// <summary>
	/// Builds a new board of x by y stones. Random boards draw each stone from game_stones. Premade
	/// boards read a comma-separated layout, either a random start field (ch_level -1) or the
	/// challenge room with index ch_level. Every stone is created above its cell and given its grid
	/// position, and the old board is removed first.
	/// </summary>
	private void generate_gamefield(int x, int y, bool premade, int ch_level)
	{
		Instantiate(fx_level_start);
		
		field_x = x;
		field_y = y;
		
		// Level 49 always uses a premade start field and gets the credits attached at the end.
		if(current_level == 49) premade = true;
		
		clear_gamefield();
		
		int field_entry = 0;
		int tile_id = 0;
		string[] field_layout = null;
		
		if(premade)
		{
			// Floor(Range(0, Length - 0.1)) yields a whole index from 0 to Length - 1; with five
			// layouts that is 0 to 4.
			if(ch_level == -1)
				field_layout = premade_start_fields[(int)Mathf.Floor(UnityEngine.Random.Range(0, premade_start_fields.Length - 0.1f))].Split(',');
			else
			{
				// Entering a challenge room resets the move budget to a single swap.
				field_layout = challenge_rooms[ch_level].Split(',');
				challenge_room_moves_left = 1;
			}
		}
		
		// Layout entries are consumed with x in the outer loop, so entry k lands at column k / y
		// and row k % y; on 8 by 8, the tenth entry (index 9) goes to tile (1, 1).
		for(int temp_x = 0; temp_x < x; ++temp_x)
		{
			for(int temp_y = 0; temp_y < y; ++temp_y)
			{
				int random_id = (int)Mathf.Floor(UnityEngine.Random.Range(0, game_stones.Length - 0.1f));
				
				gamefield_array[temp_x, temp_y] = new game_stone();
				
				// Random boards ignore layouts and may place any game_stones entry in any cell.
				if(!premade)
				{
					gamefield_array[temp_x, temp_y].name = game_stones[random_id].name;
					gamefield_array[temp_x, temp_y].graphic = game_stones[random_id].graphic;
					// The object is created 9 units above the cell it belongs to.
					gamefield_array[temp_x, temp_y].@object = Instantiate(gamefield_array[temp_x, temp_y].graphic,
						new Vector3(temp_x, temp_y + 9, 0), Quaternion.identity) as GameObject;
				}
				else
				{
					//a leading 1 marks a tile with a bomb coin
					if(field_layout[field_entry].Substring(0, 1) == "1")
					{
						// Passing delay true makes create_bomb_coin wait one frame, so it reads
						// the tile only after the lines below have filled in its name and object.
						StartCoroutine(create_bomb_coin(temp_x, temp_y, true));
						// Strips the marker so the rest is the stone name; "1X" becomes "X".
						field_layout[field_entry] = field_layout[field_entry].Substring(1, field_layout[field_entry].Length - 1);
					}
					
					// After any marker is removed, each entry must match a game_stones name
					// exactly.
					tile_id = return_tile_id(field_layout[field_entry]);
					
					gamefield_array[temp_x, temp_y].name = game_stones[tile_id].name;
					gamefield_array[temp_x, temp_y].graphic = game_stones[tile_id].graphic;
					gamefield_array[temp_x, temp_y].@object = Instantiate(gamefield_array[temp_x, temp_y].graphic,
						new Vector3(temp_x, temp_y + 9, 0), Quaternion.identity) as GameObject;
					
					field_entry += 1;
				}
				
				// The stone's cell and offset are handed to the game_stone; check_stones_in_place
				// later asks it whether it has reached that cell.
				gamefield_array[temp_x, temp_y].offset_y = 8;
				gamefield_array[temp_x, temp_y].pos_x = temp_x;
				gamefield_array[temp_x, temp_y].pos_y = temp_y;
			}
		}
		
		if(current_level == 49) this_is_finally_the_last_function_in_the_game_before_the_beta_so_yeah_credits();
	}

	/// <summary>
	/// Publishes the static instance and initialises metrics in Awake, so both are ready before any
	/// Start runs.
	/// </summary>
	public void Awake() {
		
		instance = this;
		
		metrics.Initialise();
	}
	
	/// <summary>
	/// Fetches the map and shop components, hides the message prompt and challenge text, fixes the
	/// frame rate at 60 and keeps the game running in the background before init_game starts the
	/// session.
	/// </summary>
	public void Start () {
		map_js = manager.instance.map_js;
		shop_js = manager.instance.shop_js;
		
		message_prompt.SetActiveRecursively(false);
		challenge_text.gameObject.active = false;
		
		// open_now true makes the first open_map_begin play the short opening transition after one
		// frame instead of the full one.
		open_now = true;
		Application.targetFrameRate = 60;
		Application.runInBackground = true;
		
		INTELBUILD = false;
		if(INTELBUILD == true) {
			if(AppUpIntegrator.CheckAuthorization() == true) init_game();
			else { 
				intel_text.gameObject.active = true;
				Application.Quit();
			}
		}
		else { 
			init_game();
		}
	}
	
	/// <summary>
	/// Readies a session in order: it clears the challenge flags, then loads the save or resets the
	/// game, sets the first score target, clears the selection and enables input. It then applies
	/// the sound, music and animation settings, which load_save_game may have changed.
	/// </summary>
	public void init_game ()
	{
		intel_text.gameObject.active = false;
		resetChallenges();
		load_save_game();
		next_lvl_score = next_level_scores[0];

		// (-1, -1) is the value used throughout this class for "no tile selected".
		selected = Vector2.one * -1;
		// Until here gamefield_is_working keeps its initial value of true, which keeps
		// InputControl from accepting tile clicks.
		gamefield_is_working = false;
		
		update_sound_status();
		update_music_status();
		update_animation_status();
	}
	/// <summary>
	/// Exchanges two board cells and starts check_match. In normal levels a swap costs a coin when
	/// the two stones differ; in challenge rooms it spends the move budget. No adjacency check is
	/// made, so any two cells passed in are exchanged.
	/// </summary>
	public void switch_stone (Vector2 switcher, Vector2 with)
	{
		// In challenge rooms, no swap is accepted once the move budget is used up.
		if(map_js.IsChallengeLevel  && challenge_room_moves_left < 1) return;
		
		// Set before the equality check below, this holds off create_coins and gameover for half a
		// second.
		next_possible_cpumove = Time.time + 0.5f;
		
		if(switcher == with) return;
		
		if(sound_tile_swap && sound_active) 
				AudioSource.PlayClipAtPoint(sound_tile_swap, transform.position);
		
		game_stone temp_switcher = null;
		game_stone temp_with = null;
		
		//set the pos in the array
		temp_switcher = gamefield_array[(int)switcher.x, (int)switcher.y];
		temp_with = gamefield_array[(int)with.x, (int)with.y];
		
		// The two stones get different depths, -0.5 and -1, while they pass each other.
		Vector3 temp_position = temp_switcher.@object.transform.position;
		temp_position.z = -0.5f;
		temp_switcher.@object.transform.position = temp_position;
		temp_position = temp_with.@object.transform.position;
		temp_position.z = -1;
		temp_with.@object.transform.position = temp_position;
		
		// The array entries are exchanged first; each stone is then moved to the cell it now
		// occupies.
		gamefield_array[(int)switcher.x, (int)switcher.y] = temp_with;
		gamefield_array[(int)with.x, (int)with.y] = temp_switcher;
		
		//set the obj position to the new array position
		gamefield_array[(int)with.x, (int)with.y].move_to((int)with.x, (int)with.y);
		gamefield_array[(int)switcher.x, (int)switcher.y].move_to((int)switcher.x, (int)switcher.y);
		
		hint_js.check_for_short_moves(switcher, with);

		//make the coin bag move:
		if(!map_js.IsChallengeLevel) {
			// Swapping two stones with the same name costs nothing.
			if(gamefield_array[(int)switcher.x, (int)switcher.y].name != gamefield_array[(int)with.x, (int)with.y].name)
				coins -= 1;
		}
		else challenge_room_moves_left -= 1;
		
		//points
		land_position = with;

		//Logic Checking
		StartCoroutine(check_match());

	}

	/// <summary>
	/// Shifts a column down from row y by pulling each cell's stone from by rows higher, clamped to
	/// the top row, and puts a blank game_stone in the top cell. Example with 8 rows, y 2 and by 3:
	/// rows 2, 3 and 4 take the stones from rows 5, 6 and 7, rows 5 and 6 also take the row 7 stone
	/// because of the clamp, and row 7 gets a blank; the refill in move_loose_blocks then
	/// overwrites the top cells.
	/// </summary>
	public int move_row_down(int x, int y, int by)
   	{
   		// Each shift pushes the next coin drop and game over check back by half a second.
   		next_possible_cpumove = Time.time + 0.5f;
		int emptyTilesFound = 0;
		
		for(int temp_y = y; temp_y < field_y; temp_y++)
		{
			if(temp_y < field_y-1)
			{
	    		gamefield_array[x,temp_y] = gamefield_array[x,Mathf.Min(field_y-1, temp_y + by)];
			}
	    	
	    	if(temp_y == field_y-1)
	    	{
	    		gamefield_array[x,temp_y] = new game_stone();
	    		emptyTilesFound--;
	    	}
	    	
	    	// Only stones not marked deleted are told to move to their new cell.
	    	if(!gamefield_array[x,temp_y].deleted)
				gamefield_array[x,temp_y].move_to(x,temp_y);
		}
   			
   		// Only the top-row step changes the counter, so the result is -1 for any y inside the
   		// column.
   		return emptyTilesFound;
   	}

   	/// <summary>
   	/// Waits until no cascade runs, then marks every cell in the destroy mask. It removes nothing
   	/// itself; the marked tiles go when destroy_blocks_set_for_delete next runs, or when
   	/// generate_gamefield clears the board.
   	/// </summary>
   	public IEnumerator kill_all_blocks(bool quick)
	{
		while(gamefield_is_working) yield return null;
		
		for(int temp_x = 0; temp_x < field_x; ++temp_x) 
		{
			for(int temp_y = 0; temp_y < field_y; ++temp_y)
				gamefield_destroy_mask[temp_x,temp_y] = true;
		}
		
		// quick_kill makes destroy_blocks_set_for_delete start all removals at once, and
		// destroy_block passes it on to destroy_me.
		quick_kill = quick;
	}

	/// <summary>
	/// Flies a coin object to the bag, destroys it, and adds its value to the coin count one coin
	/// at a time. Coins beyond the cap of 100 turn into score bonuses, shown with a popup and,
	/// during a combo, a multiplier indicator.
	/// </summary>
	public IEnumerator move_coin(GameObject coin, int val) {
		
		// Both combo values are captured now because check_match resets current_combo to 0 while
		// the coin is still flying.
		int this_coins_combo_value = val * current_combo;
		int this_coins_current_combo = current_combo;

		// coin_moving stays above zero while any coin is in flight, which keeps do_coin_bag from
		// ending the game on an empty bag.
		coin_moving += 1;
	
		// MoveTowards lands exactly on the target, so the loop ends when the coin reaches the bag.
		while(coin_bag.transform.position != coin.transform.position) {
		
			coin.transform.position = Vector3.MoveTowards(coin.transform.position, 
				coin_bag.transform.position, coin_speed * Time.deltaTime);	
			
			yield return null;
		}
		
		if(coinbag_effect_prefab) Instantiate(coinbag_effect_prefab, 
			coin_bag.transform.position + coinbag_effect_prefab.transform.position, Quaternion.identity);
		
		Destroy(coin);
	
		int bonus_points = 0;
		// Each coin beyond 100 becomes one bonus point: at 97 coins, a value 5 coin brings the bag
		// to 100 and gives 2 bonus points.
		for(int i = 0; i < val; ++i) 
		{ 
			if(coins < 100) coins += 1;
			else bonus_points += 1;
			
			// The pause only happens while the bag is still below 100 after the increment, so
			// overflow is counted at once.
			if(coins < 100) yield return new WaitForSeconds(coin_count_delay); 
		}

		coin_moving -= 1;

		if(bonus_points > 0) {
			GameObject bonus_p_object = null;
		
			if(bonus_points == 1) bonus_p_object = Instantiate(coin_bonus_1000, coin_bag.transform.position, Quaternion.identity) as GameObject;
			if(bonus_points == 2) bonus_p_object = Instantiate(coin_bonus_2000, coin_bag.transform.position, Quaternion.identity) as GameObject;
			if(bonus_points == 3) bonus_p_object = Instantiate(coin_bonus_3000, coin_bag.transform.position, Quaternion.identity) as GameObject;
			if(bonus_points == 4) bonus_p_object = Instantiate(coin_bonus_4000, coin_bag.transform.position, Quaternion.identity) as GameObject;
			if(bonus_points == 5) bonus_p_object = Instantiate(coin_bonus_5000, coin_bag.transform.position, Quaternion.identity) as GameObject;
			if(bonus_points == 6) bonus_p_object = Instantiate(coin_bonus_6000, coin_bag.transform.position, Quaternion.identity) as GameObject;
			if(bonus_points == 7) bonus_p_object = Instantiate(coin_bonus_7000, coin_bag.transform.position, Quaternion.identity) as GameObject;
			if(bonus_points == 8) bonus_p_object = Instantiate(coin_bonus_8000, coin_bag.transform.position, Quaternion.identity) as GameObject;
			if(bonus_points == 9) bonus_p_object = Instantiate(coin_bonus_9000, coin_bag.transform.position, Quaternion.identity) as GameObject;
			if(bonus_points == 10) bonus_p_object = Instantiate(coin_bonus_10000, coin_bag.transform.position, Quaternion.identity) as GameObject;

			// Each bonus point is worth 10 times the coin value times the combo. A value 5 coin at
			// combo 2 has a combo value of 10, so 2 bonus points add 2 * 10 * 10 = 200.
			current_score += bonus_points * (10 * this_coins_combo_value);
			do_scores();

			// Combos above 10 reuse the multi_10 indicator, placed one unit to the right of the
			// bonus popup.
			if(this_coins_current_combo > 1) {
				Transform multi_indicator = null;
				if(this_coins_current_combo == 2) multi_indicator = multi_2;
				if(this_coins_current_combo == 3) multi_indicator = multi_3;
				if(this_coins_current_combo == 4) multi_indicator = multi_4;
				if(this_coins_current_combo == 5) multi_indicator = multi_5;
				if(this_coins_current_combo == 6) multi_indicator = multi_6;
				if(this_coins_current_combo == 7) multi_indicator = multi_7;
				if(this_coins_current_combo == 8) multi_indicator = multi_8;
				if(this_coins_current_combo == 9) multi_indicator = multi_9;
				if(this_coins_current_combo == 10) multi_indicator = multi_10;
				if(this_coins_current_combo > 10) multi_indicator = multi_10;
			
				Instantiate(multi_indicator.gameObject, bonus_p_object.transform.position + new Vector3(1, 0, 0), Quaternion.identity);
			}
			
			// The bonus popup is removed after two seconds.
			yield return new WaitForSeconds(2);
			Destroy(bonus_p_object);
		}
	}
	
	/// <summary>
	/// Sends every value coin still on the board to the bag, as when a level is completed.
	/// </summary>
	private void suck_all_coins_from_field() {
	
		for(int temp_x = 0; temp_x < field_x; ++temp_x) {
			for(int temp_y = 0; temp_y < field_y; ++temp_y) {
				if(gamefield_array[temp_x,temp_y].got_coin && gamefield_array[temp_x,temp_y].coin_object) {
					// Detaching first means the later destruction of the stone's object, which
					// would also destroy its children, leaves the flying coin alone.
					gamefield_array[temp_x,temp_y].coin_object.parent = null;
					StartCoroutine(move_coin(gamefield_array[temp_x,temp_y].coin_object.gameObject, gamefield_array[temp_x,temp_y].got_value));
				}
			}	
		}
	}
	
	/// <summary>
	/// True only for a settled tile that is not marked, not deleted and carries no value, freeze or
	/// bomb coin. Only such tiles may receive a new coin.
	/// </summary>
	bool has_tile_no_coins(int x, int y) {
	  return gamefield_array[x,y].is_on_position() && !gamefield_destroy_mask[x, y] && !gamefield_array[x,y].deleted && 
		!gamefield_array[x,y].got_coin &&  !gamefield_array[x,y].got_freeze_coin && !gamefield_array[x,y].got_bomb_coin;
	}
	
	/// <summary>
	/// True when no tile passes has_tile_no_coins, that is, when no cell is free to take a new
	/// coin. It walks the whole board without stopping early.
	/// </summary>
	private bool have_all_tiles_coins() {
		bool result = true;
		for(int temp_x = 0; temp_x < field_x; ++temp_x) 
			for(int temp_y = 0; temp_y < field_y; ++temp_y)
				if(has_tile_no_coins(temp_x,temp_y)) result = false;
					
		return result;
	}
	
	/// <summary>
	/// Places a bomb coin on a random free tile once bad_combo_counter has reached
	/// max_bad_combos_for_bomb. Nothing happens in challenge rooms or when no tile is free.
	/// </summary>
	public void attempt_create_bomb_coin() {
		
		if(have_all_tiles_coins()) return;
		if(map_js.IsChallengeLevel) return;
		
		if(bad_combo_counter >= max_bad_combos_for_bomb) {
			int x = UnityEngine.Random.Range(0, field_x);
			int y = UnityEngine.Random.Range(0, field_y);
		
			// A pick that is not free retries through recursion; the guard above ensures at least
			// one free tile exists, so a retry eventually succeeds.
			if(has_tile_no_coins(x,y)) StartCoroutine(create_bomb_coin(x, y, false));
			else attempt_create_bomb_coin();
		}
	}
	
	/// <summary>
	/// Marks a tile as carrying a bomb coin, locks it with locked_image and attaches the bomb coin
	/// object, which stays hidden for show_coin_delay.
	/// </summary>
	private IEnumerator create_bomb_coin(int x, int y, bool delay) {
	
		if(delay) yield return null;
		
		gamefield_array[x,y].got_bomb_coin = true;
		gamefield_array[x,y].is_locked = true;
		gamefield_array[x,y].lock_me(locked_image);
		
		// The prefab's own position acts as an offset from the tile: a prefab at (0.5, 0.5, -1) on
		// a tile at (3, 4, 0) ends up at (3.5, 4.5, -1).
		gamefield_array[x,y].coin_object = Instantiate(bomb_coin_prefab, bomb_coin_prefab.position, 
			Quaternion.identity) as Transform;
		gamefield_array[x,y].coin_object.transform.position += gamefield_array[x,y].@object.transform.position;
		// Parenting makes the coin follow the stone as it moves.
		gamefield_array[x,y].coin_object.transform.parent = gamefield_array[x,y].@object.transform;
		StartCoroutine(show_coin(gamefield_array[x,y].coin_object.gameObject));
	
	}

   	/// <summary>
   	/// Removes one marked tile once the board has settled. It shows and scores its points, destroys
   	/// the stone, marks the cell deleted for the refill, sends any value coin to the bag and adds
   	/// freeze time for a freeze coin.
   	/// </summary>
   	private IEnumerator destroy_block (int temp_x , int temp_y, float delay)
	{	

		// Cells that are off the board, missing or already deleted are ignored, so a cell reached
		// twice is removed once.
		if(	temp_x < 0 || temp_x > field_x - 1 || temp_y < 0 || temp_y > field_y - 1) { yield break; }
		if(gamefield_array[temp_x,temp_y] == null) yield break;
		if(gamefield_array[temp_x,temp_y].deleted)  yield break;

		// all_stones_in_place is refreshed now rather than at the next tick, and nothing is
		// removed until every stone has settled.
		check_stones_in_place();
		while(!all_stones_in_place) yield return null;

		// points was set by prepare_for_destruction; show_points adds it to the score and to every
		// weapon's charge.
		if(gamefield_array[temp_x,temp_y].points > 0)
			StartCoroutine(show_points((int)gamefield_array[temp_x,temp_y].points, 
				new Vector3 (temp_x, temp_y, 0), gamefield_array[temp_x,temp_y].multiplier,
					gamefield_array[temp_x,temp_y].multiplier_vec));
				
		gamefield_array[temp_x,temp_y].destroy_me(quick_kill);

		// The deleted flag tells move_loose_blocks which cells to refill; clearing the mask keeps
		// later passes from picking the cell again.
		gamefield_array[temp_x,temp_y].deleted = true;
		
		gamefield_destroy_mask[temp_x,temp_y] = false;
		
		//and suck the coins
		if(gamefield_array[temp_x,temp_y].got_coin && gamefield_array[temp_x,temp_y].coin_object) {		
			gamefield_array[temp_x,temp_y].coin_object.parent = null;
			StartCoroutine(move_coin(gamefield_array[temp_x,temp_y].coin_object.gameObject, gamefield_array[temp_x,temp_y].got_value));
		}
		
		// Each destroyed freeze coin adds freeze_coin_add_time seconds of freeze, which do_clock
		// counts down.
		if(gamefield_array[temp_x,temp_y].got_freeze_coin)
			freeze_coin_time += freeze_coin_add_time;
		
		// This trailing wait paces destroy_blocks_set_for_delete when it waits on each block in
		// turn.
		yield return new WaitForSeconds(delay);
		
	}

	/// <summary>
	/// Removes every marked tile in rings of growing rounded distance from land_position, so a
	/// blast spreads outward from the swap or the bomb. It raises all_blocks_deleted when done.
	/// </summary>
	private IEnumerator destroy_blocks_set_for_delete(float delay) {
		
		// move_and_check waits for this flag to become true again.
		all_blocks_deleted = false;

		alter_start_pos_if_fuses();

		// Twelve rings cover an 8 by 8 board: the farthest cell from a corner is about 9.9 away,
		// which rounds to 10.
		for(int r = 0; r < 12; ++r) {
			for(int temp_x = 0; temp_x < field_x; ++temp_x) {
				for(int temp_y = 0; temp_y < field_y; ++temp_y) {
					// A marked cell joins ring r when its distance to land_position rounds to r;
					// from (3, 3), cell (5, 4) is about 2.24 away and falls in ring 2.
					if(Mathf.Round(Vector2.Distance(new Vector2(land_position.x,
						land_position.y), new Vector2(temp_x, temp_y))) == r && 
							gamefield_destroy_mask[temp_x,temp_y]) {
								// The count runs across the whole cascade, and check_match hands
								// the total to create_coins.
								tile_victims_in_this_combo += 1;
							// Quick kills start every removal together; otherwise each block is
							// awaited, including its delay, before the next one starts.
							if(quick_kill) StartCoroutine(destroy_block(temp_x, temp_y, delay));
							else yield return StartCoroutine(destroy_block(temp_x, temp_y, delay));
						}
				}
			}
		}
		
		// The centre returns to (0, 0) after every pass.
		land_position = new Vector2(0,0);
		
		all_blocks_deleted = true;
	}
	
	// if you destroy a bomb coin - destroyed stones will still be on the "fuse" behind the bomb coin
	// the bomb explosion should act as if they had been destroyed from the starting point of the bomb coin
	private void alter_start_pos_if_fuses() {
		
		// Averages the cells of all fuse tiles and clears their flags: fuses at (2, 3) and (4, 3)
		// put land_position at (3, 3). With no fuses, land_position is left unchanged.
		Vector2 fuse_position = new Vector2();
		int fuse_nb = 0;
		
		for(int temp_x = 0; temp_x < field_x; ++temp_x) {
			for(int temp_y = 0; temp_y < field_y; ++temp_y) {
				if(gamefield_array[temp_x,temp_y].got_bomb_fuse) {
					gamefield_array[temp_x,temp_y].got_bomb_fuse = false;
					fuse_nb += 1;
					fuse_position += new Vector2(temp_x, temp_y);
				}			
			}
		}
		if(fuse_nb > 0) land_position = fuse_position / fuse_nb;
	}
   
   	/// <summary>
   	/// For each column, closes the gaps left by deleted tiles by shifting the stones above them
   	/// down, one frame per shift. It then creates one new stone per deleted cell at the top of the
   	/// column, occasionally locking it with a freeze coin.
   	/// </summary>
   	private IEnumerator move_loose_blocks()
	{
		for(int temp_x = 0; temp_x < field_x; ++temp_x) { 
			int empty_tiles = 0;
			int empty_tiles_in_col = 0;
			int deleted_tiles = 0;
			int new_tile = 0;
			int start_empty;
			int pos_y;
			
			// The number of deleted cells is also the number of new stones the refill must create
			// for this column.
			for(pos_y = 0; pos_y < field_y; pos_y++)
				if(gamefield_array[temp_x, pos_y].deleted)
					deleted_tiles +=  1;

			for(start_empty = 0; start_empty < field_y; ++start_empty)
			{
				// deleted_checked marks gap cells already handled, so the scan moves on to the
				// next unhandled gap.
				if(!gamefield_array[temp_x, start_empty].deleted ||
							gamefield_array[temp_x, start_empty].deleted_checked)
					continue;
				
				for(pos_y = start_empty; pos_y < field_y; ++pos_y)
				{
					// Walks up through the gap until it reaches the first stone that is still
					// present.
					if(gamefield_array[temp_x, pos_y].deleted)
					{
						gamefield_array[temp_x, pos_y].deleted_checked = true;
						continue;
					}

					// Shifts the column down by the gap height, pos_y - start_empty, then waits a
					// frame.
					empty_tiles_in_col += move_row_down(temp_x, start_empty, pos_y - start_empty);
					yield return null;

					//start checking after the point we could move the blocks
					if(pos_y + empty_tiles + 1 >= field_y - 1 && gamefield_array[temp_x, pos_y - 1].name == "empty" &&
						gamefield_array[temp_x, pos_y - 1].deleted_checked) 
							empty_tiles += empty_tiles_in_col;
					// This break is unconditional, so each pass of the outer loop shifts for at
					// most one gap.
					break;
				}
					
				// If no stone was found above, pos_y ends at field_y and the rest of the column
				// counts as empty.
				empty_tiles += pos_y - start_empty;
				
				//if the whole field is empty we don't need to check it anymore
				if (empty_tiles == field_y) break; 
			}
			
			// A game over stops the refill for the rest of the board.
			if(game_over) yield break;

			//do lockfreeze
			new_tile = deleted_tiles;
			// Limits each column to one freeze coin per refill.
			bool alreadyFrozen = false;
		
			// Each pass fills row field_y - deleted_tiles while the count runs down, so with three
			// deleted cells in an 8-row column the new stones go to rows 5, 6 and 7 in that order.
			while(deleted_tiles > 0)
			{
		    	int id = (int)Mathf.Floor(UnityEngine.Random.Range(0, game_stones.Length - 0.1f));
		    	
				gamefield_array[temp_x, field_y - deleted_tiles] = new game_stone();
				gamefield_array[temp_x, field_y - deleted_tiles].offset_y = field_y - deleted_tiles;

				// Challenge rooms refill with blank "empty" cells that have no object, so their
				// boards only ever empty out.
				if(!map_js.IsChallengeLevel)
				{		    	
			    
					gamefield_array[temp_x, field_y - deleted_tiles].name = game_stones[id].name;
			    
				    	// new_tile keeps the original count, so new_tile - deleted_tiles runs 0,
				    	// 1, 2 and stacks the new objects one unit apart. When at least field_y -
				    	// 1 cells were deleted they start at field_y, above the board; otherwise
				    	// they start from start_empty.
				    	if(new_tile < field_y - 1)
				    		gamefield_array[temp_x, field_y - deleted_tiles].@object = Instantiate(
				    			game_stones[id].graphic,
				    			new Vector3(temp_x, start_empty + new_tile - deleted_tiles, 0),
				    			Quaternion.identity) as GameObject;
				    	else
				    		gamefield_array[temp_x, field_y - deleted_tiles].@object = Instantiate(
				    			game_stones[id].graphic,
				    			new Vector3(temp_x, field_y + new_tile - deleted_tiles, 0),
				    			Quaternion.identity) as GameObject;
				}
	    		else
	    		{
	    			gamefield_array[temp_x, field_y - deleted_tiles].name = "empty";
	    		}
			    	gamefield_array[temp_x, field_y - deleted_tiles].pos_x = temp_x;
			    	gamefield_array[temp_x, field_y - deleted_tiles].pos_y = field_y - deleted_tiles;
   		    			
   		    	gamefield_array[temp_x, field_y - deleted_tiles].make_move_time(Time.time + 1);

   		    	// only do lockfreeze with 2% chance, only if no freezecoin near and a low time-coin-ratio
   		    	if(UnityEngine.Random.value <= 0.98f || alreadyFrozen || map_js.IsChallengeLevel
   		    		|| UnityEngine.Random.value * 30 <= time_left - (Time.time - start_time) ||
   		    		gamefield_array[temp_x, field_y - deleted_tiles].got_coin) {
			   		deleted_tiles -= 1;
			   		continue;
			   	}
			   		
		    	// The new stone is locked and carries a freeze coin attached like other coins;
		    	// destroying it later adds freeze time.
		    	gamefield_array[temp_x, field_y - deleted_tiles].is_locked = true;
		    	gamefield_array[temp_x, field_y - deleted_tiles].lock_me(locked_image);
		    	
		    	gamefield_array[temp_x, field_y - deleted_tiles].got_freeze_coin = true;
		    	
		    	GameObject coin_object = Instantiate(freeze_coin_prefab.gameObject, freeze_coin_prefab.position, 
					Quaternion.identity) as GameObject;
				coin_object.transform.position += gamefield_array[temp_x, field_y - deleted_tiles].@object.transform.position;
				coin_object.transform.parent = gamefield_array[temp_x, field_y - deleted_tiles].@object.transform;
					alreadyFrozen = true;

		   		deleted_tiles -= 1;
			}
		    
		}
	}

	/// <summary>
	/// At the start of a cascade, when the combo is still 0, the combo begins at start_multi, which
	/// the multiplier weapon sets; a running cascade keeps its value.
	/// </summary>
	private void start_with_corect_multiplier() {
		if(current_combo == 0) current_combo = start_multi;
	}
	
	/// <summary>
	/// One round of the cascade. It waits for the stones to settle and marks runs with match_three.
	/// After a match it raises the combo and hands over to move_and_check, which calls back here.
	/// When nothing matches, it ends the cascade, updates the bad combo count and turns the
	/// destroyed tiles into coins.
	/// </summary>
	private IEnumerator check_match ()
	{
		// Stays true for the whole cascade; input, kill_all_blocks and gameover wait for it to
		// clear.
		gamefield_is_working = true;

		bool found_something = false;
		
		start_with_corect_multiplier();

		while(!all_stones_in_place) yield return null;

		found_something = match_three();
		
		if(found_something == true)
		{
			current_combo += 1;
		
			StartCoroutine(move_and_check(delay_stone_chainexplosion));
		}
		else
		{
			// Reaching here with combo 1 counts as a bad combo, for example a plain move whose
			// first pass matched (0 to 1) and whose next pass found nothing;
			// attempt_create_bomb_coin places a bomb once the count reaches
			// max_bad_combos_for_bomb. Any other value, including 0 for a move that matched
			// nothing, resets the count.
			if(current_combo == 1) { //bad combo used? dirty hack
				bad_combo_counter += 1;
				attempt_create_bomb_coin();
			}
			else bad_combo_counter = 0;
		
			gamefield_is_working = false;
			
			//suck up the coins to count down players coins
			StartCoroutine(create_coins(tile_victims_in_this_combo));
			
			// Cleared only after create_coins has been given the count, ready for the next move.
			current_combo = 0;
			tile_victims_in_this_combo = 0;
		}		
	}
	
    /// <summary>
    /// Marks in the destroy mask every horizontal and vertical run of three or more equal names and
    /// returns whether it found any. Nothing is destroyed here.
    /// </summary>
    private bool match_three() {
    
    	bool did_something = false;
    	
    	for(int temp_x = 0; temp_x < field_x; ++temp_x) { 
			for(int temp_y = 0; temp_y < field_y; ++temp_y) {
				// Cells named "empty" never match, so the blank cells in challenge rooms cannot
				// form runs.
				if(gamefield_array[temp_x,temp_y].name != "empty")
				{
					// A cell whose left and right neighbours share its name is the centre of a run
					// of three.
					if((temp_x-1>=0) && (temp_x+1 < field_x) && 
					    gamefield_array[temp_x-1,temp_y].name == gamefield_array[temp_x,temp_y].name && 
					    gamefield_array[temp_x+1,temp_y].name == gamefield_array[temp_x,temp_y].name)
					{
					    // Only a run's centre gets the multiplier flag, so show_points draws at
					    // most one combo indicator per centre.
					    multiplier_to_tile (temp_x,temp_y);
						prepare_for_destruction (temp_x-1, temp_y);
						prepare_for_destruction (temp_x, temp_y);
						prepare_for_destruction (temp_x+1, temp_y);
						
						bool inRow = true;
						// The mark extends rightward while the names keep matching. A run of four
						// or more is found again from several centres, which changes nothing
						// because the mask holds flags.
						for(int x=temp_x+1;x<field_x;x++)
						{
							if(inRow)
							{
								if(gamefield_array[x,temp_y].name == gamefield_array[temp_x,temp_y].name)
									prepare_for_destruction(x,temp_y);
								else
									inRow = false;
							}
						}
						did_something = true;
					}
				    
				    // Vertical runs are checked independently, so crossing runs such as L and T
				    // shapes are marked in full.
				    if((temp_y-1>=0) && (temp_y+1 < field_y) &&
					    gamefield_array[temp_x,temp_y-1].name == gamefield_array[temp_x,temp_y].name &&
					    gamefield_array[temp_x,temp_y+1].name == gamefield_array[temp_x,temp_y].name)
					{

					    multiplier_to_tile (temp_x,temp_y);
						prepare_for_destruction (temp_x, temp_y-1);
						prepare_for_destruction (temp_x, temp_y);
						prepare_for_destruction (temp_x, temp_y+1);
						
						bool inCol = true;
						for(int y=temp_y+1;y<field_y;y++)
						{
							if(inCol)
							{
								if(gamefield_array[temp_x,y].name == gamefield_array[temp_x,temp_y].name)
									prepare_for_destruction(temp_x,y);
								else
									inCol = false;
							}
						}
					 	did_something = true;
					}
				}
				
			}
		}
		return did_something;
    }
    
    /// <summary>
    /// Removes the marked tiles, waits until that pass reports done, starts the fall and refill,
    /// then after 0.1 seconds starts the next check_match round.
    /// </summary>
    private IEnumerator move_and_check(float delay)
	{
		StartCoroutine(destroy_blocks_set_for_delete(delay));
		
		while(!all_blocks_deleted) yield return null;
	
		// move_loose_blocks is not awaited; check_match waits for all stones to settle before
		// matching.
		StartCoroutine(move_loose_blocks());
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(check_match());
	}
	
	/// <summary>
	/// Marks one cell for removal and sets its points from the current combo. A bomb coin spreads
	/// the mark to its eight neighbours, leaves a fuse for alter_start_pos_if_fuses and plays the
	/// bomb effect. Cells off the board are ignored.
	/// </summary>
	private void prepare_for_destruction(int x, int y) {
	
		
		if(x < 0 || x > field_x - 1 || y < 0 || y > field_y - 1) return;
		
		// Points scale with the combo at marking time. With points_a_block 15, the first pass of a
		// plain move marks at combo 0 for 15 a tile, and the next chain pass at combo 1 for 30.
		gamefield_array[x, y].points = (points_a_block * (current_combo + 1));
		gamefield_destroy_mask[x, y] = true;
		
		if(gamefield_array[x, y].got_bomb_coin) {
		
			// The bomb flag is cleared before recursing, so two adjacent bombs cannot keep marking
			// each other forever.
			gamefield_array[x, y].got_bomb_coin = false;
		
			gamefield_array[x, y].got_bomb_fuse = true;
		
			//left,middle,right must be neighbours
			prepare_for_destruction(x-1, y-1);
			prepare_for_destruction(x, y-1);
			prepare_for_destruction(x+1, y-1);
			
			//top,bottom,right must be neighbours
			prepare_for_destruction(x-1, y+1);
			prepare_for_destruction(x, y+1);
			prepare_for_destruction(x+1, y+1);	
			
			//remaining neighbours are left and right of the bomb tile
			prepare_for_destruction(x-1, y);
			prepare_for_destruction(x+1, y);
			
			bomb_fx(x, y);
		}
	}
	/// <summary>
	/// Places the blast effect on the tile, using the prefab's own position as the offset.
	/// </summary>
	private void bomb_fx(int x, int y) {
		Instantiate(bomb_coin_fx,
			new Vector3(x + bomb_coin_fx.transform.position.x,
				y + bomb_coin_fx.transform.position.y,
				bomb_coin_fx.transform.position.z),
		 	Quaternion.identity);
	}
	
	/// <summary>
	/// Flags the tile so show_points draws the combo indicator offset one unit upward.
	/// </summary>
	private void multiplier_to_tile (int x, int y) {
		gamefield_array[x,y].multiplier = true;
		gamefield_array[x,y].multiplier_vec = new Vector2(0,1);
	}
	
	/// <summary>
	/// Adds the points to the score and, outside challenge rooms, to every weapon's charge, whether
	/// it is unlocked or not. It then shows a points popup and, for run centres during a combo, a
	/// multiplier indicator at the tile for two seconds.
	/// </summary>
	public IEnumerator show_points(int points, Vector3 position, bool multi, Vector2 multi_vec)
	{
		current_score += points;
		do_scores();
		
		if(!map_js.IsChallengeLevel)
		{
			for(int i = 0; i < weapon_array.Length; i += 1)
					weapon_array[i].current_points += points;
		}
	
		// Without stone_score_prefab, only the score and charge change and no popup appears.
		if(!stone_score_prefab)
		{
			yield break;
		}
		
		float wait = Time.time + 2;
		
		Transform tobecopied = null;

		// The popup is chosen by exact multiples of points_a_block; more than ten times reuses
		// points_150, and any other amount shows no popup.
		if(points == points_a_block) 		tobecopied = points_15;
		if(points == points_a_block * 2) 	tobecopied = points_30;
		if(points == points_a_block * 3) 	tobecopied = points_45; 
		if(points == points_a_block * 4) 	tobecopied = points_60;
		if(points == points_a_block * 5) 	tobecopied = points_75;
		if(points == points_a_block * 6) 	tobecopied = points_90;
		if(points == points_a_block * 7) 	tobecopied = points_105;
		if(points == points_a_block * 8) 	tobecopied = points_120;
		if(points == points_a_block * 9) 	tobecopied = points_135;
		if(points == points_a_block * 10) 	tobecopied = points_150;
		if(points > points_a_block * 10) 	tobecopied = points_150;
		
		GameObject temp = null;
		GameObject new_multi_indicator = null;
		Vector3 newpos = new Vector3();
		if(tobecopied) {
			temp = Instantiate(tobecopied.gameObject, tobecopied.transform.position, 
				Quaternion.identity) as GameObject;
			temp.transform.position += position;
			newpos = temp.transform.position;
		}
		
		// The combo indicator appears only on flagged run centres once the combo is above 1.
		if(multi && current_combo > 1) {
		
			Transform multi_indicator = null;
			if(current_combo == 2) multi_indicator = multi_2;
			if(current_combo == 3) multi_indicator = multi_3;
			if(current_combo == 4) multi_indicator = multi_4;
			if(current_combo == 5) multi_indicator = multi_5;
			if(current_combo == 6) multi_indicator = multi_6;
			if(current_combo == 7) multi_indicator = multi_7;
			if(current_combo == 8) multi_indicator = multi_8;
			if(current_combo == 9) multi_indicator = multi_9;
			if(current_combo == 10) multi_indicator = multi_10;
			if(current_combo > 10) multi_indicator = multi_10;
			
			new_multi_indicator = Instantiate(multi_indicator.gameObject, multi_indicator.transform.position + (Vector3)multi_vec, 
				Quaternion.identity) as GameObject;
			new_multi_indicator.transform.position += position;
		}		
		
		while(Time.time < wait) {
			yield return null;
		}
		if (tobecopied) Destroy(temp.gameObject);
		if (new_multi_indicator) Destroy(new_multi_indicator.gameObject);

	}

	/// <summary>
	/// Handles the mouse once per frame. It rebuilds the hover, selection and weapon highlights,
	/// and turns clicks on tiles, weapon buttons, menu buttons, shop items and map buttons into
	/// swaps, weapon use and menu actions. The action depends on the tag of the collider under the
	/// mouse.
	/// </summary>
	private void InputControl()
	{
		// Highlights last one frame: the previous frame's ones are destroyed first and recreated
		// below as needed.
		Destroy(selected_obj);
		Destroy(selected_weapon);
		Destroy(mouse_over_obj);
		
		RaycastHit hit = new RaycastHit();
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		button_name button_clicked_js = null;
		
		// Only the first collider within 100 units under the mouse is considered.
		if (Physics.Raycast(ray, out hit, 100)) 
		{
			// Tile input is taken only while no cascade runs and the game is neither paused nor on
			// the map.
			if(hit.transform.tag == "tile" && !gamefield_is_working && !paused && !on_map)
			{
				if(all_stones_in_place)
				{
					
					if(Input.GetMouseButtonDown(0)) {
			
						// Tiles sit on whole grid positions, so rounding the hit position gives
						// the cell; locked cells cannot be picked.
						if(!gamefield_array[(int)Mathf.Round(hit.transform.position.x),
							(int)Mathf.Round(hit.transform.position.y)].is_locked &&
								!gamefield_is_working) {
							
					    	// On a first click, current_weapon 0 selects a tile, 1 slices, 2 fires
					    	// meteors, 3 picks the colour to copy and 4 fires the supernova.
					    	if(selected == Vector2.one * -1) {
						    	if(current_weapon == 0) // normal selection
						    		selected = new Vector2(Mathf.Round(hit.transform.position.x), 
								    	Mathf.Round(hit.transform.position.y));
								    	
							  	else if (current_weapon == 1) // weapon slice
								  		StartCoroutine(weapon_x_slice((int)Mathf.Round(hit.transform.position.x), 
								    	(int)Mathf.Round(hit.transform.position.y)));
						    	else if (current_weapon == 2) //weapon meteor
						     		StartCoroutine(weapon_meteor((int)Mathf.Round(hit.transform.position.x),
						     			(int)Mathf.Round(hit.transform.position.y)));
						     	else if(current_weapon == 3) //weapon color swap
						     		selected = new Vector2(Mathf.Round(hit.transform.position.x), 
									    	Mathf.Round(hit.transform.position.y));
									    	
								else if(current_weapon == 4)
										StartCoroutine(weapon_supernova((int)Mathf.Round(hit.transform.position.x), 
											(int)Mathf.Round(hit.transform.position.y)));
								
						    	// The colour swap stays armed for the second click; every other
						    	// weapon returns to normal selection.
						    	if(current_weapon != 3)	current_weapon = 0;
				    		}
				    		else
				    		{
				    			// A second click either swaps with the selected tile or, with the
				    			// colour swap armed, turns every stone of the clicked colour into
				    			// the first-picked colour.
				    			if(current_weapon != 3)
									switch_stone (selected, new Vector2(Mathf.Round(hit.transform.position.x),
											Mathf.Round(hit.transform.position.y)));
								else {
									if(selected.x != Mathf.Round(hit.transform.position.x) ||
										selected.y != Mathf.Round(hit.transform.position.y))
									{
										StartCoroutine(color_swap(gamefield_array[(int)Mathf.Round(hit.transform.position.x),
											(int)Mathf.Round(hit.transform.position.y)].name,
											gamefield_array[(int)selected.x,(int)selected.y].name));
									}
								}
								deselect_weapon();
							}
						}
					}
							
					// Releasing over a different unlocked tile after a press makes the drag act as
					// a swap.
					if(Input.GetMouseButtonUp(0)) {
							
						if(selected != new Vector2(Mathf.Round(hit.transform.position.x),
							Mathf.Round(hit.transform.position.y)) && selected != Vector2.one * -1)
						if(!gamefield_array[(int)Mathf.Round(hit.transform.position.x), 
							(int)Mathf.Round(hit.transform.position.y)].is_locked) {
							if(current_weapon != 3) {
								switch_stone (selected, new Vector2(Mathf.Round(hit.transform.position.x),
									Mathf.Round(hit.transform.position.y)));
									selected = Vector2.one * -1;
								
							}
							else if(selected.x != Mathf.Round(hit.transform.position.x) ||
										selected.y != Mathf.Round(hit.transform.position.y))
							{
								
								StartCoroutine(color_swap(gamefield_array[(int)Mathf.Round(hit.transform.position.x),
									(int)Mathf.Round(hit.transform.position.y)].name,
									gamefield_array[(int)selected.x,(int)selected.y].name));
								selected = Vector2.one * -1;
								current_weapon = 0;
							}
						}
					}
					
					// A locked tile under the mouse gets the negative highlight.
					if(all_stones_in_place && !gamefield_is_working) {
						if(gamefield_array[(int)Mathf.Round(hit.transform.position.x), 
							(int)Mathf.Round(hit.transform.position.y)].is_locked) mouse_over_obj = 
			    			Instantiate(highlight_negative_tile, new Vector3(Mathf.Round(hit.transform.position.x),
			    			Mathf.Round(hit.transform.position.y), 
			    			0),
			    			Quaternion.identity) as GameObject;
			    		else mouse_over_obj = 
			    			Instantiate(highlight_mouse_over, new Vector3(Mathf.Round(hit.transform.position.x),
			    			Mathf.Round(hit.transform.position.y), 
			    			0),
			    			Quaternion.identity) as GameObject;
					}
				}
				else
					selected = Vector2.one * -1;
				
				if(selected != Vector2.one * -1 && all_stones_in_place  && !gamefield_is_working) {
					selected_obj = Instantiate(highlight_selected_tile, new Vector3(selected.x, selected.y, 0),
		    			Quaternion.identity) as GameObject;
				}
			}

			// Weapon buttons get the positive highlight when the weapon is ready; a click passes
			// the button's number to weapon_clicked.
			if(hit.transform.tag == "weapon") {
				if(weapon_array[((button_name)
					hit.transform.GetComponent(typeof(button_name))).number].is_ready == 1)
					mouse_over_obj = Instantiate(highlight_mouse_over, 
							new Vector3(hit.transform.position.x -0.01f,
							hit.transform.position.y - 0.01f,
							-2.9f),
			    			Quaternion.identity) as GameObject;
				else
				mouse_over_obj = Instantiate(highlight_negative_tile, 
							new Vector3(hit.transform.position.x -0.01f,
							hit.transform.position.y - 0.01f,
							-2.9f),
			    			Quaternion.identity) as GameObject;

				if(Input.GetMouseButtonDown(0)) weapon_clicked(((button_name)hit.transform.GetComponent(typeof(button_name))).number);
				
			}
			
			else if(hit.transform.tag == "menu_button") {
				
				// Menu buttons play the click effect and their animation, then act on the type
				// string of their button_name. The yes and no buttons only set flags, which
				// gameover, open_reset and menu_quit_game wait on.
				if(Input.GetMouseButtonDown(0)) {
					Instantiate(fx_click_button, hit.transform.position, Quaternion.identity);
					hit.transform.animation.Play();
				
					button_clicked_js = (button_name)hit.transform.GetComponent(typeof(button_name));
					
					if(button_clicked_js.type == "menu") StartCoroutine(open_menu());
					else if(button_clicked_js.type == "resume") {
						menu_resume();
						Debug.Log("resume");
					}
					else if(button_clicked_js.type == "return_to_map") menu_return_to_map();
					else if(button_clicked_js.type == "quit") StartCoroutine(menu_quit_game());
					else if(button_clicked_js.type == "yes") {
						yes_pressed = true;
					}
					else if(button_clicked_js.type == "no") {
						no_pressed = true;
					}
					else if(button_clicked_js.type == "music") {
						toggle_music();
					}
					else if(button_clicked_js.type == "sound") {
						toggle_sound();
					}
					else if(button_clicked_js.type == "animation") {
						toggle_animation();
					}
					else if(button_clicked_js.type == "skiptutorial") {
						StartCoroutine(skip_tutorial());
					}
					else if(button_clicked_js.type == "ese") {
						// Each link button logs a metric and opens a web page.
						UnityEngine.Debug.Log("should open ese website now");
						metrics.LogCustomMetric("WebLink", "Links");
						Application.OpenURL("http://www.studio.example");
					}
					else if(button_clicked_js.type == "facebook") {
						UnityEngine.Debug.Log("should open facebook now");
						metrics.LogCustomMetric("FacebookLink", "Links");
						Application.OpenURL("http://www.facebook.com/examplegame");
					}
					else if(button_clicked_js.type == "twitter") {
						UnityEngine.Debug.Log("should open twitter now");
						metrics.LogCustomMetric("TwitterLink", "Links");
						Application.OpenURL("http://twitter.com/#!/examplegame");
					}
					else if(button_clicked_js.type == "buynow") {
						UnityEngine.Debug.Log("should choose your platforms store now for realz");
						choose_store_for_platform();
						metrics.LogCustomMetric("BuyButtonLink", "Links");
					}
				}
			}
				
								
			else if(hit.transform.tag == "shopitem") {
				if(Input.GetMouseButtonDown(0)) {
					shop_item temp = (shop_item)hit.transform.GetComponent(typeof(shop_item));
					shop_js.clicked(temp);
				}
			}
			else if(hit.transform.tag == "shopexit") {
				
				if(Input.GetMouseButtonDown(0)) {
					Instantiate(fx_click_button, hit.transform.position, Quaternion.identity);
					hit.transform.animation.Play();
					
					shop_js.exit();
				}
			}
			else if(hit.transform.tag == "map"){
				// Map buttons go to map_js.lvl_click; map_ready starts map_js.start_place as a
				// coroutine on map_js itself.
				if(Input.GetMouseButtonDown(0)) {
					Instantiate(fx_click_button, hit.transform.position, Quaternion.identity);
					hit.transform.animation.Play();
				
					button_clicked_js = (button_name)hit.transform.GetComponent(typeof(button_name));
					
					if(button_clicked_js.type == "newlvl") map_js.lvl_click(button_clicked_js.type, 
									button_clicked_js.number, hit.transform.gameObject, false);
					else if(button_clicked_js.type == "worldmap") map_js.lvl_click(button_clicked_js.type, 
									button_clicked_js.number, hit.transform.gameObject, false);
					else if(button_clicked_js.type == "shop") map_js.lvl_click(button_clicked_js.type, 0,
									hit.transform.gameObject, false);
					else if(button_clicked_js.type == "reset") map_js.lvl_click(button_clicked_js.type,
									0, hit.transform.gameObject, false);
					else if(button_clicked_js.type == "map_ready") map_js.StartCoroutine(map_js.start_place());
				}
			
			}
			else if(hit.transform.tag == "choose") {
			
				if(Input.GetMouseButtonDown(0)) {
					 weapon_item tempWeapon = (weapon_item)hit.transform.GetComponent(typeof(weapon_item));
					 choose_weapon_js.clicked(tempWeapon);
				}
				
			}
			
			
		}
	
		// A right click anywhere drops the armed weapon and the selection.
		if(Input.GetMouseButtonDown(1)) {
			deselect_weapon();
		}
		
		// The armed weapon's button is highlighted; current_weapon n refers to weapon_array[n -
		// 1].
		if(current_weapon != 0) 
			selected_weapon = Instantiate(highlight_selected_tile, 
				weapon_array[current_weapon - 1].
				    	@object.transform.position - new Vector3(0.02f, 0.02f, 0), 
				    	Quaternion.identity) as GameObject;
	}

	/// <summary>
	/// Starts the level picked on the map. A normal level tops up the clock, sets the score target,
	/// picks a background, builds a premade board and shows the level message. A challenge room
	/// stops the multiplier, hides the coin bag and builds its room. Level 49 builds a premade
	/// board as a normal level, which generate_gamefield decorates with credits.
	/// </summary>
	public IEnumerator start_new_lvl() {
		
		paused = false;
		game_over = false;
	
		current_level = map_js.current_selected_place;

		if(!map_js.IsChallengeLevel) metrics.LogLevelCounterMetric("StartNormalLvl", current_level);
		else metrics.LogLevelCounterMetric("StartChallengeLvl", current_level);
		
		if(current_level != 49){
			if(!map_js.IsChallengeLevel)
			{
				// Tops the clock up to 150 seconds remaining: with 40 seconds left, 150 + (elapsed
				// - time_left) is 150 - 40 = 110 seconds added; with more than 150 left, nothing
				// is added.
				if(Mathf.Abs(Time.time - start_time - time_left) <= 150)
					StartCoroutine(addto_time(150 + (Time.time - start_time - time_left)));
				// The target is the current score plus this level's step from next_level_scores.
				next_lvl_score = current_score + next_level_scores[current_level];
				change_background(current_level);
				
				// Waits one frame before building the board.
				yield return null;
				generate_gamefield(8, 8, true, -1);
				normal_level_message();
			}
			else
			{
				// Challenge rooms use background floor(level * 2.8); room 5 uses background 14.
				change_background(Mathf.FloorToInt(current_level * 2.8f));
				multiplier_is_over();
				coin_bag.active = false;
				next_level_score_challenge.active = true;
				// The room layout is challenge_rooms at the selected map place.
				generate_gamefield(8, 8, true, map_js.current_selected_place);
				show_challenge_message();
			}
		}
		else {
			map_js.IsChallengeLevel = false;
			
			next_lvl_score = current_score + next_level_scores[current_level];
			change_background(current_level);
			
			yield return null;
			generate_gamefield(8, 8, true, -1);
		}
		
		hint_js.handle_new_weapons_highlight();
	
	}

	public void FixedUpdate()
	{
		// Coins, weapons and the clock run every fixed tick, even on the map; scores only run on
		// the board. On the map the board reads as not settled, so no coins game over starts there.
		do_coin_bag();
		do_weapons();
		
		do_clock();
		
		if(!on_map){
			do_scores();
		}
		// Refreshes all_stones_in_place, which most coroutines here poll.
		check_stones_in_place();
	}

	/// <summary>
	/// Mouse button down and up states last only one frame, so input is read here every frame
	/// rather than in FixedUpdate.
	/// </summary>
	public void Update() {

		if(Input.GetButtonDown("menu")) {
			if(menu_open) StartCoroutine(close_menu());
			else  StartCoroutine(open_menu());
		}
		
		InputControl();
	} 
	
	/// <summary>
	/// Sets all_stones_in_place to true only when every cell holds a stone that reports being at
	/// its cell; on the map it is always false.
	/// </summary>
	private void check_stones_in_place()
	{
		all_stones_in_place = true;
		
		if(!on_map){
		
			// Before the first board exists both sizes are 0, and the result stays true.
			if(field_x + field_y != 0)
			for(int i=0;i<field_y;++i)
			{
				for(int j=0;j<field_x;++j)
				{
					if(gamefield_array[j,i] != null) {
						
						// calc_pos is given the cell the stone occupies; a stone away from its
						// cell, or a cell with no stone, makes the result false.
						gamefield_array[j,i].calc_pos(j, i);
						if(!gamefield_array[j,i].is_on_position())
							all_stones_in_place = false;
					}
					else all_stones_in_place = false;
				}
			}
		}
		else
			all_stones_in_place = false;
	}


	private void change_background(int id) {
		// current_level_background needs an entry for every id passed here.
		background_plane.renderer.material.mainTexture = current_level_background[id];
	}
	
	/// <summary>
	/// Switches to the level map: it blocks the board, waits delay seconds, drops any armed weapon,
	/// runs open_map_begin (which saves) and asks map_js to show the map.
	/// </summary>
	public IEnumerator open_the_map (float delay) {

		// Setting on_map first stops the clock, blocks tile input and makes check_stones_in_place
		// report false.
		on_map = true;
		
		bad_combo_counter = 0;
		
		yield return new WaitForSeconds(delay);
		
		deselect_weapon();

		StartCoroutine(open_map_begin());
		
		// With a non-zero delay, the map waits one more second for the transition.
		if(delay != 0) yield return new WaitForSeconds(1);
		map_js.StartCoroutine(map_js.show_map());
	}
		
	/// <summary>
	/// Like open_the_map but shows the world map after a full transition; it does not reset the bad
	/// combo count.
	/// </summary>
	private IEnumerator open_the_world_map(float delay) {
		on_map = true;
		yield return new WaitForSeconds(delay);
		
		Debug.Log("gamfield open  world map");
		
		showTransAnim("full");
		StartCoroutine(open_map_begin());
		
		map_js.StartCoroutine(map_js.show_world_map());
		
	}
	private void deselect_weapon () {
		current_weapon = 0;
		selected = Vector2.one * -1;
	}

	
	/// <summary>
	/// Activates the map object and plays the transition: the short opening one on the first call
	/// after Start, otherwise the full one followed by a one second wait. Every call ends with a
	/// save.
	/// </summary>
	private IEnumerator open_map_begin() {
		
		map_js.gameObject.active = true;
		
		if(!open_now) {
			showTransAnim("full");
			yield return new WaitForSeconds(1);
		}
		else {
			yield return null;
			showTransAnim("opening");
		}

		open_now = false;
		save_game();
	}
	
	/// <summary>
	/// Shows the transition renderer, plays the named animation and hides the renderer again once
	/// the animation ends.
	/// </summary>
	public void showTransAnim(string anim) {
		trans_effect_renderer.enabled = true;
		trans_effect.animation.Play(anim);	
		StartCoroutine(invis_renderer(trans_effect.animation, trans_effect_renderer));
	}
	
	/// <summary>
	/// Polls until the animation stops, then disables the renderer.
	/// </summary>
	private IEnumerator invis_renderer(Animation ani, Renderer render) {
	
		while(ani.isPlaying) yield return null;
		
		render.enabled = false;
	}
	
	/// <summary>
	/// Clamps and displays the score, updates the progress bar and ends levels. Normal levels
	/// complete once the score passes the target; challenge rooms are won by emptying the board and
	/// lost when the move runs out. It does nothing after a game over.
	/// </summary>
	private void do_scores()
	{
		if(game_over) return;
		
		// The cap keeps the score below the int maximum of 2,147,483,647 and at most ten digits
		// long for update_score_gfx.
		current_score = Mathf.Clamp(current_score, 0, 2100000000);
		
		TextMesh next_lvl_textmesh = null;
		if(next_level_score) next_lvl_textmesh = next_level_score.GetComponent(typeof(TextMesh)) as TextMesh;

 		if(current_level != 49) 
 		{
			// Shows the points still needed, never below 0.
			if(next_lvl_textmesh) next_lvl_textmesh.text = "" + 
				Mathf.Max(next_lvl_score - current_score, 0);
			
			if(!map_js.IsChallengeLevel)
			{
				// Progress is the share of this level's step already earned: with a step of 1000,
				// a target of 5000 and a score of 4400, 600 are still needed, giving |1000 - 600|
				// / 1000 = 0.4.
				float progress_done = Mathf.Min(Mathf.Abs((float)next_level_scores[current_level] -
					((float)next_lvl_score - (float)current_score))
					/ next_level_scores[current_level], 1);
			
				Vector3 temp_transform;
				temp_transform = progress_bar.transform.localScale;
				temp_transform.x = progress_done;
				progress_bar.transform.localScale = temp_transform;
				
				// The level completes once the score passes the target, unless this is the last
				// entry of next_level_scores or a cascade, pause, map or weapon is in progress.
				// NormalLevelCompleted sets on_map before StartCoroutine returns, so later ticks
				// do not start it again.
				if(current_score > next_lvl_score && current_level < next_level_scores.Length - 1 
					&& current_combo == 0 && !paused && !on_map  && !weapon_active) 
						StartCoroutine(NormalLevelCompleted());
			}
			else
			{
				Vector3 temp_transform;
				
				temp_transform = progress_bar.transform.localScale;
				temp_transform.x = 0;
				progress_bar.transform.localScale = temp_transform;
			
				// Challenge rooms are judged only while the board is idle and settled: a board
				// with no named, undeleted stone left is won; otherwise a spent move ends the
				// game.
				if(!gamefield_is_working && all_stones_in_place)
				{
					all_empty = true;
				
					for(int y=0;y<field_y;y++)
					{
						for(int x=0;x<field_x;x++)
						{
						    if(gamefield_array[x,y].name != "empty" && 
						    	!gamefield_array[x,y].deleted)
						    {
						    	all_empty = false;
						    	break;
						    }
						}
					}
					
					if(all_empty)
					{
						metrics.LogLevelCounterMetric("ChallengeWin", current_level);
						StartCoroutine(ChallengeLevelCompleted());
					}
					else if(challenge_room_moves_left < 1)
					{
						metrics.LogLevelCounterMetric("ChallengeDeath", current_level);
						StartCoroutine(gameover("coins", false));
					}
				}
			}
		}
		else next_lvl_textmesh.text = "";
		update_score_gfx();
	}
	
	/// <summary>
	/// Finishes a normal level: it collects the board's coins, guarantees at least 3 coins, clears
	/// the board, advances the level and its target, records max_level, adds 90 seconds and returns
	/// to the map.
	/// </summary>
	private IEnumerator NormalLevelCompleted() {
		
		suck_all_coins_from_field();
		if(coins < 3) {
			Debug.Log("you will die next round you better take these coins:");
			coins = 3;
		}
		LevelCompleted();
		// The level counter moves on before the new target is computed, so the target uses the
		// next level's step.
		current_level += 1;
		next_lvl_score = current_score + next_level_scores[current_level];
		
		if(current_level > max_level) max_level = current_level;
		
		// addto_time adds half a second per frame, so 90 seconds take 180 frames.
		StartCoroutine(addto_time(90));
		
		bool DEMO = false;
		if(DEMO && current_level >= 3){
			
			metrics.LogCustomMetric("DemoCompleted");
			
			Debug.Log("Demo is over. Please buy full game if you liked it");
			
			yield return new WaitForSeconds(2);
			
			trans_effect_renderer.enabled = true;
		trans_effect.animation.Play("full");
			
			yield return new WaitForSeconds(1);
			demo_screen.SetActiveRecursively(true);
			
		}
		else LevelCompletedEnd();
	}
	
	private void choose_store_for_platform() {
		Application.OpenURL("http://www.game.example");
	}
	
	/// <summary>
	/// Finishes a challenge room. The first win of a room while at most five weapons are unlocked
	/// opens the weapon choice screen after a full transition; any other win returns to the map.
	/// The room is recorded as completed either way.
	/// </summary>
	private IEnumerator ChallengeLevelCompleted() {

		LevelCompleted();
		
		if(challenges_completed[current_level] == 0 && count_weapons() <= 5) {

			trans_effect_renderer.enabled = true;
			trans_effect.animation.Play("full");
			
			yield return new WaitForSeconds(1);
			
			choose_weapon_js.open_weaponscreen();	
			map_js.IsChallengeLevel = false;		
			map_js.IsBootyRoom = true;
			
		}
		else {
			LevelCompletedEnd();
		}
				
		// On the weapon choice path this is recorded after the one second wait.
		challenges_completed[current_level] = 1;
	}
	
	/// <summary>
	/// Plays a random level-up animation, moves the game onto the map, resets the combo and tile
	/// count, closes any hint and marks the whole board for removal.
	/// </summary>
	private void LevelCompleted() {
	
		if(level_up_object) {
			Instantiate(fx_level_up);
			level_up_object_renderer.enabled = true;
			
			// The int overload of Random.Range excludes its upper bound, so every animation name
			// can be picked and none is out of range.
			level_up_object.animation.Play(level_up_ani_names[(int)Mathf.Floor(UnityEngine.Random.Range(0, level_up_ani_names.Length))]);
			
			StartCoroutine(invis_renderer(level_up_object.animation, level_up_object_renderer));
		}
	
		on_map = true;	//first of all - they are on the map now - yea
		dont_generate = true;	//dont make new cpuobjects while everything gets killed
		
		current_combo = 0;
		
		tile_victims_in_this_combo = 0;
		
		hint_js.close_hint(0);
		
		StartCoroutine(kill_all_blocks(false));
	}
	
	private void LevelCompletedEnd() {
	
		// The number on the current world's eighth level button marks where the next world starts.
		// Reaching it opens the world map, otherwise the level map, both after three seconds.
		button_name temp_js = (button_name)map_js.worlds[map_js.worldNb].levels[7].level_gameObject.GetComponent(typeof(button_name));
		int next_world = temp_js.number;
		
		if(current_level >= next_world)
		{
			StartCoroutine(open_the_world_map(3));
		}
		else StartCoroutine(open_the_map(3));
	}

/// <summary>
/// Shows the score with twelve digit slots, each made of ten objects for the digits 0 to 9. It
/// hides every object, then for each digit of the score enables the object matching that digit in
/// its slot.
/// </summary>
void update_score_gfx()
	{
		String score = current_score + "";
		
		for(int y = 1; y < 13; ++y)
		{
			if(y == 1) {
				for(int x = 0; x < 10; ++x)
					score_number12[x].renderer.enabled = false;
			}
			if(y == 2) {
				for(int x = 0; x < 10; ++x)
					score_number11[x].renderer.enabled = false;
			}
			
			if(y == 3) {
				for(int x = 0; x < 10; ++x)
					score_number10[x].renderer.enabled = false;
			}
			
			if(y == 4) {
				for(int x = 0; x < 10; ++x)
					score_number9[x].renderer.enabled = false;
			}
			
			if(y == 5) {
				for(int x = 0; x < 10; ++x)
					score_number8[x].renderer.enabled = false;
			}
			
			if(y == 6) {
				for(int x = 0; x < 10; ++x)
					score_number7[x].renderer.enabled = false;
			}
			
			if(y == 7) {
				for(int x = 0; x < 10; ++x)
					score_number6[x].renderer.enabled = false;
			}
			
			if(y == 8) {
				for(int x = 0; x < 10; ++x)
					score_number5[x].renderer.enabled = false;
			}
			
			if(y == 9) {
				for(int x = 0; x < 10; ++x)
					score_number4[x].renderer.enabled = false;
			}
			
			if(y == 10) {
				for(int x = 0; x < 10; ++x)
					score_number3[x].renderer.enabled = false;
			}
			
			if(y == 11) {
				for(int x = 0; x < 10; ++x)
					score_number2[x].renderer.enabled = false;
			}	
			
			if(y == 12) {
				for(int x = 0; x < 10; ++x)
					score_number1[x].renderer.enabled = false;
			}
			
			// A score of n digits fills slots 13 - n to 12. For 4821, slot 9 takes index 9 - 13 +
			// 4 = 0, the "4", and lights score_number4[4]; slot 12 lights score_number1[1].
			if(y > Mathf.Abs(score.Length - 12)) {
				String temp_string = score.Substring((y - 13 + score.Length)  ,1);
				
				if(y == 12) score_number1[int.Parse(temp_string)].renderer.enabled = true;
				if(y == 11) score_number2[int.Parse(temp_string)].renderer.enabled = true;
				if(y == 10) score_number3[int.Parse(temp_string)].renderer.enabled = true;
				if(y == 9) score_number4[int.Parse(temp_string)].renderer.enabled = true;
				if(y == 8) score_number5[int.Parse(temp_string)].renderer.enabled = true;
				if(y == 7) score_number6[int.Parse(temp_string)].renderer.enabled = true;
				if(y == 6) score_number7[int.Parse(temp_string)].renderer.enabled = true;
				if(y == 5) score_number8[int.Parse(temp_string)].renderer.enabled = true;
				if(y == 4) score_number9[int.Parse(temp_string)].renderer.enabled = true;
				if(y == 3) score_number10[int.Parse(temp_string)].renderer.enabled = true;
				if(y == 2) score_number11[int.Parse(temp_string)].renderer.enabled = true;
				if(y == 1) score_number12[int.Parse(temp_string)].renderer.enabled = true;
			}
		}
	}

	/// <summary>
	/// Clamps coins to 0 to 100 and shows the matching bag texture. It ends the game when the bag
	/// stays empty and plays a warning when the count drops to 9.
	/// </summary>
	public void do_coin_bag()
	{
		coins = Mathf.Clamp(coins, 0, 100);

		// coin_bag_tex is indexed by coin count, so it needs 101 textures for 0 to 100; the
		// texture is reapplied only when the count changed since the last tick.
		if(coin_bag && temp_coins != coins)
			coin_bag.renderer.material.mainTexture = coin_bag_tex[Mathf.Clamp(coins, 0, 100)];

		// An empty bag ends the game only after more than 10 ticks in a row with no coin in flight
		// and a settled, idle board; any other tick resets the wait.
		if(coins == 0 && coin_moving == 0 && !gamefield_is_working && all_stones_in_place) {
			coin_wait += 1;
			if(!game_over && coin_wait > 10) {
				metrics.LogLevelCounterMetric("LevelDeathCoins", current_level);
				StartCoroutine(gameover("coins", false));
			}
		}
		else coin_wait = 0;
		
		// The warning plays once, when the count goes from 10 to 9 between two ticks.
		if(coins == 9 && temp_coins == 10) {
			Instantiate(fx_low_on_coins, coin_bag.transform.position, Quaternion.identity);
			
		}
		
		temp_coins = coins;
	}

	
	/// <summary>
	/// Adds time_add seconds to the clock in half-second steps, one per frame, keeping the clock
	/// frozen meanwhile and until the board has settled.
	/// </summary>
	private IEnumerator addto_time(float time_add) {	
	
		freeze_time = true;
	
		float temp_i = time_add;
		while(temp_i > 0) {
			freeze_time = true;
			time_left += 0.5f;
			yield return null;
			temp_i -= 0.5f;	
		}
		
		while(!all_stones_in_place) yield return null;
			
		freeze_time = false;
	}
	
	/// <summary>
	/// Runs the level clock each tick. Remaining time R is time_left - (Time.time - start_time),
	/// and growing time_left holds R still. Once a second it updates the freeze graphics, the hands
	/// and digital display, switches to the red clock near the end and starts the time game over.
	/// </summary>
	private void do_clock()
	{
		// Adding each tick's delta to time_left keeps R still while frozen, paused, under a freeze
		// coin, on the map, in a challenge room or on level 49.
		if(freeze_time || paused || freeze_coin_time > 0 || on_map || map_js.IsChallengeLevel || current_level == 49) time_left += Time.deltaTime;
		
		// The rest runs once a second, or every tick while freeze_time is set.
		if(Time.time < temp_time + 1 && !freeze_time) return;
		temp_time = Time.time;

		if(freeze_coin_time > 0 && !freezer_graphic.animation.IsPlaying("zoom_in") && !map_js.IsChallengeLevel) {
			freezer_graphic.active = true;
			freezer_graphic.animation.Play("zoom_in", PlayMode.StopAll);
			Instantiate(clock_freeze_effect, freezer_graphic.transform.position, Quaternion.identity);
		}
		if(freeze_coin_time <= 0 && freezer_graphic.active) {
			freezer_graphic.active = false;
			Instantiate(clock_melt_effect, freezer_graphic.transform.position, Quaternion.identity);
		}
		if(freeze_coin_time <= 0 && !freezer_graphic.animation.isPlaying) freezer_graphic.active = false;
		
		// freeze_coin_time counts whole seconds, one per pass of this once-a-second block.
		if(freeze_coin_time > 0 && !paused && !freeze_time && !on_map) freeze_coin_time -= 1;
		
		//Display time_left
		minutes_left = (int)((Mathf.Floor(((Time.time - start_time) - time_left) / 60) + 1) * -1);
		seconds_left = (int)Mathf.Abs(((Time.time - start_time) - time_left) % 60);

		TextMesh clock_digital_text = null;
		
		// The face only updates while time remains or the clock is frozen.
		if(Mathf.Round(time_left - (Time.time - start_time)) >= 0 || freeze_time) {
			
			if(clock_seconds) {
				// The second hand turns (R / 60 - 1) * 360 degrees; R = 125 gives 390, the same as
				// 30.
				float temp_angle = (((Time.time - start_time) - time_left) / 60 + 1) * -360;
				Vector3 temp_rotation = clock_seconds.transform.eulerAngles;
				
				temp_rotation.z = temp_angle;
				
				clock_seconds.transform.eulerAngles = temp_rotation;
			}
			
			if(clock_minutes) {
				// The minute hand turns R / 10 degrees; R = 125 gives 12.5.
				float temp_angle = ((Time.time - start_time) - time_left) / 3600 * -360;
				Vector3 temp_rotation = clock_minutes.transform.eulerAngles;
				
				temp_rotation.z = temp_angle;
				
				clock_minutes.transform.eulerAngles = temp_rotation;
			}

			if(clock_seconds_red) {
				float temp_angle = (((Time.time - start_time) - time_left) / 60 + 1) * -360;
				Vector3 temp_rotation = clock_seconds_red.transform.eulerAngles;
				
				temp_rotation.z = temp_angle;
				
				clock_seconds_red.transform.eulerAngles = temp_rotation;
			}
			
			if(clock_minutes_red) {
				float temp_angle = ((Time.time - start_time) - time_left) / 3600 * -360;
				Vector3 temp_rotation = clock_minutes_red.transform.eulerAngles;
				
				temp_rotation.z = temp_angle;
				
				clock_minutes_red.transform.eulerAngles = temp_rotation;
			}
			
			if(clock_digital) {
				clock_digital_text = clock_digital.GetComponent(typeof(TextMesh)) as TextMesh;
				
				minutes_left = Mathf.Max(0, minutes_left);
				if(minutes_left < 10) clock_digital_text.text = "0" + minutes_left;
				else clock_digital_text.text = "" + minutes_left;
				
				if(seconds_left < 10) clock_digital_text.text += " 0" + seconds_left;
				else clock_digital_text.text += "  " + seconds_left;
			}
		}
		
	if(!map_js.IsChallengeLevel && current_level != 49) {
		if(clock_digital_text) clock_digital_text.renderer.enabled = true;
			
		// Below red_seconds_left the red clock parts replace the normal ones; the warning effect
		// plays only at the switch, while the red face is still inactive.
		if(time_left - (Time.time - start_time) < red_seconds_left) {
			if(!clock_object_red.active) {
				if(clock_object_red) clock_object_red.active = true;
				if(clock_object) clock_object.active = false;
				
				if(clock_seconds_red) clock_seconds_red.active = true;
				if(clock_seconds) clock_seconds.active = false;
				
				if(clock_minutes_red) clock_minutes_red.active = true;
				if(clock_minutes) clock_minutes.active = false;
				
				Instantiate(fx_running_out_of_time, clock_object_red.transform.position, Quaternion.identity);
			}
		}
		else
		{
			if(clock_object_red) clock_object_red.active = false;
			if(clock_object) clock_object.active = true;
			
			if(clock_seconds_red) clock_seconds_red.active = false;
			if(clock_seconds) clock_seconds.active = true;
			
			if(clock_minutes_red) clock_minutes_red.active = false;
			if(clock_minutes) clock_minutes.active = true;
		}
			
		// Time runs out only between cascades: combo 0, a settled board and no freeze.
		if(time_left - (Time.time - start_time) <= 0 && current_combo == 0 && all_stones_in_place && !freeze_time
			&& !game_over) {
				metrics.LogLevelCounterMetric("LevelDeathTime", current_level);
				StartCoroutine(gameover("time", false));
		}
	}
	else {
		// Challenge rooms and level 49 hide every clock part.
		if(clock_digital_text) clock_digital_text.renderer.enabled = false;
		clock_seconds_red.active = false;
		clock_minutes_red.active = false;
		clock_minutes.active = false;
		clock_seconds.active = false;
		clock_object.active = false;
		clock_object_red.active = false;
		freezer_graphic.active = false;
	}
	}

	/// <summary>
	/// Turns the number of tiles destroyed in a cascade into value coins placed on random free
	/// tiles. It waits for the move hold and the board to settle first, and places none in
	/// challenge rooms.
	/// </summary>
	private IEnumerator create_coins(int tiles_busted) {
	
		while(Time.time < next_possible_cpumove) yield return null;

		while(!all_stones_in_place) yield return null;
		
		if(map_js.IsChallengeLevel) yield break;
		
		float coin = 0;
		
		// first_coin tiles earn the first coin and every further for_every_other tiles one more;
		// with first_coin 3 and for_every_other 2, 14 tiles give 1 + Floor(11 / 2) = 6 coins.
		if(tiles_busted >= first_coin) {
			coin = 1;
			tiles_busted -= first_coin;
		}
		else yield break;
			
		int coin_of_value_ten = 0;
		int coin_of_value_five = 0;
		int coin_of_value_two = 0;
		int coin_of_value_one = 0;
	
		if(tiles_busted >= for_every_other)
			coin += Mathf.Floor(tiles_busted / for_every_other);
		
		// The total is split greedily into coins of value 10, 5, 2 and 1, so 18 becomes one of
		// each.
		if(coin >= 10) {
			coin_of_value_ten = (int)(coin / 10);
			coin -= (coin_of_value_ten * 10);
		}
		
		if(coin >= 5) {
			coin_of_value_five = (int)(coin / 5);
			coin -= (coin_of_value_five * 5);
		}
		
		if(coin >= 2) {
			coin_of_value_two = (int)(coin / 2);
			coin -= (coin_of_value_two * 2);
		}
		
		if(coin >= 1) {
			coin_of_value_one = (int)(coin / 1);
			coin -= coin_of_value_one;
		}
		
		int tries = 0;
		int i = 0;
		int x = 0, y = 0;
		
		for(i = 0; i < coin_of_value_ten; i += 1) {
			tries = 0;
			
			// Each coin tries random cells that pass has_tile_no_coins; after the 65th failed try
			// that coin is dropped.
			while(true) {
				tries += 1;
				x = UnityEngine.Random.Range(0, field_x);
				y = UnityEngine.Random.Range(0, field_y);
				
				if(has_tile_no_coins(x, y)) {
					// Only value 10 coins lock their tile.
					gamefield_array[x,y].is_locked = true;
					gamefield_array[x,y].lock_me(locked_image);
					gamefield_array[x,y].got_value = 10;
					gamefield_array[x,y].coin_object = Instantiate(coin_10_prefab, coin_10_prefab.position, 
						Quaternion.identity) as Transform;
					place_coin(x,y);
					hint_js.check_for_large_coins(10);
					break;
				}
				
				if(tries > 64) {
					break;
				}
			}
		}
		
		for(i = 0; i < coin_of_value_five; i += 1) {
			tries = 0;
			while(true) {
				tries += 1;
				x = UnityEngine.Random.Range(0, field_x);
				y = UnityEngine.Random.Range(0, field_y);
				if(has_tile_no_coins(x, y)) {
					gamefield_array[x,y].got_value = 5;
					gamefield_array[x,y].coin_object = Instantiate(coin_5_prefab, coin_5_prefab.position, 
						Quaternion.identity) as Transform;
					place_coin(x,y);
					hint_js.check_for_large_coins(5);
					break;
				}
				
				if(tries > 64) {
					break;
				}
			}
		}
		
		for(i = 0; i < coin_of_value_two; i += 1) {
			tries = 0;
			while(true) {
				tries += 1;
				x = UnityEngine.Random.Range(0, field_x);
				y = UnityEngine.Random.Range(0, field_y);
				if(has_tile_no_coins(x, y)) {
					gamefield_array[x,y].got_value = 2;
					gamefield_array[x,y].coin_object = Instantiate(coin_2_prefab, coin_2_prefab.position, 
						Quaternion.identity) as Transform;
					place_coin(x,y);
					hint_js.check_for_large_coins(2);
					break;
				}
				
				if(tries > 64) {
					break;
				}
			}
		}
	
		for(i = 0; i < coin_of_value_one; i += 1) {
			tries = 0;
			while(true) {
				tries += 1;
				x = UnityEngine.Random.Range(0, field_x);
				y = UnityEngine.Random.Range(0, field_y);
				if(has_tile_no_coins(x, y)) {
					gamefield_array[x,y].got_value = 1;
					gamefield_array[x,y].coin_object = Instantiate(coin_1_prefab, coin_1_prefab.position, 
						Quaternion.identity) as Transform;
					place_coin(x,y);
					hint_js.check_for_large_coins(1);
					break;
				}
				
				if(tries > 64) {
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Flags the tile as carrying a value coin, places the already created coin_object at the tile
	/// using the prefab position as offset, parents it to the stone and hides it for
	/// show_coin_delay.
	/// </summary>
	private void place_coin(int x, int y) {
		gamefield_array[x,y].got_coin = true;
		gamefield_array[x,y].coin_object.transform.position += gamefield_array[x,y].@object.transform.position;
		gamefield_array[x,y].coin_object.transform.parent = gamefield_array[x,y].@object.transform;
		StartCoroutine(show_coin(gamefield_array[x,y].coin_object.gameObject));
	}

	/// <summary>
	/// Hides the coin for show_coin_delay seconds; the object check skips the reveal if the coin
	/// was destroyed meanwhile.
	/// </summary>
	IEnumerator show_coin(GameObject @object) {
	
		@object.renderer.enabled = false;
		yield return new WaitForSeconds(show_coin_delay);
		if(@object) @object.renderer.enabled = true;
	}

	/// <summary>
	/// Set by gameover and cleared by ResetGameNoneDestructive and start_new_lvl; it stops
	/// do_scores, a second gameover and the refill in move_loose_blocks.
	/// </summary>
	public bool game_over = false;
	public float game_over_shutter_delay = 2.0f;
	public bool menu_open = false;
	
	/// <summary>
	/// Time at the last ResetGameNoneDestructive; the clock measures elapsed time from here.
	/// </summary>
	float start_time;
	
	/// <summary>
	/// Ends a run once. It freezes the clock, waits for the board to settle, then blows every stone
	/// off the board with physics. For coin and time deaths it opens the telescope and shutter,
	/// resets the run in normal levels, then waits for the try-again answer: no returns to the map,
	/// yes restarts the selected level.
	/// </summary>
	private IEnumerator gameover(string type, bool restart) {
	
		if(game_over) yield break;

		telescope_menu_button.SetActiveRecursively(false);
		
		activate_web_buttons(true);
		
		Debug.Log("gameover");
		
		if(sound_game_over && sound_active) 
			AudioSource.PlayClipAtPoint(sound_game_over, transform.position);
		
		// freeze_time also stops the clock.
		game_over = true;
		
		freeze_time = true;
		
		// Waits for the board to settle, the cascade to end and the half-second move hold to pass.
		while(!all_stones_in_place || gamefield_is_working || Time.time < next_possible_cpumove)
			yield return null;

		for(int temp_x = 0; temp_x < field_x; ++temp_x) {
			for(int temp_y = 0; temp_y < field_y; ++temp_y) {
				gamefield_array[temp_x,temp_y].dont_move = true;
				
				if(gamefield_array[temp_x,temp_y].@object) {
					// Each stone gets a Rigidbody and an impulse from a point behind the board's
					// centre, which on 8 by 8 is (4, 4, 5) through integer division.
					gamefield_array[temp_x,temp_y].@object.AddComponent(typeof(Rigidbody));
					gamefield_array[temp_x,temp_y].@object.rigidbody.AddExplosionForce(5, 
						new Vector3(field_x/2, field_y/2, 5), 0, 5, ForceMode.Impulse);
				}
			}
		}
		
		if(type == "coins" || type == "time") {
			
			yield return new WaitForSeconds(1);
			
			paused = true;
			yes_button.SetActiveRecursively(false);
			no_button.SetActiveRecursively(false);
			return_to_map_button.SetActiveRecursively(false);
			resume_button.SetActiveRecursively(false);
			quit_button.SetActiveRecursively(false);
		
			if(!menu_open) telescope.animation.Play("menu_telescope_opening");

			menu_open = true;
			telescope_renderer.enabled = true;
			telescope_2d.animation.Play("telescope_fade_out");
			
			while(telescope.animation.isPlaying) yield return null;
			
			shutter.SetActiveRecursively(true);
			
			// Captured before ResetGameNoneDestructive sets coins to 35, so a time death keeps the
			// coins while a coin death restarts with 15.
			int coins_at_time_of_death = coins;
			// Challenge rooms skip the reset and the death text, but the try-again prompt still
			// follows.
			if(!map_js.IsChallengeLevel)
			{
				ResetGameNoneDestructive();
				
				if(type == "coins") { 
					shutter_tex.renderer.material.mainTexture = telescope_tex_go_coins;
					coins = 15;
				}
				if(type == "time") {
					shutter_tex.renderer.material.mainTexture = telescope_tex_go_time;
					coins = coins_at_time_of_death;
				}
				
				shutter.animation.Play("shutter_comes_down");
				if(menu_shutter_down_sound && sound_active)
					AudioSource.PlayClipAtPoint(menu_shutter_down_sound, Vector3.zero);

				yield return new WaitForSeconds(game_over_shutter_delay);
	
				MenuClickStart();
			}
	
			no_pressed = false;
			yes_pressed = false;
			
			StartCoroutine(shutter_show("tryagain"));
			
			// Waits for the yes or no button, which InputControl turns into flags.
			while(!no_pressed && !yes_pressed) { yield return null; }
			
			if(no_pressed) {
				StartCoroutine(close_menu());
				
				StartCoroutine(open_the_map(.5f));
			}
		
			if(yes_pressed) {
				StartCoroutine(close_menu());
				StartCoroutine(start_new_lvl());
			}
		}

	}
	
	/// <summary>
	/// Shows or hides the three web link buttons together.
	/// </summary>
	private void activate_web_buttons(bool state) {
		web_ese_button.SetActiveRecursively(state);
		web_twitter_button.SetActiveRecursively(state);
		web_facebook_button.SetActiveRecursively(state);
	}
	
	/// <summary>
	/// Changes the shutter's text by type. restart and quit raise the shutter, swap the texture and
	/// lower it with yes and no. paused swaps to the pause text and shows the pause buttons.
	/// tryagain waits for any running shutter animation, then shows the try-again text with yes and
	/// no.
	/// </summary>
	private IEnumerator shutter_show(string type) {

	if(type == "restart") {
		MenuClickStart();

		while(shutter.animation.isPlaying) yield return null;
			
		shutter_tex.renderer.material.mainTexture = telescope_tex_restart;
		
		MenuClickEnd();
	}
	
	if(type == "quit") {
		MenuClickStart();

		while(shutter.animation.isPlaying) yield return null;
			
		shutter_tex.renderer.material.mainTexture = telescope_tex_quit;
		
		MenuClickEnd();
	}
	
	if(type == "paused") {
		yes_button.SetActiveRecursively(false);
		no_button.SetActiveRecursively(false);
			
		shutter.animation.Play("shutter_goes_up");
		if(menu_shutter_up_sound && sound_active)
			AudioSource.PlayClipAtPoint(menu_shutter_up_sound, Vector3.zero);
		
		while(shutter.animation.isPlaying) yield return null;
		
		shutter_tex.renderer.material.mainTexture = telescope_tex_paused;
		
		if(!on_map) return_to_map_button.SetActiveRecursively(true);
		resume_button.SetActiveRecursively(true);
		quit_button.SetActiveRecursively(true);

		shutter.animation.Play("shutter_comes_down");
		if(menu_shutter_down_sound && sound_active)
			AudioSource.PlayClipAtPoint(menu_shutter_down_sound, Vector3.zero);
	}
	
	if(type == "tryagain") {
	
		while(shutter.animation.isPlaying) yield return null;
			
		shutter_tex.renderer.material.mainTexture = telescope_tex_tryagain;
		
		MenuClickEnd();
	}
}
	
	/// <summary>
	/// Hides the pause menu buttons and raises the shutter, with its sound if sound is on.
	/// </summary>
	private void MenuClickStart() {
		return_to_map_button.SetActiveRecursively(false);
		resume_button.SetActiveRecursively(false);
		quit_button.SetActiveRecursively(false);
			
		shutter.animation.Play("shutter_goes_up");
		if(menu_shutter_up_sound && sound_active)
			AudioSource.PlayClipAtPoint(menu_shutter_up_sound, Vector3.zero);
	}
	/// <summary>
	/// Lowers the shutter and shows the yes and no buttons.
	/// </summary>
	private void MenuClickEnd() {
		shutter.animation.Play("shutter_comes_down");
		if(menu_shutter_down_sound && sound_active)
			AudioSource.PlayClipAtPoint(menu_shutter_down_sound, Vector3.zero);
		yes_button.SetActiveRecursively(true);
		no_button.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Each flag is true while its animation runs; open_menu and close_menu refuse to start while
	/// either is set.
	/// </summary>
	public bool menu_opening = false;
	public bool menu_closing = false;
	private GameObject new_tutorial;
	/// <summary>
	/// Opens the pause menu: it drops any weapon, closes the message prompt, skips a running
	/// tutorial and pauses. It then plays the telescope animation and lowers the shutter with the
	/// pause text and buttons.
	/// </summary>
	private IEnumerator open_menu() {
		
		if(menu_opening || menu_closing) yield break;
		if(menu_open) yield break;
		menu_opening = true;
		
		deselect_weapon();
		
		StartCoroutine(close_msg_prompt());
		
		if(new_tutorial) StartCoroutine(skip_tutorial());
		
		paused = true;
	
		telescope_renderer.enabled = true;
		telescope_2d.animation.Play("telescope_fade_out");
		
		yes_button.SetActiveRecursively(false);
		no_button.SetActiveRecursively(false);
		telescope_menu_button.SetActiveRecursively(false);
		
		resume_button.SetActiveRecursively(true);
		quit_button.SetActiveRecursively(true);
		return_to_map_button.SetActiveRecursively(true);
		
		activate_web_buttons(true);
		
		if(!on_map) return_to_map_button.SetActiveRecursively(true);

		if(!menu_open) telescope.animation.Play("menu_telescope_opening");
		while(telescope.animation.isPlaying) yield return null;
		
		shutter.SetActiveRecursively(true);

		shutter_tex.renderer.material.mainTexture = telescope_tex_paused;
		
		shutter.animation.Play("shutter_comes_down");
		
		if(menu_shutter_down_sound && sound_active)
			AudioSource.PlayClipAtPoint(menu_shutter_down_sound, Vector3.zero);
		
		// The flags change only after the shutter starts down, so close_menu refuses until the
		// opening has finished.
		menu_opening = false;
		menu_open = true;
	}
	
	/// <summary>
	/// Closes the pause menu: it clears the selection, plays the closing animations, unpauses, and
	/// once the telescope animation ends hides every menu button and the shutter and restores the
	/// menu button.
	/// </summary>
	private IEnumerator close_menu() {
		
		if(!menu_open) yield break;
		if(menu_opening || menu_closing) yield break;
		menu_closing = true;

		selected = Vector2.one * -1;
		
		telescope_2d.animation.Play("telescope_fade_in");
		telescope.animation.Play("menu_telescope_closing");
		
		shutter.animation.Play("shutter_goes_up");

		// The game resumes at once while the closing animation still plays.
		paused = false;
		
		while(telescope.animation.isPlaying) yield return null;
		
		return_to_map_button.SetActiveRecursively(false);
		resume_button.SetActiveRecursively(false);
		quit_button.SetActiveRecursively(false);
		yes_button.SetActiveRecursively(false);
		no_button.SetActiveRecursively(false);
		
		shutter.SetActiveRecursively(false);
		
		activate_web_buttons(false);
		
		telescope_menu_button.SetActiveRecursively(true);
		
		telescope_renderer.enabled = false;
		
		menu_closing = false;
		menu_open = false;
	}
	
	/// <summary>
	/// Asks whether to restart the whole game. Yes wipes the save and, through delete_save_game,
	/// starts again from the tutorial; no just closes the menu.
	/// </summary>
	public IEnumerator open_reset () {
		if(menu_open) yield break;
	
		activate_web_buttons(true);
	
		telescope_renderer.enabled = true;
		telescope_2d.animation.Play("telescope_fade_out");

		if(!menu_open) telescope.animation.Play("menu_telescope_opening");
		menu_open = true;

		shutter.SetActiveRecursively(true);
		shutter.animation.Play("shutter_comes_down");
		
		if(menu_shutter_down_sound && sound_active)
			AudioSource.PlayClipAtPoint(menu_shutter_down_sound, Vector3.zero);

		no_pressed = false;
		yes_pressed = false;
		
		StartCoroutine(shutter_show("restart"));
		
		while(!no_pressed && !yes_pressed) { yield return null; }
		
		if(no_pressed) StartCoroutine(close_menu());
		
		if(yes_pressed) {
			StartCoroutine(close_menu());
		
			all_stones_in_place = true;
			StartCoroutine(delete_save_game());
		}
		
	}	
 	
 	/// <summary>
 	/// Plays the tutorial's closing animation, destroys it after 0.75 seconds, logs the skip and
 	/// unpauses.
 	/// </summary>
 	private IEnumerator skip_tutorial() {
		new_tutorial.animation.Play("close");
		yield return new WaitForSeconds(0.75f);
		Destroy(new_tutorial);
		metrics.LogCustomMetric("SkippedTutorial", "Tutorial");
 		close_tutorial();
 	}
 	
 	/// <summary>
 	/// Receives string messages; "tutorial_close" unpauses the game.
 	/// </summary>
 	public void message_inbox(string input) {
 		if(input == "tutorial_close") close_tutorial();
	}
	
	private void close_tutorial() {
	
		paused = false;
	}
	
	/// <summary>
	/// Restarts the whole game: it clears the board, resets the run, weapons, challenges and
	/// levels, resets the map, builds a new premade board behind an opening transition and starts
	/// the tutorial paused.
	/// </summary>
	public IEnumerator ResetGame() {
	
		// Marks every tile for quick removal; generate_gamefield below also clears the old stones
		// and the marks.
		StartCoroutine(kill_all_blocks(true));
		
		while(gamefield_is_working) yield return null;
		
		ResetGameNoneDestructive();
		
		resetWeapons();
		
		resetChallenges();
		
		// The game stays paused while the tutorial created below runs; close_tutorial unpauses it.
		paused = true;
		
		max_level = 0;
		current_level = 0;
		next_lvl_score = current_score + next_level_scores[current_level];
		change_background(current_level);
		
		map_js.setup_after_reset();
		
		open_now = false;
		trans_effect_renderer.enabled = true;
		trans_effect.animation.Play("opening");
		StartCoroutine(invis_renderer(trans_effect.animation, trans_effect_renderer));
		
		generate_gamefield(8,8,true, -1); 
		new_tutorial = Instantiate(tutorial) as GameObject;	
		
		metrics.LogPlay();
		metrics.LogCustomMetric("StartedTutorial", "Tutorial");
	}
	
	public IEnumerator delete_save_game() {
		// DeleteAll removes every PlayerPrefs key, including the sound, music and animation
		// settings.
		PlayerPrefs.DeleteAll();
		
		yield return new WaitForSeconds(1);
		
		Debug.Log("savegame deleted");
		StartCoroutine(ResetGame());
	}
	/// <summary>
	/// Resets only the values of the current run: score, freeze, coins to 35, the clock, map state,
	/// game over and quick kill. Levels, weapons and challenges are kept.
	/// </summary>
	public void ResetGameNoneDestructive()
	{
		freeze_time = false;
	
		current_score = 0;
		freeze_coin_time = 0;
		coins = 35;
		time_left = 150;
		// Restarting start_time with time_left 150 gives a full 150 seconds from now.
		start_time = Time.time;
		on_map = false;
		game_over = false;
		quick_kill = false;
	}
	
	/// <summary>
	/// Zeroes one completion flag per challenge room, so challenges_completed needs at least as
	/// many entries as challenge_rooms.
	/// </summary>
	void resetChallenges() {
		for(int i = 0; i < challenge_rooms.Length; i += 1)
			challenges_completed[i] = 0;
	}
	
	/// <summary>
	/// Locks all six weapon slots and resets the freeze level to 0 and the multiplier level to 1,
	/// then clears the new weapon hint.
	/// </summary>
	void resetWeapons() {
		weapon_array[0].unlocked = 0;
		weapon_array[1].unlocked = 0;
		weapon_array[2].unlocked = 0;
		weapon_array[3].unlocked = 0;
		weapon_array[4].unlocked = 0;
		weapon_array[4].level = 0;
		weapon_array[5].unlocked = 0;
		// The multiplier restarts at level 1, so weapon_multiplier picks multi_prefab[0].
		weapon_array[5].level = 1;
		
		hint_system.i_got_a_new_weapon = 0;
		hint_js.safely_remove_new_weapon_highlight_fx();
	}
	
	/// <summary>
	/// Writes the progress, coins, weapon states, challenge flags, hint and shop flags and the
	/// settings to PlayerPrefs.
	/// </summary>
	public void save_game() { 
			PlayerPrefs.SetInt("max level", max_level);
			PlayerPrefs.SetInt("last score", current_score);
			// The highscore only ever rises.
			PlayerPrefs.SetInt("highscore", Mathf.Max(PlayerPrefs.GetInt("highscore"), current_score));
			PlayerPrefs.SetInt("coins", coins);
			
			// Weapon charge is stored as an int, so fractional points are cut off.
			PlayerPrefs.SetInt("got slice", weapon_array[0].unlocked);
			PlayerPrefs.SetInt("got slice ready", weapon_array[0].is_ready);
			PlayerPrefs.SetInt("got slice current points", (int)weapon_array[0].current_points);
			
			PlayerPrefs.SetInt("got meteor", weapon_array[1].unlocked);
			PlayerPrefs.SetInt("got meteor ready", weapon_array[1].is_ready);
			PlayerPrefs.SetInt("got meteor current points", (int)weapon_array[1].current_points);
			
			PlayerPrefs.SetInt("got swap", weapon_array[2].unlocked);
			PlayerPrefs.SetInt("got swap ready", weapon_array[2].is_ready);
			PlayerPrefs.SetInt("got swap current points", (int)weapon_array[2].current_points);
			
			PlayerPrefs.SetInt("got supernova", weapon_array[3].unlocked);
			PlayerPrefs.SetInt("got supernova ready", weapon_array[3].is_ready);
			PlayerPrefs.SetInt("got supernova current points", (int)weapon_array[3].current_points);
			
			PlayerPrefs.SetInt("got freeze_coin", weapon_array[4].unlocked);
			PlayerPrefs.SetInt("got freeze_coin value", weapon_array[4].level);
			PlayerPrefs.SetInt("got freeze_coin ready", weapon_array[4].is_ready);
			
			PlayerPrefs.SetInt("got multi", weapon_array[5].unlocked);
			PlayerPrefs.SetInt("got multi ready", weapon_array[5].is_ready);
			PlayerPrefs.SetInt("got multi current points", (int)weapon_array[5].current_points);
			PlayerPrefs.SetInt("got multi value", weapon_array[5].level);
			
			// Eighteen challenge flags are stored, so challenges_completed needs at least 18
			// entries.
			PlayerPrefs.SetInt("ch0", challenges_completed[0]);
			PlayerPrefs.SetInt("ch1", challenges_completed[1]);
			PlayerPrefs.SetInt("ch2", challenges_completed[2]);
			PlayerPrefs.SetInt("ch3", challenges_completed[3]);
			PlayerPrefs.SetInt("ch4", challenges_completed[4]);
			PlayerPrefs.SetInt("ch5", challenges_completed[5]);
			PlayerPrefs.SetInt("ch6", challenges_completed[6]);
			PlayerPrefs.SetInt("ch7", challenges_completed[7]);
			PlayerPrefs.SetInt("ch8", challenges_completed[8]);
			PlayerPrefs.SetInt("ch9", challenges_completed[9]);
			PlayerPrefs.SetInt("ch10", challenges_completed[10]);
			PlayerPrefs.SetInt("ch11", challenges_completed[11]);
			PlayerPrefs.SetInt("ch12", challenges_completed[12]);
			PlayerPrefs.SetInt("ch13", challenges_completed[13]);
			PlayerPrefs.SetInt("ch14", challenges_completed[14]);
			PlayerPrefs.SetInt("ch15", challenges_completed[15]);
			PlayerPrefs.SetInt("ch16", challenges_completed[16]);
			PlayerPrefs.SetInt("ch17", challenges_completed[17]);
			
			PlayerPrefs.SetInt("i_got_a_new_weapon", hint_system.i_got_a_new_weapon);
			PlayerPrefs.SetInt("i_have_been_to_the_shop_at_least_once", map_js.i_have_been_to_the_shop_at_least_once);
			
			PlayerPrefs.SetInt("sound_active", tools.bool_to_int(sound_active));
			PlayerPrefs.SetInt("music_active", tools.bool_to_int(music_active));
			PlayerPrefs.SetInt("animation_active", tools.bool_to_int(animation_active));
			
			Debug.Log("saved game");
	}

	
	/// <summary>
	/// Restores the state written by save_game, then builds a new premade board behind a paused
	/// game and opens the map at once. Without a save it runs ResetGame.
	/// </summary>
	public void load_save_game() {
		
		// The "max level" key alone decides whether a save exists; any other missing key reads as
		// 0.
		if(PlayerPrefs.HasKey("max level"))
		{
			max_level = PlayerPrefs.GetInt("max level");
			coins = PlayerPrefs.GetInt("coins");
			current_score = PlayerPrefs.GetInt("last score");
			
			weapon_array[0].unlocked = PlayerPrefs.GetInt("got slice");
			weapon_array[0].is_ready = PlayerPrefs.GetInt("got slice ready");
			weapon_array[0].current_points = PlayerPrefs.GetInt("got slice current points");
			
			weapon_array[1].unlocked = PlayerPrefs.GetInt("got meteor");
			weapon_array[1].is_ready = PlayerPrefs.GetInt("got meteor ready");
			weapon_array[1].current_points = PlayerPrefs.GetInt("got meteor current points");
			
			weapon_array[2].unlocked = PlayerPrefs.GetInt("got swap");
			weapon_array[2].is_ready = PlayerPrefs.GetInt("got swap ready");
			weapon_array[2].current_points = PlayerPrefs.GetInt("got swap current points");
			
			weapon_array[3].unlocked = PlayerPrefs.GetInt("got supernova");
			weapon_array[3].is_ready = PlayerPrefs.GetInt("got supernova ready");
			weapon_array[3].current_points = PlayerPrefs.GetInt("got supernova current points");
			
			weapon_array[4].unlocked = PlayerPrefs.GetInt("got freeze_coin");
			weapon_array[4].level = PlayerPrefs.GetInt("got freeze_coin value");
			weapon_array[4].is_ready = PlayerPrefs.GetInt("got freeze_coin ready");
			
			weapon_array[5].unlocked = PlayerPrefs.GetInt("got multi");
			weapon_array[5].is_ready = PlayerPrefs.GetInt("got multi ready");
			weapon_array[5].current_points = PlayerPrefs.GetInt("got multi current points");
			weapon_array[5].level = PlayerPrefs.GetInt("got multi value");
			
			challenges_completed[0] = PlayerPrefs.GetInt("ch0");
			challenges_completed[1] = PlayerPrefs.GetInt("ch1");
			challenges_completed[2] = PlayerPrefs.GetInt("ch2");
			challenges_completed[3] = PlayerPrefs.GetInt("ch3");
			challenges_completed[4] = PlayerPrefs.GetInt("ch4");
			challenges_completed[5] = PlayerPrefs.GetInt("ch5");
			challenges_completed[6] = PlayerPrefs.GetInt("ch6");
			challenges_completed[7] = PlayerPrefs.GetInt("ch7");
			challenges_completed[8] = PlayerPrefs.GetInt("ch8");
			challenges_completed[9] = PlayerPrefs.GetInt("ch9");
			challenges_completed[10] = PlayerPrefs.GetInt("ch10");
			challenges_completed[11] = PlayerPrefs.GetInt("ch11");
			challenges_completed[12] = PlayerPrefs.GetInt("ch12");
			challenges_completed[13] = PlayerPrefs.GetInt("ch13");
			challenges_completed[14] = PlayerPrefs.GetInt("ch14");
			challenges_completed[15] = PlayerPrefs.GetInt("ch15");
			challenges_completed[16] = PlayerPrefs.GetInt("ch16");
			challenges_completed[17] = PlayerPrefs.GetInt("ch17");
			
			hint_system.i_got_a_new_weapon = PlayerPrefs.GetInt("i_got_a_new_weapon");
			map_js.i_have_been_to_the_shop_at_least_once = PlayerPrefs.GetInt("i_have_been_to_the_shop_at_least_once");
			
			sound_active = tools.int_to_bool(PlayerPrefs.GetInt("sound_active"));
			music_active = tools.int_to_bool(PlayerPrefs.GetInt("music_active"));
			animation_active = tools.int_to_bool(PlayerPrefs.GetInt("animation_active"));

			generate_gamefield(8, 8, true, -1);
			paused = true;
			StartCoroutine(open_the_map(0.0f));
		
		} else {
		
			Debug.Log("No Savegame Found");
			StartCoroutine(ResetGame());
		}
	}
	
	/// <summary>
	/// Set by kill_all_blocks and cleared by ResetGameNoneDestructive; makes the destroy pass run
	/// all removals together.
	/// </summary>
	private bool quick_kill = false;
	private bool dont_generate = false;
	
	/// <summary>
	/// Board size, 0 until generate_gamefield runs.
	/// </summary>
	private int field_x = 0;
	private int field_y = 0;
	
	/// <summary>
	/// create_coins and gameover wait until this time; switch_stone and move_row_down push it half
	/// a second ahead.
	/// </summary>
	private float next_possible_cpumove = 0;
	/// <summary>
	/// Starts true so that tile clicks are ignored until init_game.
	/// </summary>
	private bool gamefield_is_working = true;
	
	public float coin_speed = 8f;
	
	public float coin_count_delay = 0.2f;
	
	/// <summary>
	/// Swaps left in a challenge room; generate_gamefield sets it to 1 and switch_stone spends it.
	/// </summary>
	private int challenge_room_moves_left = 1;

	public Transform coinbag_effect_prefab;
	
	/// <summary>
	/// Number of coins currently flying to the bag.
	/// </summary>
	int coin_moving = 0;

	public GameObject coin_bonus_1000;
	public GameObject coin_bonus_2000;
	public GameObject coin_bonus_3000;
	public GameObject coin_bonus_4000;
	public GameObject coin_bonus_5000;
	public GameObject coin_bonus_6000;
	public GameObject coin_bonus_7000;
	public GameObject coin_bonus_8000;
	public GameObject coin_bonus_9000;
	public GameObject coin_bonus_10000;
	
	public Transform bomb_coin_prefab;
	public GameObject bomb_coin_fx;
	
	/// <summary>
	/// Bad combos needed in a row before attempt_create_bomb_coin places a bomb.
	/// </summary>
	int max_bad_combos_for_bomb = 3;
	
	int tile_victims_in_this_combo = 0;
	/// <summary>
	/// True while a weapon runs; it blocks other weapons and level completion.
	/// </summary>
	bool weapon_active = false;
	
	bool all_blocks_deleted = false;
	public float delay_stone_chainexplosion = 0.2f;
    public float delay_player_control = 0.2f;
    
    /// <summary>
    /// Moves in a row that ended with combo 1; see check_match.
    /// </summary>
    public int bad_combo_counter = 0;

    GameObject selected_weapon;
	public Transform points_15;
	public Transform points_30;
	public Transform points_45;
	public Transform points_60;
	public Transform points_75;
	public Transform points_90;
	public Transform points_105;
	public Transform points_120;
	public Transform points_135;
	public Transform points_150;
	public Transform multi_2;
	public Transform multi_3;
	public Transform multi_4;
	public Transform multi_5;
	public Transform multi_6;
	public Transform multi_7;
	public Transform multi_8;
	public Transform multi_9;
	public Transform multi_10;
	
	/// <summary>
	/// (-1, -1) means no tile is selected.
	/// </summary>
	Vector2 selected = new Vector2();
	Vector2 change_with = new Vector2();
	GameObject mouse_over_obj;
	GameObject selected_obj;
	
	public GameObject fx_click_button;
		
	public GameObject	highlight_selected_tile;
	public GameObject	highlight_negative_tile;
	public GameObject	highlight_mouse_over;
	
	public Transform stone_score_prefab;

	public GameObject level_up_object;
	public Renderer level_up_object_renderer;
	public String[] level_up_ani_names;
	
	public GameObject clock_seconds;
	public GameObject clock_seconds_red;
	public GameObject clock_minutes;
	public GameObject clock_minutes_red;
	public GameObject clock_object;
	public GameObject clock_object_red;
	public GameObject clock_digital;
	public GameObject clock_freeze_effect;
	public GameObject clock_melt_effect;
	public int red_seconds_left = 15;
	
	/// <summary>
	/// Not the seconds remaining but a deadline measured from start_time; remaining time is
	/// time_left - (Time.time - start_time).
	/// </summary>
	public float time_left = 60;
	
	public GameObject next_level_score;
	public GameObject next_level_score_challenge;
	
	/// <summary>
	/// Static, so the value belongs to the class rather than to one component.
	/// </summary>
	[NonSerialized]
	public static int max_level = 0;
	/// <summary>
	/// Level 49 gets a premade board with credits and no clock.
	/// </summary>
	[NonSerialized]
	public static int current_level = 0;
	/// <summary>
	/// Score steps per level, indexed by current_level.
	/// </summary>
	public int[] next_level_scores;
	
	public int next_lvl_score = 0;
	
	[NonSerialized]
	public static int match_number = 3;
	public GameObject background_plane;
	public Texture2D[] current_level_background;
	
	public GameObject coin_bag;

	public Texture2D[] coin_bag_tex;
	
	/// <summary>
	/// Kept between 0 and 100 by do_coin_bag.
	/// </summary>
	public int coins = 35;
	public int current_score = 0;
	/// <summary>
	/// Ticks in a row with an empty bag.
	/// </summary>
	private int coin_wait = 0;

	/// <summary>
	/// Coin count from the previous tick, used to spot changes.
	/// </summary>
	private int temp_coins = 0;
	
	public Texture2D[] score_number_graphics;
	
	/// <summary>
	/// Each array holds ten objects for the digits 0 to 9; score_number1 is the ones place and
	/// score_number12 the leftmost place.
	/// </summary>
	public GameObject[] score_number1;
	public GameObject[] score_number2;
	public GameObject[] score_number3;
	public GameObject[] score_number4;
	public GameObject[] score_number5;
	public GameObject[] score_number6;
	public GameObject[] score_number7;
	public GameObject[] score_number8;
	public GameObject[] score_number9;
	public GameObject[] score_number10;
	public GameObject[] score_number11;
	public GameObject[] score_number12;

	public int points_a_block = 15;
	
	/// <summary>
	/// Cascade round counter, 0 between moves; it scales tile points and coin bonuses.
	/// </summary>
	private int current_combo = 0;
	
	private bool open_now = false;
	
	private bool all_empty = true;
	
	public GameObject		locked_image;

	public game_stone[] game_stones;
	/// <summary>
	/// Each room is a list of comma-separated stone names in x-major order, where a leading 1 adds
	/// a bomb coin.
	/// </summary>
	public string[] challenge_rooms;
	public string[] premade_start_fields;
	public int[] challenges_completed;
	
	public Transform coin_10_prefab;
	public Transform coin_5_prefab;
	public Transform coin_2_prefab;
	public Transform coin_1_prefab;
	
	public float show_coin_delay = 1.0f;
	
	/// <summary>
	/// first_coin and for_every_other set how many destroyed tiles earn coins in create_coins.
	/// </summary>
	public int first_coin = 0;
	
	public float for_every_other = 0.0f;
	
	/// <summary>
	/// Fixed at 8 by 8, so generate_gamefield sizes must not exceed 8.
	/// </summary>
	public game_stone[,] gamefield_array = new game_stone[8,8];
	public bool[,] gamefield_destroy_mask = new bool[8,8];
	
	public GameObject message_prompt;
	public Renderer message_prompt_renderer;
	public float message_base_duration = 1;
	public float message_length_modifier = 0.03f;
	public float message_newbie_factor = 8.0f;
	
	public TextMesh challenge_text;
	public TextMesh weapon_text;
	public TextMesh normal_level_text;
	public TextMesh map_text;
	public TextMesh shop_text;
	
	/// <summary>
	/// True from a show request until close_msg_prompt; a waiting show_msg quits once it is false.
	/// </summary>
	private bool msg_prompt_open = false;
		
	private TextMesh current_textmesh;

	public bool paused = false;
	public bool on_map = false;
	
	/// <summary>
	/// Set by the yes and no buttons and polled by gameover, open_reset and menu_quit_game.
	/// </summary>
	private bool yes_pressed = false;
	private bool no_pressed = false;
	
	/// <summary>
	/// Needs one entry per board cell, 64 on 8 by 8.
	/// </summary>
	public GameObject[] credits_array;
	
	public GameObject tutorial;
	
	public GameObject fx_level_start;
	public GameObject fx_low_on_coins;
	public GameObject fx_running_out_of_time;
	public GameObject fx_level_up;
	
	public bool sound_active = true;
	public bool music_active = true;
	public bool animation_active = true;

	public GameObject telescope;
	public Renderer telescope_renderer;
	public GameObject telescope_2d;
	public Texture2D telescope_tex_go_coins;
	public Texture2D telescope_tex_go_time;
	public Texture2D telescope_tex_paused;
	public Texture2D telescope_tex_quit;
	public Texture2D telescope_tex_restart;
	public Texture2D telescope_tex_tryagain;
	
	public GameObject shutter;
	public GameObject shutter_tex;
	
	public GameObject telescope_menu_button;
	public GameObject yes_button;
	public GameObject no_button;
	public GameObject return_to_map_button;
	public GameObject quit_button;
	public GameObject resume_button;
	public GameObject web_facebook_button;
	public GameObject web_twitter_button;
	public GameObject web_ese_button;
	
	public GameObject music_button;
	public GameObject sound_button;
	public GameObject animation_button;
	
	public AudioClip menu_shutter_down_sound;
	public AudioClip menu_shutter_up_sound;

	public AudioClip sound_tile_swap;
	public AudioClip sound_game_over;
	
	public music_playlist music;
	
	private float last_move_time;
	
	public Material tile_mat;
	
	public GameObject trans_effect;
	public Renderer trans_effect_renderer;
	
	public GameObject progress_bar;
	
	/// <summary>
	/// Set in Awake so other classes can reach this component.
	/// </summary>
	[NonSerialized]
	public static gamefield instance;
	
	
	void toggle_sound() {
		sound_active = !sound_active;
		update_sound_status();
	}
	
	/// <summary>
	/// Each settings button's renderer is enabled exactly when its setting is off.
	/// </summary>
	private void update_sound_status() {
		if(sound_active) sound_button.renderer.enabled = false;
		else sound_button.renderer.enabled = true;
	}
	
	void toggle_music() {
		music_active = !music_active;
		update_music_status();
	}
	
	private void update_music_status() {
		if(music_active) music_button.renderer.enabled = false;
		else music_button.renderer.enabled = true;
		
		// The music playlist follows the flag.
		music.music_on_off(music_active);
	}
	
	
	void toggle_animation() {
		animation_active = !animation_active;
		update_animation_status();
	}
	
	/// <summary>
	/// Sets the tile material's _speed to 340 when animation is on and to 0 when it is off.
	/// </summary>
	private void update_animation_status() {
		
		if(animation_active) {
			tile_mat.SetFloat("_speed", 340);
			animation_button.renderer.enabled = false;
		}
		else
		{
			tile_mat.SetFloat("_speed", 0);
			animation_button.renderer.enabled = true;
		}
	}
	/// <summary>
	/// Works only from an open menu outside game over; leaving the board opens the map after one
	/// second.
	/// </summary>
	void menu_return_to_map() {
		
		if(game_over || !menu_open) return;
		
		if(!on_map) StartCoroutine(open_the_map(1));
		StartCoroutine(close_menu());
	}
	
	/// <summary>
	/// Asks for confirmation to quit. Yes calls Application.Quit and then shows the pause shutter
	/// again, which is what stays visible where quitting has no effect, such as the editor. No goes
	/// straight back to the pause shutter.
	/// </summary>
	private IEnumerator menu_quit_game() {
	
		if(!menu_open) yield break;
		
		no_pressed = false;
		yes_pressed = false;
		
		StartCoroutine(shutter_show("quit"));
		
		while(!no_pressed && !yes_pressed) yield return null;
		
		if(no_pressed) StartCoroutine(shutter_show("paused"));

		if(yes_pressed) {	
			Application.Quit();
			Debug.Log("App Quit");
			yield return null;
			StartCoroutine(shutter_show("paused"));	
		}
		
		no_pressed = false;
		yes_pressed = false;
	}
	
	private void menu_resume() {
	
		if(!menu_open) return;
		StartCoroutine(close_menu());
	}
	
	/// <summary>
	/// Centre from which destroy passes ripple outward; switch_stone sets it to the drop cell and
	/// each pass resets it to (0, 0).
	/// </summary>
	public Vector2 land_position = new Vector2();
	
	/// <summary>
	/// Refreshed by check_stones_in_place every tick and before each block is removed.
	/// </summary>
	bool all_stones_in_place = false;
	
	private int minutes_left = 0;
	private int seconds_left = 0;
	
	
	/// <summary>
	/// Seconds of clock freeze left from freeze coins and the freeze weapon.
	/// </summary>
	private float freeze_coin_time = 0;
	public GameObject	freezer_graphic;
	public float freeze_coin_add_time = 10;
	
	public Transform freeze_coin_prefab;
		
	/// <summary>
	/// Stops the clock during time top-ups and game over.
	/// </summary>
	private bool freeze_time = false;
		
	/// <summary>
	/// Time of the last once-a-second clock update.
	/// </summary>
	private float temp_time = 0.0f;
	
	public GameObject[] shadows;
	
	public GameObject[] readys;
	
	/// <summary>
	/// Six slots in save order: slice, meteor, swap, supernova, freeze coin and multi.
	/// </summary>
	public weapon[] weapon_array;

	/// <summary>
	/// 0 when no weapon is armed; n arms weapon_array[n - 1].
	/// </summary>
	private int current_weapon = 0;
	
	public float multi_duration = 10.0f;
	
	public GameObject[] multi_prefab;
	public GameObject current_multi_in_world;
	
	/// <summary>
	/// Combo start set by the multiplier weapon for multi_duration seconds; 0 when no multiplier
	/// runs.
	/// </summary>
	int start_multi = 0;
	
	public GameObject	x_slice_obj;
	public float		x_slice_delay = 0.06f;
	public GameObject	meteor_obj;
	public float meteor_delay = 0.2f;
	public GameObject	supernova_obj;
	public float		supernova_delay_tiles = 0.1f;
	
	public Transform	color_swap_prefab;
	public float		color_swap_delay;
	
	/// <summary>
	/// Each tick, updates every weapon button: unlocked weapons outside challenge rooms show their
	/// button, a shadow for the missing charge and a ready marker; others are hidden. It then
	/// refreshes the freeze and multiplier graphics.
	/// </summary>
	private void do_weapons() {
		
		for(int i = 0; i < weapon_array.Length; i += 1) {
			if(weapon_array[i].unlocked != 0 && !map_js.IsChallengeLevel) {
				
				// A weapon becomes ready once its charge reaches ready_points, and the charge is
				// capped there.
				if(weapon_array[i].current_points >= weapon_array[i].ready_points) weapon_array[i].is_ready = 1;
				
				weapon_array[i].current_points = Mathf.Min(weapon_array[i].current_points, weapon_array[i].ready_points);
				
				// Slot 5 has no single button object; update_gfx_multi shows its graphics.
				if(i != 5) weapon_array[i].@object.active = true;
				shadows[i].active = true;
				
				if(weapon_array[i].current_points >= 0) {
					Vector3 shadow_scale = shadows[i].transform.localScale;
					// Shadow height is the missing share of the charge: 750 of 3000 points leaves
					// a shadow of 0.75.
					shadow_scale.y = 1 - weapon_array[i].current_points / weapon_array[i].ready_points;
					shadows[i].transform.localScale = shadow_scale;
				}
				
				if(weapon_array[i].is_ready == 1 && !readys[i].active) readys[i].active = true;
				if(weapon_array[i].is_ready == 0) readys[i].active = false;
			}
			else {
				weapon_array[i].@object.active = false;
				readys[i].active = false;
				shadows[i].active = false;
			}
		}
		
		update_gfx_freeze();
		update_gfx_multi();
	}
	
	/// <summary>
	/// Hides every level graphic of one weapon slot.
	/// </summary>
	private void disable_all_weapon_gfx(int id) {
		for(int i = 0; i < weapon_array[id].graphic.Length; i += 1)
			weapon_array[id].graphic[i].active = false;
	}
	
	/// <summary>
	/// Shows the multiplier graphic for its level: level 0 shows graphic[0] and level n shows only
	/// graphic[n - 1]. The level is then clamped to 0 to 9.
	/// </summary>
	private void update_gfx_multi() {
		
		if(weapon_array[5].unlocked == 0 || map_js.IsChallengeLevel) disable_all_weapon_gfx(5);
		else {
			if(weapon_array[5].level == 0) weapon_array[5].graphic[0].active = true;
			else {
				for(int i = 0; i < weapon_array[5].graphic.Length; i += 1) {
					if(weapon_array[5].level - 1 == i) weapon_array[5].graphic[i].active = true;
					else weapon_array[5].graphic[i].active = false;
				}
			}
			
			weapon_array[5].level = Mathf.Clamp(weapon_array[5].level, 0, 9);
		}
	}
	
	/// <summary>
	/// Shows the freeze graphic for its level, which counts the stored charges. Level 0 shows
	/// graphic[0] with a full shadow and no ready marker; level n shows graphic[n - 1] and the
	/// ready marker. The level is then clamped to 0 to 5.
	/// </summary>
	private void update_gfx_freeze() {
		
		if(weapon_array[4].unlocked == 0 || map_js.IsChallengeLevel) disable_all_weapon_gfx(4);
		else {
			if(weapon_array[4].level == 0) {
				weapon_array[4].graphic[0].active = true;
				readys[4].active = false;
				shadows[4].active = true;
				
				Vector3 shadow_scale = shadows[4].transform.localScale;
				shadow_scale.y = 1;
				shadows[4].transform.localScale = shadow_scale;
			}
			else {
				for(int i = 0; i < weapon_array[4].graphic.Length; i += 1) {
					if(weapon_array[4].level - 1 == i) weapon_array[4].graphic[i].active = true;
					else weapon_array[4].graphic[i].active = false;
				}
				readys[4].active = true;
				shadows[4].active = false;
			}
			
			weapon_array[4].level = Mathf.Clamp(weapon_array[4].level, 0, 5);
		}
	}
	
	/// <summary>
	/// Handles a weapon button click. Clicking the armed weapon disarms it. A ready weapon in slots
	/// 0 to 3 is armed for the next tile click, while freeze and multiplier fire at once when their
	/// level is above 0. Nothing happens while a weapon runs, the game is paused or the map is
	/// shown.
	/// </summary>
	private void weapon_clicked(int id) {
		
		if(weapon_active || paused || on_map) return;
		
		if(current_weapon == id + 1) deselect_weapon();
		else if(weapon_array[id].is_ready != 0) {
			
			if(id <= 3) {
				current_weapon = id + 1;
				selected = Vector2.one * -1;
			}
			
			if(id > 3 && weapon_array[id].level > 0) {
				if(id == 4) weapon_freeze();
				if(id == 5) StartCoroutine(weapon_multiplier());
			}
			
			hint_js.handle_new_weapon_hint_deactivation(id);
		}
	}
		
	/// <summary>
	/// Spends the slice charge and destroys a growing cross centred on the clicked tile, then runs
	/// the cascade.
	/// </summary>
	private IEnumerator weapon_x_slice (int x, int y) {
		
		weapon_active = true;
		weapon_array[0].current_points = 0;
		weapon_array[0].is_ready = 0;
		
		start_with_corect_multiplier();
		
		Instantiate(x_slice_obj, new Vector3(x + 0.5f, y + 0.5f, -3),Quaternion.identity);


		// Step i marks the four cells i away along the row and column and runs a destroy pass, so
		// the cross grows one tile every x_slice_delay. From (2, 5) at step 3, cells (5, 5) and
		// (2, 2) are marked, while (2, 8) and (-1, 5) are off the board and skipped.
		for(int i = 0; i < field_x; ++i) {
			yield return new WaitForSeconds(x_slice_delay);
			
			if(y + i < field_y) prepare_for_destruction(x, y + i);
			if(x + i < field_x) prepare_for_destruction(x + i, y);
			if(y - i > -1) prepare_for_destruction(x, y - i);
			if(x - i > -1) prepare_for_destruction(x - i, y);
			
			StartCoroutine(destroy_blocks_set_for_delete(0));
		}
		
		// Sets the combo so the cascade after the weapon counts on from its hit.
		increase_combo();
		
		weapon_fired(x_slice_delay);
	}
	
	/// <summary>
	/// Shows a meteor over one tile, marks the tile for removal and removes the meteor after a
	/// second; the tile itself goes in the next destroy pass.
	/// </summary>
	private IEnumerator meteor(int x, int y) {
	
		GameObject meteor = Instantiate(meteor_obj, new Vector3(x + 0.5f, y + 0.5f, 
			meteor_obj.transform.position.z), Quaternion.identity) as GameObject;

		prepare_for_destruction(x, y);
		yield return new WaitForSeconds(1);
		Destroy(meteor);
	}
			
	/// <summary>
	/// Spends the meteor charge and sends a meteor to every tile sharing the clicked tile's name,
	/// meteor_delay apart, so 9 such tiles take 1.8 seconds at 0.2. It then runs the cascade, which
	/// removes the marked tiles.
	/// </summary>
	private IEnumerator weapon_meteor (int x, int y) {
		
		weapon_active = true;
		weapon_array[1].current_points = 0;
		weapon_array[1].is_ready = 0;
		
		start_with_corect_multiplier();
		
		string search_for = gamefield_array[x, y].name;
		
		for(int temp_x = 0; temp_x < field_x; ++temp_x)
		{
			for(int temp_y = 0; temp_y < field_y; ++temp_y)
			if(gamefield_array[temp_x,temp_y].name == search_for)
			{
				StartCoroutine(meteor(temp_x, temp_y));
				yield return new WaitForSeconds(meteor_delay);
			}
		}
		
		increase_combo();
		
		weapon_fired(meteor_delay);
	}
	
	/// <summary>
	/// Sets the combo to 1, or to start_multi + 1 while a multiplier runs.
	/// </summary>
	private void increase_combo() {
		if(start_multi == 0) current_combo = 1;
		else current_combo = start_multi + 1;
	}
	
	/// <summary>
	/// Each use adds freeze_coin_add_time seconds of freeze and spends one stored level; at level 0
	/// the weapon is no longer ready.
	/// </summary>
	private void weapon_freeze() {
		freeze_coin_time += freeze_coin_add_time;
		weapon_array[4].level -= 1;
		
		if(weapon_array[4].level == 0) weapon_array[4].is_ready = 0;
	}
	
	/// <summary>
	/// Starts a multiplier, one at a time: start_multi takes the weapon's level for multi_duration
	/// seconds, so cascades begin their combo there. At level 3 the first pass scores
	/// points_a_block * 4, which is 60 with 15.
	/// </summary>
	private IEnumerator weapon_multiplier() {
		
		if(start_multi > 0) yield break;
		
		int multi = weapon_array[5].level;
		
		current_multi_in_world = Instantiate(multi_prefab[multi - 1], multi_prefab[multi - 1].transform.position,
			Quaternion.identity) as GameObject;
		
		weapon_array[5].current_points = 0;
		weapon_array[5].is_ready = 0;
		
		start_multi = multi;
		
		yield return new WaitForSeconds(multi_duration);
		
		multiplier_is_over();
	}
	
	private void multiplier_is_over() {
		start_multi = 0;
		
		if(current_multi_in_world) Destroy(current_multi_in_world);
	}
	
	/// <summary>
	/// Spends the supernova charge and destroys rings of rounded distance 0 to 3 around the clicked
	/// tile, supernova_delay_tiles apart. Cell (x + 2, y + 2), about 2.83 away, is included, while
	/// (x + 3, y + 2), about 3.6 away, is not. The cascade runs one second after the last ring.
	/// </summary>
	private IEnumerator weapon_supernova(int x, int y){
		
		weapon_active = true;
		weapon_array[3].current_points = 0;
		weapon_array[3].is_ready = 0;
		
		start_with_corect_multiplier();
		
		Instantiate(supernova_obj, new Vector3(x + 0.5f, y + 0.5f, -3), Quaternion.identity);
	
		for(int r = 0; r < 4; ++r) {
			for(int temp_x = 0; temp_x < field_x; ++temp_x) {
				for(int temp_y = 0; temp_y < field_y; ++temp_y) {
					if(Mathf.Round(Vector2.Distance(new Vector2(x,y), new Vector2(temp_x, temp_y))) == r) {
						prepare_for_destruction(temp_x, temp_y);
					}
				}
			}
			StartCoroutine(destroy_blocks_set_for_delete(0));
			yield return new WaitForSeconds(supernova_delay_tiles);
		}
		
		increase_combo();
		
		yield return new WaitForSeconds(1);
		weapon_fired(supernova_delay_tiles);
	
	}
	/// <summary>
	/// Shows the colour swap effect on one tile for three seconds.
	/// </summary>
	private IEnumerator color_swap_effect(float x, float y) {
		Transform effect = Instantiate(color_swap_prefab, new Vector3(x + 0.5f, y + 0.5f, 
			color_swap_prefab.transform.position.z), Quaternion.identity) as Transform;

		yield return new WaitForSeconds(3);
		Destroy(effect);
	}
	
	/// <summary>
	/// Spends the swap charge and turns every stone named from into a stone named to, one tile
	/// every color_swap_delay, rebuilding each stone's object, coins and lock image. It then runs
	/// the cascade. A swap between equal names does nothing.
	/// </summary>
	private IEnumerator color_swap(String from, string to) {
		
		if(from == to) yield break;
		weapon_active = true;
		weapon_array[2].current_points = 0;
		weapon_array[2].is_ready = 0;
		
		for(int temp_x = 0; temp_x < field_x; ++temp_x) {
			for(int temp_y = 0; temp_y < field_y; ++temp_y) {
				if(from == gamefield_array[temp_x, temp_y].name) {
					//change
					
					int id = return_tile_id(to);
					
					//set pos in code
					gamefield_array[temp_x,temp_y].name = game_stones[id].name;
					gamefield_array[temp_x,temp_y].graphic = game_stones[id].graphic;
					
					//show gfx
					Destroy(gamefield_array[temp_x,temp_y].@object.gameObject);
					
					if(color_swap_prefab) StartCoroutine(color_swap_effect(temp_x, temp_y));
					
					gamefield_array[temp_x,temp_y].@object = Instantiate(
						gamefield_array[temp_x,temp_y].graphic, 
						new Vector3(temp_x, temp_y, 0),
					    Quaternion.identity) as GameObject;

					// The old object's child coin was destroyed along with it, so the coin object
					// is rebuilt from got_value and placed again below when got_coin is set.
					if(gamefield_array[temp_x,temp_y].got_value == 1)
						gamefield_array[temp_x,temp_y].coin_object = Instantiate(coin_1_prefab, coin_1_prefab.position, 
							Quaternion.identity) as Transform;
					if(gamefield_array[temp_x,temp_y].got_value == 2)
						gamefield_array[temp_x,temp_y].coin_object = Instantiate(coin_2_prefab, coin_2_prefab.position, 
							Quaternion.identity) as Transform;
					if(gamefield_array[temp_x,temp_y].got_value == 5)
						gamefield_array[temp_x,temp_y].coin_object = Instantiate(coin_5_prefab, coin_5_prefab.position, 
							Quaternion.identity) as Transform;
					if(gamefield_array[temp_x,temp_y].got_value == 10)
						gamefield_array[temp_x,temp_y].coin_object = Instantiate(coin_10_prefab, coin_10_prefab.position, 
							Quaternion.identity) as Transform;

					if(gamefield_array[temp_x,temp_y].got_coin == true) place_coin(temp_x,temp_y);

					if(gamefield_array[temp_x,temp_y].got_freeze_coin == true) {
						gamefield_array[temp_x,temp_y].coin_object = Instantiate(freeze_coin_prefab, freeze_coin_prefab.position, 
							Quaternion.identity) as Transform;
						gamefield_array[temp_x,temp_y].coin_object.transform.position += 
							gamefield_array[temp_x,temp_y].@object.transform.position;
						gamefield_array[temp_x,temp_y].coin_object.transform.parent = 
							gamefield_array[temp_x,temp_y].@object.transform;
						StartCoroutine(show_coin(gamefield_array[temp_x,temp_y].coin_object.gameObject));
					}

					if(gamefield_array[temp_x,temp_y].got_bomb_coin == true) {
						gamefield_array[temp_x,temp_y].coin_object = Instantiate(bomb_coin_prefab, bomb_coin_prefab.position, 
							Quaternion.identity) as Transform;
						gamefield_array[temp_x,temp_y].coin_object.transform.position += 
							gamefield_array[temp_x,temp_y].@object.transform.position;
						gamefield_array[temp_x,temp_y].coin_object.transform.parent = 
							gamefield_array[temp_x,temp_y].@object.transform;
						StartCoroutine(show_coin(gamefield_array[temp_x,temp_y].coin_object.gameObject));
					}
					
					// The lock image is reapplied to the new object.
					if(gamefield_array[temp_x,temp_y].is_locked == true)
						gamefield_array[temp_x,temp_y].lock_me(locked_image);
					
					yield return new WaitForSeconds(color_swap_delay);
				}
			}
		}
		weapon_fired(0);
	}
	
	/// <summary>
	/// Clears weapon_active and runs the destroy, fall and match cycle with the given delay per
	/// destroyed block.
	/// </summary>
	private void weapon_fired(float delay) {
		
		weapon_active = false;
		StartCoroutine(move_and_check(delay));

	}
	
	
	/// <summary>
	/// Counts the weapon slots whose unlocked value is exactly 1.
	/// </summary>
	private int count_weapons() {
		
		int weapon_count = 0;
		
		for(int i = 0; i < weapon_array.Length; i+= 1) 
			if(weapon_array[i].unlocked == 1) weapon_count += 1;
				
		return weapon_count;
	}
}
