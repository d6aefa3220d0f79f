using UnityEngine;

public class skull : MonoBehaviour {
	float time = 1;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		time -= Time.deltaTime;
		Vector3 pos = transform.localPosition;
		pos.y += 1.5f*Time.deltaTime;
		transform.localPosition = pos;
		// The remaining time doubles as alpha, so the skull fades out over one second while
		// rising.
		renderer.material.color = new Color(1,1,1,time);
		if (time <= 0)
			Destroy (gameObject);
	}
}
