/*
 * Shows an oxygen bar one unit above the plane, reading the level from the game object each frame
 * and scaling its full part to match; turn_on and turn_off show or hide it together with its
 * sound.
 */
using UnityEngine;

public class oxy_bar : MonoBehaviour {

    private game _game;
	
	private Transform full;
	private Transform back;

	private Color fc;
	private Color bc;

	private float volume;

	public void turn_on()
	{
		audio.volume = 1f;
		
		gameObject.SetActive(true);
		Vector3 p = new Vector3(0,0,0);
		if(_game != null) p = _game.get_plane_real_pos();
		p.y+=1f; p.z = -50;
		transform.localPosition = p;
	}

	public void turn_off()
	{
		audio.volume = 0;
		
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Keeps both parts' starting colours so Update changes only their alpha.
	/// </summary>
	void Start () {

        GameObject game_obj = GameObject.Find("game");
        if (game_obj)
        {
            _game = game_obj.GetComponent<game>();
        }
		
		full = transform.FindChild("full");
		back = transform.FindChild("back");

		fc = full.renderer.material.color;
		bc = back.renderer.material.color;
		
		volume = 0;
	}
	
	void Update () {

		float v = _game.get_oxy_value();

		Vector3 p = new Vector3(0,0,0);
		if(_game != null) p = _game.get_plane_real_pos();
		p.y+=1f; p.z = -50;
		transform.localPosition = p;
		full.transform.localScale = new Vector3(v,0.2f,1);
		// Keeps the left edge at -0.5 as the bar scales; v = 0.3 spans -0.5 to -0.2.
		full.transform.localPosition = new Vector3(-0.5f+v/2f,0,-1);

		// An empty bar copies the alpha of the plane's material, so it fades with the plane;
		// otherwise it is opaque.
		if(v <= 0)
		{
			Color fpc = _game.get_plane().renderer.material.color;
			fc.a = bc.a = fpc.a;
			
			full.renderer.material.color = fc;
			back.renderer.material.color = bc;	
			
		}
		else
		{
			fc.a = bc.a = 1;
			
			full.renderer.material.color = fc;
			back.renderer.material.color = bc;	
		}
	}
}
