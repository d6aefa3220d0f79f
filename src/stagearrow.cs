using UnityEngine;

public class stagearrow : MonoBehaviour {
	Vector3 pos;
	// Use this for initialization
	void Start () {
		pos.z = -30;
		pos.x = 1/6f;
		pos.y = -0.2f;
	}
	/// <summary>
	/// Has no effect; the arrow always bobs around the position fixed in Start.
	/// </summary>
	public void set_pos(Vector3 _pos){
	}
	// Update is called once per frame
	void Update () {
		float val = Mathf.Sin (Time.realtimeSinceStartup * 5.0f) * 0.125f;
		// Moves and scales in step with the same sine so the arrow bobs as it squashes.
		transform.localPosition = new Vector3 (pos.x+val/3, pos.y-val/2.5f, pos.z);
		transform.localScale = new Vector3 ((1 - val) / 3, (1 + val) / 2.5f, 1);
	}
}
