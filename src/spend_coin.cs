/*
 * Coin effect that cycles a 4x4 sprite sheet, rises 4 units after an optional delay and then
 * destroys itself.
 */
using UnityEngine;

public class spend_coin : MonoBehaviour {
	
	public float delay;
	float frame;
	Vector3 pos;
	game _game;
	float time = 1;
	// Use this for initialization
	void Start () {
		init ();
	}
	public void init(){
		pos = transform.localPosition;
		time = 1;
		GameObject game_obj = GameObject.Find("game");
		if(game_obj){
			_game = game_obj.GetComponent<game>();
		}
	}


	void Update () {
		if(delay > 0)
			delay -= Time.deltaTime;
		frame += Time.deltaTime*30;
		// The frame advances at 30 per second. For frame 5, the column is 1 and the row is 1,
		// which gives offset (0.25, -0.25).
		float val_x = (Mathf.FloorToInt(frame) % 4);
		float val_y = (Mathf.FloorToInt(frame/4) % 4);
		float off_x = val_x * 0.25f;
		float off_y = 0.25f*val_y + 0.25f;
		renderer.material.mainTextureScale = new Vector2(0.25f,0.25f);
		renderer.material.mainTextureOffset = new Vector2(off_x,0.25f - off_y);
		Vector3 pp = pos;
		pp.y = pos.y + (1.0f-time)*4.0f;
		transform.localPosition = pp;
		// time drops from 1 at 4 per second, so the rise lasts 0.25 s once the delay has run out.
		if(delay <= 0)
			time -= Time.deltaTime*4;
		if (time <= 0)
			Destroy (gameObject);
	}
}
