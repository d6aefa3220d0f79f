/*
 * Star icon whose look is driven by enter. A negative value draws it solid black, and zero shows
 * it lit at rest size. A positive value plays a shrinking pop that ends by attaching a particle
 * child named "ptc", which clear later destroys.
 */
using UnityEngine;

public class stage_star : MonoBehaviour {

	public float enter = -1;
	float _scale = 1f;
	public Transform ptc_prefab;
	private Vector2 scale;
	// Use this for initialization
	void Start () {
		_scale = 1f;
		scale = transform.localScale;
	}
	public void clear(){
		Transform _p = transform.FindChild ("ptc");
		if (_p != null) {
			Destroy (_p.gameObject);
		}
	}
	// Update is called once per frame
	void Update () {
		_scale = 1f;
		// Alpha is 1 - enter, so the star fades in as the pop runs down.
		renderer.material.color = new Color (1f, 1f, 1f, 1-enter);
		if (enter < 0) {
			renderer.material.color = new Color (0f, 0f, 0f, 1f);
		} else {
			// At enter 1 the scale is 3, and at 0.5 it is about 2.41. enter falls by 3 per second,
			// so a pop from 1 lasts about a third of a second.
			_scale = 1.0f+Mathf.Sin(enter*1.57f)*2.0f;
		}
		transform.localScale = new Vector3 (scale.x*_scale, scale.y*_scale, 1f);
		if (enter > 0) {
			enter -= Time.deltaTime*3.0f;
			if(enter <= 0){
				if(ptc_prefab != null){
					Transform _instance = Instantiate(ptc_prefab, new Vector3(0,0,0), Quaternion.identity) as Transform;
					_instance.transform.parent = transform;
					_instance.transform.localPosition = new Vector3(0,0,-20);
					_instance.gameObject.name = "ptc";
					Debug.Log("ptc created");
				}
				enter = 0;
			}
		}
	}
}
