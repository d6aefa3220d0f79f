/*
 * Animates a coin from a 4x4 sprite sheet, pulls it toward the plane while the magnet is on, and
 * reports a pickup to the game. Update advances a frame counter while the game runs and picks a
 * sheet cell from it. It tints the material by the collected state and tests overlap with the
 * plane's position. On overlap the coin marks itself collected, calls coin_collect with its id,
 * snaps back to its start position and spawns the star particles. reset restores the start
 * position and sets the collected flag, capturing the start position first if Start has not run
 * yet.
 */
using UnityEngine;
public class coin : MonoBehaviour {
	public bool hud = false;
	public bool anim_anyway = false;
	public float fr_offset = 0.0f;
	private game _game;
	private game_data _gamedata;
	private float frame;
	private Vector3 start_pos;
	private Vector3 spd_pos;
	public float spd = 1.0f;
	private int id = -1;
	private bool first_time = true;
	public bool collected = false;
	public void set_id(int _id)
	{
		id = _id;
	}
	public int get_id()
	{
		return id;
	}
	void Start () {
		GameObject go = GameObject.Find("game");
	    if(go)
	        _game = go.GetComponent<game>();
	    _gamedata = game_data.Instance();
		frame = fr_offset;
		if(first_time)
			start_pos = transform.localPosition;
		first_time = false;
		renderer.material.mainTextureScale = new Vector2(1.0f/4.0f, 1.0f/4.0f);
	}
	public void reset(bool cl)
	{
		if(first_time)
			start_pos = transform.localPosition;
		transform.localPosition = start_pos;
		collected = cl;
		first_time = false;
	}
	void Update () 
    {

        Vector3 plane_pos = new Vector3(0.0f, 0.0f, 0.0f);
        if (_game != null)
        {
            plane_pos = _game.get_plane_real_pos();
        }
			
        // Advances 30 frames per second, scaled by spd.
        if (anim_anyway || (_game == null) || ((_game.get_game_state() == (int)game_state.RUNNING) && !_game.get_paused()))
            frame += Time.deltaTime * 30.0f * spd;
			
		// Unless anim_anyway is set, a stopped or paused game pins the frame at 3, the last cell
		// of the first row.
		if(!anim_anyway)
		if((_game != null))
		if((_game.get_game_state()!=(int)game_state.RUNNING) || (_game.get_paused()))
			frame = 3.0f;
			
		// Example: frame 9.4 floors to 9, giving q=1 and q2=2, so px=0.25, py=0.75 and a vertical
		// offset of 0.25-0.75=-0.5.
		float q = Mathf.FloorToInt(frame) % 4;
		float q2 = Mathf.FloorToInt(frame/4.0f) % 4;
		
		float px = q/4.0f;
		float py = 1.0f/4.0f * q2 + 1.0f/4.0f;
            
		renderer.material.mainTextureOffset = new Vector2(px, (1.0f/4.0f) - py);
		
		if(collected)
		{
			renderer.material.color = new Color(0.5f, 0.5f,0.5f, 0.25f);
		}
		else
		{
			renderer.material.color = new Color(1.0f, 1.0f, 1.0f);
		}

        plane_pos.z = 0;

        Vector3 loc_pos = transform.localPosition;
        loc_pos.z = 0;
		
		// The magnet pulls the coin only within 3 units in XY, with Z ignored; spd_pos keeps the
		// SmoothDamp velocities from one frame to the next.
		if (!hud && !collected && _gamedata.magnet != 0 )
        if(Vector3.Distance(plane_pos, loc_pos) < 3)
        {
            renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);            
            loc_pos.x = Mathf.SmoothDamp(loc_pos.x, plane_pos.x, ref spd_pos.x, 0.25f, 500f);
            loc_pos.y = Mathf.SmoothDamp(loc_pos.y, plane_pos.y, ref spd_pos.y, 0.25f, 500f);
            loc_pos.z = transform.localPosition.z;
            transform.localPosition = loc_pos;            
        }
        

        if ((_game != null) && (_game.get_game_state() == (int)game_state.RUNNING))
        if (!hud && !collected)
        if (Mathf.Abs(plane_pos.x - transform.position.x) < transform.localScale.x)
        if (Mathf.Abs(plane_pos.y - transform.position.y) < transform.localScale.y)
		{
			collected = true;
			if(_game != null)
			_game.coin_collect(id);
			transform.localPosition = start_pos;
			
			if(_game != null)
			{
				Transform ptc = Instantiate(_game.ptc_stars_prefab, new Vector3(0, 0, 0), Quaternion.identity) as Transform;
				ptc.transform.localPosition = transform.position;
				ptc.gameObject.name = "ptc";
			}
		}
	}
}
