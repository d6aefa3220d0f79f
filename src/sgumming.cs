using UnityEngine;

public class sgumming : MonoBehaviour {
	Vector3 scale;
	// Use this for initialization
	void Start () {
		scale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		// Squash and stretch opposite each other so the area stays roughly constant while pulsing.
		float val = Mathf.Sin (Time.realtimeSinceStartup * 5.0f) * 0.125f;
		transform.localScale = new Vector3(scale.x - val, scale.y + val,1);
	}
}
