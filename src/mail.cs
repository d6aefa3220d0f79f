/*
 * A mail pickup that spins while the game runs. It dims once collected, and when the player has
 * the magnet it drifts toward a plane within 3 units. When the plane's position falls inside the
 * pickup's scale on x and y, it reports its id to the game, spawns a star effect, marks itself
 * collected and returns to its start point. hud copies only spin and show state.
 */
using UnityEngine;

public class mail : MonoBehaviour {
	/// <summary>
	/// Stays -1 until set_id is called. This value is what mail_collect receives.
	/// </summary>
	private int id = -1;
	
	public bool hud;
	private game _game;
	private game_data _gamedata;
	
	private float angle;
	public float fr_offset;
	public bool collected;
	private Vector3 start_pos;
	private Vector3 spd_pos;
	
	private bool first_time = true;
	
	public float spd = 1f;
	
	public void set_id(int _id)
	{
		id = _id;
	}
	
	public int get_id()
	{
		return id;
	}
	
	void Start () {
		GameObject gameobj = GameObject.Find("game");
		
		if(gameobj)
		{
			_game = gameobj.GetComponent<game>();
		}
		
		_gamedata = game_data.Instance();
		
		if(first_time)
		{
			// Whichever of Start or reset runs first captures the home position, and later calls
			// reuse it.
			start_pos = transform.localPosition;
		}
		
		first_time = false;
	}
	
	public void reset(bool cl)
	{
		if(first_time)
		{
			start_pos = transform.localPosition;
		}
		transform.localPosition = start_pos;
		
		collected = cl;
		
		first_time = false;
	}
	
	void Update () {
		Vector3 plane_pos = new Vector3(0f, 0f, 0f);
		
		if(_game != null)
		{
			plane_pos = _game.get_plane_pos();
		}
		
		if(_game == null || (_game.get_game_state() == (int)game_state.RUNNING && !_game.get_paused()))
		{
			angle += Time.deltaTime * 500f;
		}
		
		transform.localRotation = Quaternion.Euler(0, angle, 125f);
		
		if(_game != null)
		{
			if(_game.get_game_state() != (int)game_state.RUNNING || _game.get_paused())
			{
				// Pausing or leaving the running state resets the spin, so it restarts from the
				// face-on angle.
				angle = 0f;
			}
		}
		
		if(collected)
		{
			renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
		}
		else
		{
			renderer.material.color = new Color(1f, 1f, 1f, 1f);
		}
		
		plane_pos.z = 0;
		
		Vector3 pos = transform.localPosition;
		pos.z = 0;
		
		// The magnet pull uses distance in the x-y plane only, since both z values were zeroed
		// above.
		if(!hud && !collected && _gamedata.magnet != 0 && Vector3.Distance(plane_pos, pos) < 3f)
		{
			renderer.material.color = new Color(1f, 1f, 1f, 0.5f);
			pos.x = Mathf.SmoothDamp(pos.x, plane_pos.x, ref spd_pos.x, 0.25f, 500);
			pos.y = Mathf.SmoothDamp(pos.y, plane_pos.y, ref spd_pos.y, 0.25f, 500);
			pos.z = transform.localPosition.z;
			transform.localPosition = pos;
		}
		
		if(_game != null && !hud && !collected)
		{
			// The hit box extends a full localScale on each side of the pickup's world position.
			if(Mathf.Abs(plane_pos.x-transform.position.x) < transform.localScale.x)
			{
				if(Mathf.Abs(plane_pos.y-transform.position.y) < transform.localScale.y)
				{
					if(_game != null)
					{
						_game.mail_collect(id);
					}
					
					if(_game != null)
					{
						Transform particle = (Transform)Instantiate(_game.ptc_stars_prefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
						particle.transform.localPosition = transform.position;
						particle.gameObject.name = "ptc";
					}
					
					collected = true;
					transform.localPosition = start_pos;
				}
			}
		}
	}
}
