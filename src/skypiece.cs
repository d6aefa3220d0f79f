/*
 * Scrolling sky layer that shows a horizontal band of a 512-pixel-high texture and repositions
 * itself each frame against the camera for parallax, plus its own drift.
 */
using UnityEngine;


public class skypiece : MonoBehaviour {
	
	public float start_uv;
	public float end_uv;
	Vector3 pos;
	public float speed;
	public float own_speed;
	public string sky_file;
	BoxCollider2D box;

	void Start () {
		pos = transform.localPosition;
		box = gameObject.GetComponent<BoxCollider2D>();
		if(box)
		transform.localScale = new Vector3(60,box.size.y,1);
		if(Screen.currentResolution.width >= 1024){
			// Screens 1024 or more pixels wide load the full texture, and smaller ones load the
			// copy under "IOS/".
			renderer.material.mainTexture = Resources.Load(sky_file) as Texture;
		}else{
			renderer.material.mainTexture = Resources.Load("IOS/" + sky_file) as Texture;
		}
		offset = 0.0f;
	}
	float offset;
	void LateUpdate () {
		// With start_uv 0 and end_uv 128, the scale y is 0.25 and the offset y is 0.75, which
		// selects the top quarter because UV origin is at the bottom.
		renderer.material.mainTextureOffset = new Vector2(0,1-(start_uv/512.0f) - ((end_uv-start_uv)/512.0f));
		renderer.material.mainTextureScale = new Vector2(3,(end_uv-start_uv)/512.0f);
		if (Camera.main == null) {
			return;
		}
		Vector3 _pos = Camera.main.transform.position;
	   //camera
		float came_x = _pos.x;

		offset += own_speed * Time.deltaTime;
	
		_pos.x *= speed;
		// x = camera x + ((-camera x * speed + offset) % 20), so the layer trails the camera by a
		// factor of speed and wraps every 20 units. C# % keeps the dividend's sign, so the term
		// lies in (-20, 20).
		_pos.x = (-(_pos.x) + offset) % 20f;
		_pos.x += came_x;
		_pos.y += pos.y;
		_pos.z += pos.z;
		transform.localPosition = _pos;
	}
}
