/*
 * Animates a dropped key that is thrown up and to a random side and falls under gravity. It fades
 * while turning one full circle and destroys itself after two seconds.
 */
using UnityEngine;

public class lost_key : MonoBehaviour {
	
	private float time = 1f;
	
	private Vector3 spd;
	private Vector3 pos;
	
	// Use this for initialization
	void Start () {
		pos = transform.localPosition;
		spd.x = (-1f+Random.value*2f) * 0.5f;
		spd.x += (spd.x>0f) ? 1.5f : -1.5f;
		spd.y = 3.5f+Random.value*7f;
		spd.z = 0;
		time = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		renderer.material.color = new Color(1f, 1f, 1f, time);
		
		// time runs from 1 to 0 over the lifetime, so the key rotates exactly once.
		transform.localRotation = Quaternion.Euler(0, 0, time*360);
		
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
