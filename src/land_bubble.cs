/*
 * A floating bubble that bobs and pulses each frame. When the plane's real position enters its
 * half-scale box during RUNNING, it calls game.land_bubble once and starts a five-second timer.
 * The timer counts down only while the plane state is not 3; at zero, reset clears landed so the
 * bubble can be used again.
 */
using UnityEngine;

public class land_bubble : MonoBehaviour {

	private Vector3		scale;
	private Vector3		pos;
	private game 		_game;
	private game_data	_gamedata;
	private bool 		landed = false;
	private float 	    landout_timer = 0f;
	private dynamic_object		dob;

	void Start () 
	{
		scale = transform.localScale;
		pos = transform.localPosition;
		
		GameObject 		go = GameObject.Find("game");
		
		if(go)
		{
			_game = go.GetComponent("game") as game;
		}

		_gamedata = game_data.Instance();
		
		dob = gameObject.GetComponent("dynamic_object") as dynamic_object;
	}

	public void reset()
	{
		landed = false;
		landout_timer = 0f;
	}
	
	void Update ()
	{
		if(dob!=null)
		{
			pos = dob.get_position();
		}
		
		if(_game.get_plane_state() != 3 && landout_timer>0)
		{
			landout_timer-=Time.deltaTime;
			if(landout_timer <= 0)
			{
				reset();
			}
		}
		
		// When a dynamic_object supplies pos, the bob offset is skipped and only the scale pulse
		// applies.
		if(dob==null)
		transform.localPosition = new Vector3(
			pos.x+Mathf.Sin(Time.realtimeSinceStartup*5.1f)*0.0125f,
			pos.y+Mathf.Cos(Time.realtimeSinceStartup*3.7f)*0.125f,
			pos.z);

		transform.localScale = new Vector3(
			scale.x+Mathf.Sin(Time.realtimeSinceStartup*15.1f)*0.125f,
			scale.y+Mathf.Cos(Time.realtimeSinceStartup*13.7f)*0.125f,1);

		Vector3 pp=new Vector3(0,0,0);
		if(_game != null)
		pp = _game.get_plane_real_pos();

		if( _game != null && 
			_game.get_game_state() == (int)game_state.RUNNING && !landed)
		{
			if(Mathf.Abs(pp.x-transform.position.x)<scale.x/2)
			if(Mathf.Abs(pp.y-transform.position.y)<scale.y/2)
			{
				landed = true;
				
				if( _game != null )
				{
					_game.land_bubble(transform);
				}
				landout_timer = 5;
			}

		}
		
		// Alpha is 1 − sin(t/5·π), so it is 1 at t=5 and at t=0 and drops to about 0 at t=2.5,
		// fading the bubble out and back in.
		renderer.material.color = new Color(1,1,1,1-Mathf.Sin(landout_timer/5*3.14f));
	}
}
