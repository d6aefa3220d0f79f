/*
 * A floating mailbox that bobs and flaps a wing. When the player's plane enters it while at least
 * one mail is held, it calls the game's delivery handler, plays a burst and shows its closed frame
 * for two seconds before it can take another delivery.
 */
using UnityEngine;

public class mailbox : MonoBehaviour {
	
	private bool opened = true;
	private float out_time = 0f;
	
	private Transform wing;
	private Vector3 pos;
	private Vector3 wpos;
	
	private game_data _gamedata;
	private game _game;
	
	// Use this for initialization
	void Start () {
		GameObject gameobj = GameObject.Find("game");
		
		if(gameobj)
		{
			_game = gameobj.GetComponent<game>();
		}
		
		_gamedata = game_data.Instance();
		
		pos = transform.localPosition;
		
		wing = transform.FindChild("wing");
		
		wpos = wing.transform.localPosition;
		// The wing's base height is fixed at 0.25, so the flap animation starts from there.
		wpos.y = 0.25f;
	}
	
	public void reset()
	{
		opened = true;
		out_time = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(out_time > 0f)
		{
			out_time -= Time.deltaTime;
			
			if(out_time <= 0f)
			{
				opened = true;
			}
		}
		
		// Picks one of two sprite cells, an open one or a closed one.
		renderer.material.mainTextureOffset = new Vector2((opened) ? 0.25f : 7f/16f,
		                                                  0.17f);
		renderer.material.mainTextureScale = new Vector2(0.1875f, 0.09f);
		
		Vector3 plane_pos = new Vector3(0f, 0f, 0f);
		
		if(_game != null)
		{
			plane_pos = _game.get_plane_pos();
		}
		
		transform.localPosition = new Vector3(pos.x,
		                                      pos.y+Mathf.Sin(Time.realtimeSinceStartup * 5f) * 0.25f,5);
		
		// wp swings between 0.25 and 0.5. The position is shifted by wp/2 so the wing's scale
		// grows from one edge instead of from its middle.
		float wp = Mathf.Sin(Time.realtimeSinceStartup * 15f) * 0.125f + 0.375f;
		
		wing.transform.localPosition = new Vector3(wpos.x, wpos.y + wp/2f, wpos.z);
		wing.transform.localScale = new Vector3(0.5f, wp, 1f);
		
		if(opened && _gamedata.mails_delivered() != 0)
		{
			// The hit test uses half the scale on each axis, so it matches the mailbox's drawn
			// size.
			if(Mathf.Abs(plane_pos.x-transform.position.x) < transform.localScale.x/2f)
			{
				if(Mathf.Abs(plane_pos.y-transform.position.y) < transform.localScale.y/2f)
				{
					if(_game != null)
					{
						_game.mail_delivery();
						
						Transform particle = (Transform)Instantiate(_game.ptc_mailbox_prefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
						particle.transform.parent = transform;
						particle.transform.localPosition = new Vector3(0, 0, -20);
						particle.gameObject.name = "ptc";
					}
					
					opened = false;
					out_time = 2f;
				}
			}
		}
	}
}
