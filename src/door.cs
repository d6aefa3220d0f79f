/*
 * Opens a door when the plane comes near while at least one key is collected. Each frame it
 * compares the plane position reported by game with its own world position, allowing three times
 * its local scale on X and Y. On a hit it spawns the open-door particles, deactivates itself,
 * records the opening through open_door with its id cast to ushort, and plays the door sound.
 */
using UnityEngine;
public class door : MonoBehaviour {
	private game _game;
	private game_data _gamedata;
	private int id = -1;
	public void set_id(int _id)
	{
		id = _id;
	}
	public int get_id()
	{
		return id;
	}
	void Start () 
	{
		GameObject go = GameObject.Find("game");
	    if(go)
	        _game = go.GetComponent<game>();
	    _gamedata = game_data.Instance();
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 plane_pos = new Vector3(0.0f, 0.0f, 0.0f);
		if(_game != null)
		plane_pos = _game.get_plane_pos();
		
	    if(_gamedata.keys_collected() != 0)
       if(_game != null)
		if(Mathf.Abs(plane_pos.x - transform.position.x) < transform.localScale.x * 3)
		if(Mathf.Abs(plane_pos.y - transform.position.y) < transform.localScale.y * 3)
		{
			if(_game != null)
			{
				Transform ptc = Instantiate(_game.ptc_open_door_prefab, new Vector3(0, 0, 0), Quaternion.identity) as Transform;
				ptc.transform.localPosition = transform.position;
				ptc.gameObject.name = "ptc";
			}
			
			// Deactivating stops further Update calls, so the door opens only once while it stays
			// inactive.
			gameObject.SetActive(false);
			_gamedata.open_door((ushort)id);	
			_game.audio.PlayOneShot(_game.snd_opendoor);
		}
	}
}
