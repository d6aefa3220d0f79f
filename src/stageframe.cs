/*
 * Stage-select tile made of a button and three star children. Star colours follow the locked flags
 * and the stars_mask bits. A positive enter plays an unlock pop that scales the button and moves
 * it to z - 20. At the end of the pop the button returns to its place, a "ptc" particle child is
 * spawned and the unlock sound plays. While current is set, the tile reports its position to the
 * HUD every frame.
 */
using UnityEngine;

public class stageframe : MonoBehaviour {

	public bool locked = false;
	public bool lv_locked = false;
	public int stage_state;
	private floating_button btn;
	public int stars_mask;
	public int id, lv_id;
	Transform[] stars;
	public bool current = false;
	public float enter = -1;
	float _scale = 1f;
	public Transform ptc_prefab;
	bool first;
	game _game;
	private Vector2 scale;
	private Vector3 pos;
	public float alpha = 1;
	void Start () {
		GameObject game_obj = GameObject.Find("game");
		if(game_obj){
			_game = game_obj.GetComponent<game>();
		}
		btn = transform.FindChild("button").GetComponent<floating_button>();
		btn.working = false;
		_scale = 1f;
		scale = btn.transform.localScale;
		pos = btn.transform.localPosition;
		stars = new Transform[4];
		stars [0] = transform.FindChild ("star1");
		stars [1] = transform.FindChild ("star2");
		stars [2] = transform.FindChild ("star3");
		update_stuff ();
	}
	void Update () {
		if(current){
			// This relies on the "game" object having been found in Start.
			_game.get_hud().set_witch_pos(transform.position);
		}
		_scale = 1f;
		if (enter > 0) {
			_scale = 1.0f+Mathf.Sin(enter*1.57f)*2.0f;
		}
		btn.transform.localScale = new Vector3 (scale.x*_scale, scale.y*_scale, 1f);
		if (enter > 0) {
			enter -= Time.deltaTime*2.0f;
			// The button is offset by -20 in z only while the pop runs and is put back when it
			// ends.
			btn.transform.localPosition = new Vector3(pos.x,pos.y,pos.z-20);
			if(enter <= 0){
				btn.transform.localPosition = pos;
				if(ptc_prefab != null){
					Transform _instance = Instantiate(ptc_prefab, new Vector3(0,0,0), Quaternion.identity) as Transform;
					_instance.transform.parent = transform;
					_instance.transform.localPosition = new Vector3(0,0,-20);
					_instance.gameObject.name = "ptc";
					Debug.Log("ptc created");
					audio.PlayOneShot(_game.snd_unlock);
				}
				enter = 0;
			}
		}
		// Applied every frame, so changes other code makes to locked, stars_mask or alpha show at
		// once.
		update_stuff ();
	}
	private void update_stuff(){
		btn.renderer.material.color = new Color (1f, 1f, 1f, alpha);
		for (int i = 0; i < 3; ++i) {
			// Stars appear only on unlocked tiles whose lv_id is above zero.
			if(!locked && lv_id > 0){
				stars[i].gameObject.SetActive(true);
			}else{
				stars[i].gameObject.SetActive(false);
			}
			stars [i].renderer.material.color = new Color (1, 1, 1, 1);
		}

		// A star whose bit is clear is drawn black; for example, mask 5 (bits 0 and 2) leaves
		// star2 black.
		if (!locked) {
			for (int i = 0; i < 3; ++i) {
				int m = 1 << i;
				int mm = stars_mask & m;
				if (mm == 0) {
					stars [i].renderer.material.color = new Color (0,0,0, 1);
				}
			}
		}
	}
}
