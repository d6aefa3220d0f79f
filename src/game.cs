using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a stage: starts it from a stage button, keeps the plane, oxygen and pickups, handles
/// landing, death and restart, and records the finish. Lives on the GameObject "game" beside
/// input, an AudioSource, ios_billing, ios_gamecenter and language.
/// </summary>
public class game : MonoBehaviour {

	public Transform ptc_stars_prefab;
	public Transform ptc_open_door_prefab;
	public Transform ptc_mailbox_prefab;
	public AudioClip snd_unlock;
	public AudioClip snd_opendoor;
	public AudioClip snd_key;

	public Transform earn_coin_prefab;
	public Transform spend_coin_prefab;
	public Transform lost_coin_prefab;
	public Transform lost_key_prefab;
	public Transform lost_mail_prefab;

	/// <summary>
	/// Rows of the language pack, six strings each.
	/// </summary>
	public List<string[]> language_strings;

	// Shop items in the order of the shop's buttons; the coin packs are consumables.
	private static string[] skus = new string[]{"noads","25coins","50coins","100coins","magnet","compass","chest","enemy","air"};

	private game_data	_gamedata;
	private ios_billing	billing;
	private int			state = (int)game_state.MENU;
	private bool		paused;

	private GameObject	plane;
	private control		plane_control;
	private input		plane_input;
	private hud			_hud;
	private Transform	levels;
	private end_results	results;
	private oxy_bar		oxy;
	private napsmap		map;
	private stage		current;

	private float		oxy_value = 1f;
	private float		timer;
	private float		distance;
	private float		speed;
	private Vector3		last_pos;

	private bool		landed;
	private bool		released;
	private Transform	checkpoint;
	private int			lost_key = -1;
	private int[]		lost_mails = new int[0];

	void Start ()
	{
		_gamedata = game_data.Instance();

		plane = GameObject.Find("plane");
		plane_control = plane.GetComponent<control>();
		plane_input = plane.GetComponent<input>();

		levels = GameObject.Find("levels").transform;
		GameObject front = GameObject.Find("front");
		_hud = front.GetComponent<hud>();
		results = front.GetComponentInChildren<end_results>(true);
		oxy = front.GetComponentInChildren<oxy_bar>(true);
		if(results != null) results.gameObject.SetActive(false);
		if(oxy != null) oxy.turn_off();

		billing = GetComponent<ios_billing>();
		if(billing != null)
		{
			foreach(string sku in skus)
				billing.addProduct(sku);
			billing.init_store(string.Empty);
			foreach(string sku in skus)
				if(!sku.Contains("coins"))
					billing.is_purchased(sku);
		}
	}

	/// <summary>
	/// Sent by floating_button: function_id then data. 100+s starts stage s of level data, 1 unlocks
	/// level data with coins, 2 buys shop item data, 3 pauses.
	/// </summary>
	void button_click(int[] pack)
	{
		if(pack[0] >= 100)
		{
			if(!_gamedata.get_stage_locked(pack[1], pack[0]-100))
				start_stage(pack[1], pack[0]-100);
		}
		else if(pack[0] == 1)
		{
			int l = pack[1];
			if(_gamedata.get_locked(l) == 2 && _gamedata.wallet >= _gamedata.get_coins_needed(l))
			{
				_gamedata.wallet -= _gamedata.get_coins_needed(l);
				_gamedata.unlock_level(l);
				spawn(spend_coin_prefab, get_plane_real_pos());
				audio.PlayOneShot(snd_unlock);
			}
		}
		else if(pack[0] == 2)
		{
			string sku = skus[pack[1]];
			if(sku.Contains("coins"))
				billing.purchase_consumable(sku);
			else
				billing.purchase(sku);
		}
		else if(pack[0] == 3)
			paused = true;
	}

	/// <summary>
	/// The inverted click: resumes for the pause button.
	/// </summary>
	void button_click_wrong(int[] pack)
	{
		if(pack[0] == 3)
			paused = false;
	}

