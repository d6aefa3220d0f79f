using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Player progress kept in memory: owned items, the coin wallet, what this run has collected and
/// the best results of every stage. Levels and stages are the scene's level components under
/// "levels" and their stage children, both in child order.
/// </summary>
public class game_data {

	private static game_data instance;

	public static game_data Instance()
	{
		if(instance == null)
			instance = new game_data();
		return instance;
	}

	public int current_level;
	public int current_stage;
	public int current_verse = 1;

	// Owned items, nonzero means owned.
	public int no_ads;
	public int magnet;
	public int compass;
	public int chest;
	public int enemy;
	public int air;

	public int wallet;

	// Totals of the stage being played, counted from its map.
	public int num_coins;
	public int num_mails;
	public int num_checkpoints;
	/// <summary>
	/// Whole units flown in this run.
	/// </summary>
	public int broom_score;
	/// <summary>
	/// Star mask of the finished stage before the finish was recorded.
	/// </summary>
	public int previous_stars;
	public float promo_time;
	public float fade_white;
	public int time_machine_pos;

	// This run.
	private List<int> coins = new List<int>();
	private int key = -1;
	private List<int> doors = new List<int>();
	private List<int> mails = new List<int>();
	private int delivered;
	private List<Transform> checkpoints = new List<Transform>();
	private int crashes;

	private class stage_record
	{
		public int stars;
		public int coins;
		public int mails;
		public int score;
		public bool is_new;
	}

	private Dictionary<int, stage_record> records = new Dictionary<int, stage_record>();
	private List<int> unlocked = new List<int>();
	private Transform levels;

	private stage_record record(int l, int s)
	{
		stage_record r;
		if(!records.TryGetValue(l*1000+s, out r))
		{
			r = new stage_record();
			records[l*1000+s] = r;
		}
		return r;
	}

	private level get_level(int l)
	{
		if(levels == null)
			levels = GameObject.Find("levels").transform;
		return levels.GetChild(l).GetComponent<level>();
	}

	/// <summary>
	/// The stage components of level l in child order.
	/// </summary>
	public List<stage> get_stages(int l)
	{
		List<stage> st = new List<stage>();
		Transform lv = get_level(l).transform;
		for(int i=0;i<lv.childCount;i++)
		{
			stage s = lv.GetChild(i).GetComponent<stage>();
			if(s != null)
				st.Add(s);
		}
		return st;
	}

	public void start_run()
	{
		coins.Clear();
		key = -1;
		doors.Clear();
		mails.Clear();
		delivered = 0;
		checkpoints.Clear();
		crashes = 0;
		broom_score = 0;
	}

	public void coin_collected(int id)
	{
		if(!coins.Contains(id))
			coins.Add(id);
	}

	public int num_coins_collected()
	{
		return coins.Count;
	}

	public void key_collected(int id)
	{
		key = id;
	}

	/// <summary>
	/// Keys carried, at most one.
	/// </summary>
	public int keys_collected()
	{
		return key >= 0 ? 1 : 0;
	}

	/// <summary>
	/// Uses the carried key on door id.
	/// </summary>
	public void open_door(int id)
	{
		key = -1;
		doors.Add(id);
	}

	/// <summary>
	/// Returns the id of the carried key, or -1, and drops it.
	/// </summary>
	public int lose_key()
	{
		int k = key;
		key = -1;
		return k;
	}

	public void mail_collected(int id)
	{
		mails.Add(id);
	}

	/// <summary>
	/// Mails carried and not delivered yet; a mailbox takes a delivery only when this is nonzero.
	/// </summary>
	public int mails_delivered()
	{
		return mails.Count;
	}

	public void deliver_mails()
	{
		delivered += mails.Count;
		mails.Clear();
	}

	/// <summary>
	/// Returns the ids of the carried mails and drops them.
	/// </summary>
	public int[] lose_mails()
	{
		int[] m = mails.ToArray();
		mails.Clear();
		return m;
	}

	public int num_mails_delivered()
	{
		return delivered;
	}

	public void own_checkpoint(Transform t)
	{
		if(!checkpoints.Contains(t))
			checkpoints.Add(t);
	}

	public int stage_owned_checkpoints()
	{
		return checkpoints.Count;
	}

	public void crash()
	{
		crashes++;
	}

	/// <summary>
	/// Records the finish of the current stage: bit 1 finished, 2 no crash in the run, 4 all the
	/// stage's mails delivered. The next stage opens and is marked new the first time.
	/// </summary>
	public void finish_stage()
	{
		stage_record r = record(current_level, current_stage);
		previous_stars = r.stars;
		int mask = 1;
		if(crashes == 0) mask |= 2;
		if(delivered >= num_mails) mask |= 4;
		r.stars |= mask;
		r.coins = Mathf.Max(r.coins, num_coins_collected());
		r.mails = Mathf.Max(r.mails, delivered);
		int score = broom_score;
		if((mask & 1) != 0) score += 100;
		if((mask & 2) != 0) score += 1000;
		if((mask & 4) != 0) score += 500;
		r.score = Mathf.Max(r.score, score);
		if((previous_stars & 1) == 0 && current_stage+1 < get_stages(current_level).Count)
			record(current_level, current_stage+1).is_new = true;
	}

	public int stage_coins_collected()
	{
		return record(current_level, current_stage).coins;
	}

	public int stage_mails_collected()
	{
		return record(current_level, current_stage).mails;
	}

	public int stage_best_score()
	{
		return record(current_level, current_stage).score;
	}

	public int get_stars_mask(int l, int s)
	{
		return record(l, s).stars;
	}

	public string get_name(int l)
	{
		return get_level(l).gameObject.name;
	}

	public int get_coins_needed(int l)
	{
		return get_level(l).cost;
	}

	public int get_stars_needed(int l)
	{
		return get_level(l).access_stars;
	}

	/// <summary>
	/// 0 open, 1 locked with fewer stars than the level asks, 2 locked but can be bought with coins.
	/// </summary>
	public int get_locked(int l)
	{
		level lv = get_level(l);
		if(!lv.locked || unlocked.Contains(l))
			return 0;
		int stars = 0;
		foreach(stage_record r in records.Values)
			for(int b=0;b<3;b++)
				if((r.stars & (1<<b)) != 0) stars++;
		return stars < lv.access_stars ? 1 : 2;
	}

	public void unlock_level(int l)
	{
		unlocked.Add(l);
		record(l, 0).is_new = true;
	}

	public bool get_stage_locked(int l, int s)
	{
		if(s == 0)
			return get_locked(l) != 0;
		return (get_stars_mask(l, s-1) & 1) == 0;
	}

	public bool get_new_stage(int l, int s)
	{
		return record(l, s).is_new;
	}

	public void clear_new_stage(int l, int s)
	{
		record(l, s).is_new = false;
	}
}
