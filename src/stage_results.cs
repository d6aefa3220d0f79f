/*
 * Results panel for a stage. init finds the rows and stars by child name and shows the star rows
 * only for levels above zero. It then lights each star whose bit is set in game_data's star mask
 * for the given level and stage. Update refreshes the coin, hangar and mail counters and the best
 * score from game_data every frame. Start passes the current level and stage, and other code may
 * call init with another [level, stage] pair. clear removes the particle children left on the
 * stars.
 */
using UnityEngine;

public class stage_results : MonoBehaviour {

	Transform coins, finish, hangars, nocrashes, delivery, mails;
	Transform s_finish, s_nocrashes, s_distance;
	TextMesh t_coins,  t_hangars,  t_mails, t_delivery;
	TextMesh t_score;
	float[] timers;
	game_data _gamedata;
	game _game;
	public bool first = true;
	int result_level;
	int result_stage;
	float score, d_score, v_score;
	// Use this for initialization
	void Start () {
		_game = GameObject.Find("game").GetComponent<game>();
		_gamedata = game_data.Instance();
		int[] _val = new int[2];
		_val[0] = _gamedata.current_level;
		_val[1] = _gamedata.current_stage;
		init (_val);
	}
	public void init (int[] _arr) {
		_game = GameObject.Find("game").GetComponent<game>();
		_gamedata = game_data.Instance();
		timers = new float[4];
		finish = transform.FindChild("finish");
		coins =  transform.FindChild("coins");
		hangars = transform.FindChild("hangars");
		nocrashes =  transform.FindChild("nocrashes");
		delivery =  transform.FindChild("delivery");
		mails =  transform.FindChild("mails");
		// Each star is a child named "star" under the finish, nocrashes and delivery rows; if any
		// named child is missing, init throws.
		s_finish = finish.transform.FindChild("star");
		s_nocrashes = nocrashes.transform.FindChild("star");
		s_distance = delivery.transform.FindChild("star");
		t_score = transform.FindChild("score").gameObject.GetComponent("TextMesh") as TextMesh;
		t_coins = ((coins.transform.FindChild("result")).gameObject.GetComponent("TextMesh")) as TextMesh;
		t_hangars = ((hangars.transform.FindChild("result")).gameObject.GetComponent("TextMesh")) as TextMesh;
		t_mails = ((mails.transform.FindChild("result")).gameObject.GetComponent("TextMesh")) as TextMesh;
		(s_finish.gameObject.GetComponent("stage_star") as stage_star).enter = -1f;
		(s_nocrashes.gameObject.GetComponent("stage_star") as stage_star).enter = -1f;
		(s_distance.gameObject.GetComponent("stage_star") as stage_star).enter = -1f;
		first = true;

		score = 0f;
		d_score = 0f;
		v_score = 0f;
		// _arr must hold at least two entries: the level, then the stage.
		result_level = _arr [0];
		result_stage = _arr [1];


		// For level 0 or below, the three star rows are hidden, but the counters are still filled
		// in by Update.
		if (result_level <= 0) {
			finish.gameObject.SetActive(false);
			nocrashes.gameObject.SetActive(false);
			delivery.gameObject.SetActive(false);
		} else {
			finish.gameObject.SetActive(true);
			nocrashes.gameObject.SetActive(true);
			delivery.gameObject.SetActive(true);
		}
		// Bit 1 is finish, bit 2 is no crashes and bit 4 is distance. A mask of 5 lights finish
		// and distance. Setting enter to 0 shows a star lit at rest size with no pop and no
		// particles.
		int stars = _gamedata.get_stars_mask (result_level, result_stage);
		if ((stars & 1) != 0) {
			(s_finish.gameObject.GetComponent("stage_star") as stage_star).enter = 0f;
		} 
		if ((stars & 2) != 0) {
			(s_nocrashes.gameObject.GetComponent("stage_star") as stage_star).enter = 0f;
		} 
		if ((stars & 4) != 0) {
			(s_distance.gameObject.GetComponent("stage_star") as stage_star).enter = 0f;
		} 
	}
	/// <summary>
	/// The null checks let clear run before init has found the stars.
	/// </summary>
	public void clear(){
		if(s_finish != null)
			(s_finish.gameObject.GetComponent("stage_star") as stage_star).clear();
		if(s_nocrashes != null)
			(s_nocrashes.gameObject.GetComponent("stage_star") as stage_star).clear();
		if(s_distance != null)
			(s_distance.gameObject.GetComponent("stage_star") as stage_star).clear();
	}
	void Update () {
		// The counters are read each frame, so they follow changes in game_data without calling
		// init again.
		t_coins.text = _gamedata.stage_coins_collected ().ToString ()
			+ "/" + _gamedata.num_coins.ToString ();
		t_hangars.text = _gamedata.stage_owned_checkpoints ().ToString () 
			+ "/" + _gamedata.num_checkpoints.ToString ();
		t_mails.text = _gamedata.stage_mails_collected ().ToString () 
			+ "/" + _gamedata.num_mails.ToString ();
		t_score.text = _gamedata.stage_best_score().ToString();
	}
}
