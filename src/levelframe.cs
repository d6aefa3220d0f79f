/*
 * Keeps one level tab in sync with game_data every frame. Each child of tab whose name contains
 * stage and that carries a stageframe becomes the next stage index. For each such child it copies
 * lock state, star mask, the current flag and alpha, and sets the child's button texture, enabled
 * state, function id and level data. It also shows the level name and, for a locked level, its
 * coin and star requirements.
 */
using UnityEngine;

public class levelframe : MonoBehaviour {


	private game 		_game;

	private game_data	_gamedata;
	
	private Transform	tab;
	private TextMesh	name;
	private Transform	lock_stars;
	private Transform	lock_coins;	
	
	private Transform	glow;
	
	private static int[]      levs = new int[]{2,0,1,2,3};
	
public int level_id;

	private bool initialized;
	
	// Use this for initialization
	void Start () 
	{
		_game			= GameObject.Find("game").GetComponent("game") as game;
		_gamedata 		= game_data.Instance();
		
		tab 			= transform.FindChild("tab");
		name 			= (tab.transform.FindChild("name").gameObject.GetComponent("TextMesh")as TextMesh);

		lock_stars		= tab.transform.FindChild("stars_need");
		lock_coins		= tab.transform.FindChild("coins_need");
		

		glow = lock_coins.FindChild("glow");
		glow.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns the x position of the st-th stage child scaled by tab's x scale, counting children
	/// by the same filters Update uses; it returns 0 when tab is unset or st is past the last
	/// stage.
	/// </summary>
	public float get_stage_position(int st)
	{
		int at = 0;
		
		if(tab != null)
		for(int i=0;i<tab.childCount;i++)
		{
			if(!tab.transform.GetChild(i).gameObject.name.Contains("stage"))
			continue;
			
			stageframe stf = tab.transform.GetChild(i).gameObject.GetComponent("stageframe") as stageframe;
			
			if(stf == null)
			continue;
			
			if(at == st)
			{				
				return stf.transform.localPosition.x*tab.transform.localScale.x;
			}
			at++;
		}
		
		return 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		int at = 0;
		for(int i=0;i<tab.childCount;i++)
		{
			if(!tab.transform.GetChild(i).gameObject.name.Contains("stage"))
			continue;
			
			stageframe stf = tab.transform.GetChild(i).gameObject.GetComponent("stageframe") as stageframe;
			
			if(stf == null)
			continue;
			
			// A newly opened stage fires once: the stageframe gets enter, the HUD arrow points at
			// it, and game_data clears the flag.
			if(_gamedata.get_new_stage(level_id,at))
			{
				stf.enter = 1;
				_game.get_hud().stage_arrow_on(stf.transform);
				_gamedata.clear_new_stage(level_id,at);
			}
			
			stf.locked = _gamedata.get_stage_locked(level_id,at);
			stf.lv_locked  = _gamedata.get_locked(level_id ) != 0;
			stf.stars_mask = _gamedata.get_stars_mask(level_id,at);
			stf.stage_state = 0;
			if(at < 3)
			{
				stf.stage_state = 1;
			}
			stf.id = at;
			stf.lv_id = level_id;
			
			// get_locked returns an int, and a value of 1 dims the stage and the tab. Any non-zero
			// value still counts as locked for lv_locked, the texture and the lock panels; current
			// is refreshed only on the unlocked path.
			if(_gamedata.get_locked(level_id ) == 1)
			{
				stf.alpha = 0.25f;
				tab.renderer.material.color = new Color(1,1,1,0.5f);
			}
			else
			{
				stf.alpha = 1f;
				stf.current =  _gamedata.current_level == level_id && _gamedata.current_stage == at;
				tab.renderer.material.color = new Color(1,1,1,1f);
			}
			
			// Texture choice: a locked level gives 28; a locked stage in an open level gives 28 if
			// it is stage 7 or level_id ≤ 0, otherwise 31; an open stage gives 20.
			if(_gamedata.get_locked(level_id ) != 0)
				((floating_button)stf.transform.FindChild("button")
					.gameObject.GetComponent("floating_button")).texture_id = 28;
				else
					if(_gamedata.get_stage_locked(level_id,at))
				((floating_button)stf.transform.FindChild("button")
					.gameObject.GetComponent("floating_button")).texture_id = (at == 7 || level_id<=0)?28:31;
				else
				((floating_button)stf.transform.FindChild("button")
					.gameObject.GetComponent("floating_button")).texture_id = 20;
			
			// Buttons work only in unlocked levels; each button also gets function_id 100 plus the
			// stage index (the third stage sends 102) and the level id as data.
			if(_gamedata.get_locked(level_id ) != 0)
			((floating_button)stf.transform.FindChild("button")
				.gameObject.GetComponent("floating_button")).working = false;
			else
			((floating_button)stf.transform.FindChild("button")
				.gameObject.GetComponent("floating_button")).working = true;
			
			((floating_button)stf.transform.FindChild("button")
				.gameObject.GetComponent("floating_button")).function_id = 100+at;
			((floating_button)stf.transform.FindChild("button")
				.gameObject.GetComponent("floating_button")).data = level_id;
			
			at++;
			
			tab.gameObject.SetActive(true);
		}
		
		name.text = _gamedata.get_name(level_id); 
		
		if(_gamedata.get_locked(level_id ) != 0 )
		{
			lock_stars.gameObject.SetActive(true);
			lock_coins.gameObject.SetActive(true);
			
			 (lock_coins.FindChild("num").gameObject.GetComponent("TextMesh") as TextMesh)	.text
				= _gamedata.get_coins_needed(level_id).ToString();
			 (lock_stars.FindChild("num").gameObject.GetComponent("TextMesh") as TextMesh)	.text
				= _gamedata.get_stars_needed(level_id).ToString();
			
			// The glow appears only on the locked level directly after current_level while
			// promo_time is positive. It switches on in the first frame, and later frames pulse
			// its alpha between 0 and 1 about 0.8 times a second.
			if(_gamedata.promo_time > 0 && _gamedata.current_level+1 == level_id)
			{
				if(!glow.active)
				{
					glow.gameObject.SetActive(true);
				}
				else
				{
					glow.renderer.material.color = new Color(1,1,1,Mathf.Sin(Time.realtimeSinceStartup*5)*0.5f+0.5f);
				}
			}
			else if(glow.active)
			{
				glow.gameObject.SetActive(false);
			}
			
			(lock_coins.gameObject.GetComponent("floating_button") as floating_button).data = level_id;
			(lock_stars.gameObject.GetComponent("floating_button") as floating_button).data = level_id;
			
		}
		else
		{
			lock_stars.gameObject.SetActive(false);
			lock_coins.gameObject.SetActive(false);
		}
	}
}
