/*
 * Kills the player on contact with this enemy, or, while _gamedata.enemy is non-zero, lets the
 * plane destroy the enemy. Each frame it compares the plane's world position with this object's
 * and uses the size of the first solid BoxCollider2D as the reach.
 */
using UnityEngine;
using System.Collections;

public class enemy_collider : MonoBehaviour {

    private game _game;

    private game_data _gamedata;

    private BoxCollider2D _box;
    public int death_type;
    public AudioClip snd_death;

	// Use this for initialization
	void Start ()
	{
        GameObject _gameob = GameObject.Find("game");
        if (_gameob)
        {
            _game = _gameob.GetComponent<game>();
        }
        // Trigger boxes are skipped; without a solid box the enemy never reacts.
        Component[] cl = this.gameObject.GetComponents<BoxCollider2D>();
        for (int k = 0; k < cl.Length; k++)
        {
            if (cl[k] != null)
            {
                BoxCollider2D bc = cl[k] as BoxCollider2D;
                if (bc != null)
                {
                    if (!bc.isTrigger)
                    {
                        _box = bc;
                        break;
                    }
                }
            }
        }

	    _gamedata = game_data.Instance();
    }
	
	// Update is called once per frame
	void Update ()
	{
	    // Stays at the origin when no game object was found, but then nothing below runs.
	    Vector3 plane = new Vector3(0, 0, 0);
        if (_game != null)
        {
            plane = _game.get_plane_real_pos();
        }

	    if (_game != null)
	    {
	        if (_box != null)
	        {
	            if (!_box.isTrigger)
	            {
	                if (_game.get_game_state() == (int)game_state.RUNNING)
	                {
	                    if (_gamedata.enemy != 0)
	                    {
	                        // While _gamedata.enemy is non-zero, the reach is three times the box
	                        // size on each axis, and kill_enemy gets this transform.
	                        if (Mathf.Abs(plane.x - this.transform.position.x) < _box.size.x*3)
	                        {
	                            if (Mathf.Abs(plane.y - this.transform.position.y) < _box.size.y*3)
	                            {
	                                _game.kill_enemy(this.transform);
	                            }
	                        }
	                    }
	                    else
	                    {
	                        // The distance between centres is compared with the full box size
	                        // rather than half of it, so the hit zone spans twice the box on each
	                        // axis; die and the sound repeat on every frame the plane stays
	                        // inside.
	                        if (Mathf.Abs(plane.x - this.transform.position.x) < _box.size.x)
	                        {
	                            if (Mathf.Abs(plane.y - this.transform.position.y) < _box.size.y)
	                            {
	                                if (_game != null)
	                                {
	                                    _game.die(death_type);
                                        _game.play_sound(snd_death);
	                                }
                                    

	                            }
	                        }
	                    }
	                }
	            }
	        }
	    }
	}
}
