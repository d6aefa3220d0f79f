/*
 * Teleporter that fires once when the plane's position falls inside the ±1 local square of the
 * "mirror" child, calling game.teleport with teleport_to. After firing, out_time climbs to 1 over
 * a quarter second. The teleporter then waits for the plane to be more than 5 units away while
 * out_time counts back down, and only then can it fire again. reset restores the ready state.
 * Start also loads the tile textures for tile_set, which other code reads through the getters.
 */
using UnityEngine;

public class teleport : MonoBehaviour {

	public Transform teleport_to;

	float angle;
	public int tile_set;
	game _game;
	game_data _gamedata;
	bool used;
	float out_time;
	bool _active = true;
	Transform mirror;
	Texture tiles_texture, col_tiles_texture;
	public Texture get_tiles_texture(){return tiles_texture;}
	public Texture get_col_tiles_texture(){return col_tiles_texture;}
	// Use this for initialization
	void Start () {
		GameObject game_obj = GameObject.Find("game");
		if(game_obj){
			_game = game_obj.GetComponent<game>();
		}
		_gamedata = game_data.Instance();
		// The textures load from "tiles/<tile_set>" and "tiles/c_<tile_set>".
		tiles_texture = Resources.Load ("tiles/" + tile_set) as Texture;
		col_tiles_texture = Resources.Load ("tiles/c_" + tile_set) as Texture;
		mirror = transform.FindChild ("mirror");
	}
	public void reset(){
		out_time = 0;
		used = false;
		_active = true;
		mirror = transform.FindChild ("mirror");
	}
	public void use(){
		used = true;
	}
	void Update () {
		Vector3 pos = new Vector3 (0, 0, 0);
		if (_game != null) {
			pos = _game.get_plane_real_pos ();
		}
		if (used) {
			if (!_active) {
				float dist =  Mathf.Sqrt ((pos.x - transform.position.x) * (pos.x - transform.position.x) + 
				                          (pos.y - transform.position.y) * (pos.y - transform.position.y));
				// Distance uses only x and y.
				if(dist > 5 && out_time > 0){
					out_time -= Time.deltaTime*4;
					if(out_time <= 0){
						_active = true;
						used = false;
					}
				}
			} else {
				out_time += Time.deltaTime*4.0f;
				if (out_time >= 1) {
					_active = false;
				}
			}
		}
		//rotate arownd z
		angle += Time.deltaTime * 3;
		float strx2 = 1f-Mathf.Abs(pos.y - transform.position.y)/3;
		float stry2 = 1f-Mathf.Abs(pos.x - transform.position.x)/1;
		if (stry2 > 1)
			stry2 = 1;
		if (stry2 < 0)
			stry2 = 0;
		if (strx2 > 1)
			strx2 = 1;
		if (strx2 < 0)
			strx2 = 0;
		stry2 *= strx2;
		stry2 /= 2;
		// The trigger is tested only while unused and only once the game object has been found.
		if (mirror != null && !used && _game != null) {
			// InverseTransformPoint applies the mirror's position, rotation and scale, so the ±1
			// test is a square in the mirror's own space.
			Vector3 p = mirror.transform.InverseTransformPoint(pos);
			if(Mathf.Abs(p.x) < 1 && Mathf.Abs(p.y) < 1){
				used = true;
				_game.teleport(teleport_to);
			}
		}
	}
}
