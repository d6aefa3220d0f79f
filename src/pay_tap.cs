/*
 * Raises this object to y -2 while the plane is in state 3 at speed 0.5 or less, and lowers it to
 * y -8 otherwise, easing with SmoothDamp over 0.25 s with speed capped at 500.
 */
using UnityEngine;

public class pay_tap : MonoBehaviour {

	private game _game;
	private game_data _gamedata;

	float spd_y;

	float dest_pos = -8;
	
	void Start () {
		_game = GameObject.Find("game").GetComponent<game>();
		_gamedata = game_data.Instance();
		transform.localPosition = new Vector3(0,0,dest_pos);
	}
	
	void Update () {

		if(_game.get_plane_state() == 3 && _game.get_speed() <= 0.5f)
		{
			dest_pos = Mathf.SmoothDamp(dest_pos,-2,ref spd_y, 0.25f,500);
			
		}
		else dest_pos = Mathf.SmoothDamp(dest_pos,-8,ref spd_y, 0.25f,500);

		transform.localPosition = new Vector3(0,dest_pos,-20);

	}

}
