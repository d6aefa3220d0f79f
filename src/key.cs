/*
 * A collectible key that wobbles and is picked up when the plane comes within its scale of the
 * key's centre. Pickup needs the game not to be animating, the key not to be a HUD copy and not
 * yet collected, and no key collected so far. It then reports its id to game, stops its own
 * particle child, spawns a star burst and plays a sound.
 */
using UnityEngine;

public class key : MonoBehaviour {
	
	public bool 				hud;
	private float				timer;
	
	private int 				id = -1;
	
	public bool 				collected = false;
	
	private game 				_game;
	private game_data			_gamedata;
	
	public void				set_id(int _id){id = _id;}
	public int				get_id(){return id;}
	
	void Start () 
	{	
		GameObject 		go = GameObject.Find("game");
		
		if(go)
		{
			_game = go.GetComponent("game") as game;
		}

		_gamedata = game_data.Instance();
		Debug.Log("start key");
	}
	
	// Update is called once per frame
	void Update () 
	{
		timer += Time.deltaTime;
		
		transform.localRotation = Quaternion.Euler(0f,0f,Mathf.Sin(timer*4)*3.5f);
		
		Vector3 pp=new Vector3(0,0,0);
		if(_game != null)
		pp = _game.get_plane_pos();
		
		if(collected)
			renderer.material.color = new Color(0.5f,0.5f,0.5f,0.25f);
		else
			renderer.material.color = new Color(1.0f,1.0f,1.0f,1f);
		
		if( _game != null && 
			_game.get_game_state() != (int)game_state.ANIMATION && !hud && !collected && _gamedata.keys_collected()==0)
		{
			// The test box has half-sizes equal to the key's local scale, so a scale of 1 accepts
			// the plane up to 1 unit away on each axis.
			if(Mathf.Abs(pp.x-transform.position.x)<transform.localScale.x)
			if(Mathf.Abs(pp.y-transform.position.y)<transform.localScale.y)
			{
				Debug.Log("collect key");
				collected = true;
				
				if( _game != null )
				{
					_game.key_collect(id);

					Transform ptc = transform.FindChild("ptc");
					if(ptc!=null)
					((ParticleSystem)ptc.gameObject.GetComponent("ParticleSystem")).Stop();

					Transform ts = (GameObject.Instantiate(_game.ptc_stars_prefab, 
                            new Vector3(0,0,0),
                            Quaternion.identity) as Transform);

                        ts.transform.localPosition = transform.position;
                        ts.gameObject.name = "ptc";

					_game.audio.PlayOneShot(_game.snd_key);
					
				}
			}

		}
	}
}
