/*
 * Animates lost mail that is thrown upward with a small random sideways drift and spins about its
 * vertical axis at 500 degrees per second. It stays opaque and destroys itself after two seconds.
 */
using UnityEngine;

public class lost_mail : MonoBehaviour {
	
	private float angle;
	private float frame;
	private float time = 1f;
	
	private Vector3 spd;
	private Vector3 pos;
	
	// Use this for initialization
	void Start () {
		pos = transform.localPosition;
		spd.x = (-1f+Random.value*2f) * 0.5f;
		// The sideways speed ends up between 0.5 and 1 with a random sign, and the vertical speed
		// between 7.5 and 10.5.
		spd.x += (spd.x>0f) ? 0.5f : -0.5f;
		spd.y = 7.5f+Random.value*3f;
		spd.z = 0;
		time = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		transform.localRotation = Quaternion.Euler(0, angle, 125f);
		
		renderer.material.color = new Color(1f, 1f, 1f, 1f);
		
		angle += Time.deltaTime * 500f;
		
		spd.y -= 12.5f * Time.deltaTime;
		
		pos += spd * Time.deltaTime;
		
		transform.localPosition = pos;
		
		time -= Time.deltaTime/2f;
		if(time <= 0f)
		{
			Destroy(gameObject);
		}
	}
}
