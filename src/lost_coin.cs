/*
 * Animates a spent coin that flies off with a random sideways and upward speed and falls under
 * gravity. It cycles through 16 sprite frames while fading out, and destroys itself after two
 * seconds.
 */
using UnityEngine;

public class lost_coin : MonoBehaviour {
	
	private float frame;
	private float time = 1f;
	
	private Vector3 spd;
	private Vector3 pos;
	
	// Use this for initialization
	void Start () {
		pos = transform.localPosition;
		spd.x = (-1f+Random.value*2f) * 0.5f;
		// Moves the value away from zero, so the horizontal speed is 1.5 to 2 with a random sign.
		spd.x += (spd.x>0f) ? 1.5f : -1.5f;
		spd.y = 3.5f+Random.value*7f;
		spd.z = 0;
		time = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		frame += Time.deltaTime * 30f;
		// frame advances 30 per second across a 4x4 sheet. The column is frame mod 4 and the row
		// is (frame/4) mod 4, so the vertical offset works out to -row/4.
		float num_col = Mathf.FloorToInt(frame)%4f;
		float num_row = Mathf.FloorToInt(frame/4f)%4f;
		float texc = num_col * 0.25f;
		float texr = 1f/4f * num_row + 1.0f/4f;
		renderer.material.mainTextureScale = new Vector2(1.0f/4f, 1.0f/4f);
		renderer.material.mainTextureOffset = new Vector2(texc, 1.0f/4f-texr);

		renderer.material.color = new Color(1f, 1f, 1f, time);
		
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