	private void start_stage(int l, int s)
	{
		_gamedata.current_level = l;
		_gamedata.current_stage = s;
		_gamedata.start_run();

		for(int i=0;i<levels.childCount;i++)
			foreach(stage st in _gamedata.get_stages(i))
				if(st.map != null) st.map.gameObject.SetActive(false);
		current = _gamedata.get_stages(l)[s];
		current.map.gameObject.SetActive(true);
		map = current.map.GetComponent<napsmap>();

		coin[] cs = current.map.GetComponentsInChildren<coin>(true);
		mail[] ms = current.map.GetComponentsInChildren<mail>(true);
		key[] ks = current.map.GetComponentsInChildren<key>(true);
		door[] ds = current.map.GetComponentsInChildren<door>(true);
		_gamedata.num_coins = 0;
		_gamedata.num_mails = 0;
		for(int i=0;i<cs.Length;i++)
		{
			cs[i].set_id(i);
			cs[i].reset(false);
			if(!cs[i].hud) _gamedata.num_coins++;
		}
		for(int i=0;i<ms.Length;i++)
		{
			ms[i].set_id(i);
			ms[i].reset(false);
			if(!ms[i].hud) _gamedata.num_mails++;
		}
		for(int i=0;i<ks.Length;i++)
		{
			ks[i].set_id(i);
			ks[i].collected = false;
		}
		for(int i=0;i<ds.Length;i++)
		{
			ds[i].set_id(i);
			ds[i].gameObject.SetActive(true);
		}
		foreach(enemy_collider e in current.map.GetComponentsInChildren<enemy_collider>(true))
			e.gameObject.SetActive(true);
		foreach(mailbox mb in current.map.GetComponentsInChildren<mailbox>(true))
			mb.reset();
		land_bubble[] lbs = current.map.GetComponentsInChildren<land_bubble>(true);
		foreach(land_bubble lb in lbs)
			lb.reset();
		_gamedata.num_checkpoints = lbs.Length;
		foreach(teleport tp in current.map.GetComponentsInChildren<teleport>(true))
			tp.reset();
		foreach(dynamic_object dob in current.map.GetComponentsInChildren<dynamic_object>(true))
			dob.reset();

		checkpoint = null;
		distance = 0;
		if(results != null) results.gameObject.SetActive(false);
		_gamedata.fade_white = 1f;
		restart();
	}

	// A crashed control cannot fly again, so every (re)start gives the plane a fresh one.
	private void restart()
	{
		DestroyImmediate(plane_control);
		plane_control = plane.AddComponent<control>();
		plane_control.set_pos(checkpoint != null ? checkpoint.position : current.transform.position);
		plane.renderer.material.color = new Color(1f, 1f, 1f, 1f);
		// Spilled items go back in place only now, so the dying plane cannot take them again.
		foreach(key ky in map.GetComponentsInChildren<key>(true))
			if(ky.get_id() == lost_key) ky.collected = false;
		foreach(mail ml in map.GetComponentsInChildren<mail>(true))
			if(System.Array.IndexOf(lost_mails, ml.get_id()) >= 0) ml.reset(false);
		lost_key = -1;
		lost_mails = new int[0];
		last_pos = plane.transform.position;
		landed = false;
		if(checkpoint != null)
			land_bubble(checkpoint);
		oxy_value = 1f;
		if(oxy != null) oxy.turn_on();
		state = (int)game_state.RUNNING;
	}

	void Update ()
	{
		if(plane_control != null)
			plane_control.enabled = state == (int)game_state.RUNNING && !paused && !landed;

		if(state == (int)game_state.ANIMATION)
		{
			timer -= Time.deltaTime;
			if(timer <= 0)
				state = (int)game_state.RUNNING;
		}
		else if(state == (int)game_state.DYING)
		{
			timer -= Time.deltaTime;
			plane.renderer.material.color = new Color(1f, 1f, 1f, Mathf.Max(timer, 0f));
			if(timer <= 0)
				restart();
		}
		else if(state == (int)game_state.RUNNING && !paused)
		{
			_gamedata.fade_white = Mathf.Max(_gamedata.fade_white-Time.deltaTime, 0f);
			_gamedata.time_machine_pos++;
			if(landed)
			{
				// Taking off needs a new press after landing.
				if(!plane_input.get_click(MouseButton.Left)) released = true;
				else if(released) landed = false;
			}
			else
				oxy_value = Mathf.Max(oxy_value-Time.deltaTime/20f, 0f);

			if(!plane_control.get_alive() || oxy_value <= 0)
				die(0);
			else if(get_plane_real_pos().x > map.transform.position.x + map.tileWidth*map.tilemapWidth/2f*map.transform.localScale.x)
				finish();
		}
	}

	void LateUpdate ()
	{
		if(plane == null) return;
		if(landed)
			plane_control.set_pos(checkpoint.position);
		Vector3 p = plane.transform.position;
		speed = Time.deltaTime > 0 ? Vector3.Distance(p, last_pos)/Time.deltaTime : 0;
		if(state == (int)game_state.RUNNING)
		{
			distance += Vector3.Distance(p, last_pos);
			_gamedata.broom_score = Mathf.FloorToInt(distance);
		}
		last_pos = p;
	}

	private void finish()
	{
		_gamedata.finish_stage();
		state = (int)game_state.MENU;
		plane_control.enabled = false;
		if(oxy != null) oxy.turn_off();
		if(results != null)
		{
			results.gameObject.SetActive(true);
			results.init(new int[]{_gamedata.current_level, _gamedata.current_stage});
			results.clear();
		}
	}

	/// <summary>
	/// Once per life: counts the crash, spills the carried key and mails (back in place at the
	/// restart) and fades the plane out for a second before it restarts.
	/// </summary>
	public void die(int type)
	{
		if(state != (int)game_state.RUNNING) return;
		_gamedata.crash();
		state = (int)game_state.DYING;
		timer = 1f;
		plane_control.enabled = false;
		landed = false;
		Vector3 p = get_plane_real_pos();

		lost_key = _gamedata.lose_key();
		if(lost_key >= 0)
			spawn(lost_key_prefab, p);
		lost_mails = _gamedata.lose_mails();
		foreach(int m in lost_mails)
			spawn(lost_mail_prefab, p);
	}

	public void earn_coin()
	{
		_gamedata.wallet++;
	}

	public void coin_collect(int id)
	{
		_gamedata.coin_collected(id);
		spawn(earn_coin_prefab, get_plane_real_pos());
	}

	public void key_collect(int id)
	{
		_gamedata.key_collected(id);
	}

	public void mail_collect(int id)
	{
		_gamedata.mail_collected(id);
	}

	public void mail_delivery()
	{
		_gamedata.deliver_mails();
	}

	public void kill_enemy(Transform t)
	{
		t.gameObject.SetActive(false);
		spawn(ptc_stars_prefab, t.position);
	}

	public void play_sound(AudioClip clip)
	{
		audio.PlayOneShot(clip);
	}

	/// <summary>
	/// Holds the plane on the bubble, refills the oxygen and makes the bubble the restart point.
	/// </summary>
	public void land_bubble(Transform t)
	{
		landed = true;
		released = false;
		oxy_value = 1f;
		checkpoint = t;
		_gamedata.own_checkpoint(t);
		plane_control.set_pos(t.position);
	}

	public void teleport(Transform t)
	{
		plane_control.set_pos(t.position);
		last_pos = t.position;
		teleport tp = t.GetComponent<teleport>();
		if(tp != null)
		{
			tp.use();
			if(tp.get_tiles_texture() != null && tp.get_col_tiles_texture() != null)
				map.assign_tiles(tp.get_tiles_texture(), tp.get_col_tiles_texture());
		}
	}

	public void cutscene_on(float time, int verse)
	{
		state = (int)game_state.ANIMATION;
		timer = time;
		_gamedata.current_verse = verse;
	}

	// Sent by ios_billing once the store confirms a purchase.
	void purchased(string sku)
	{
		if(!sku.Contains("coins"))
			PlayerPrefs.SetInt("pch_"+sku, 0xabcf);
		purchased_true(sku);
	}

	void purchased_true(string sku)
	{
		switch(sku)
		{
			case "noads": _gamedata.no_ads = 1; break;
			case "25coins": _gamedata.wallet += 25; break;
			case "50coins": _gamedata.wallet += 50; break;
			case "100coins": _gamedata.wallet += 100; break;
			case "magnet": _gamedata.magnet = 1; break;
			case "compass": _gamedata.compass = 1; break;
			case "chest": _gamedata.chest = 1; break;
			case "enemy": _gamedata.enemy = 1; break;
			case "air": _gamedata.air = 1; break;
		}
	}

	void init_language_strings(int n)
	{
		language_strings = new List<string[]>(n);
	}

	void add_language_string(string[] row)
	{
		language_strings.Add(row);
	}

	private void spawn(Transform prefab, Vector3 p)
	{
		if(prefab == null) return;
		Instantiate(prefab, p, Quaternion.identity);
	}

	public int get_game_state()
	{
		return state;
	}

	public bool get_paused()
	{
		return paused;
	}

	public GameObject get_plane()
	{
		return plane;
	}

	public Vector3 get_plane_pos()
	{
		return plane_control != null ? plane_control.get_pos() : new Vector3(0, 0, 0);
	}

	public Vector3 get_plane_real_pos()
	{
		return plane.transform.position;
	}

	/// <summary>
	/// 0 flying, 3 landed on a bubble.
	/// </summary>
	public int get_plane_state()
	{
		return landed ? 3 : 0;
	}

	/// <summary>
	/// Units per second over the last frame.
	/// </summary>
	public float get_speed()
	{
		return speed;
	}

	/// <summary>
	/// The plane's heading in turns.
	/// </summary>
	public float get_angular_factor()
	{
		return plane.transform.localRotation.eulerAngles.z/360f;
	}

	public float get_oxy_value()
	{
		return oxy_value;
	}

	public napsmap get_map()
	{
		return map;
	}

	public hud get_hud()
	{
		return _hud;
	}
}
