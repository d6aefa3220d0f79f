/*
 * Animates a HUD sprite by stepping through five cells of a four-by-two texture sheet, one loop
 * per second, while swaying it up to five degrees about Z.
 */
using UnityEngine;

public class hud_witch : MonoBehaviour {

	private float witch_frame = 0;
	private float lev_angle = 0;
	
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		lev_angle += Time.deltaTime;
		
		// Frames 0–3 use the top row and frame 4 the bottom-left cell; for example, 2.7 gives u=2,
		// v=0 and an offset of (0.5, 0.5).
		float u = Mathf.FloorToInt(witch_frame % 4);
		float v = Mathf.FloorToInt(witch_frame / 4);
		
		float u_s = 0.25f*u;
		float v_s = 0.5f*v+0.5f;
		
		renderer.material.mainTextureScale = new Vector2(0.25f,0.5f);
		renderer.material.mainTextureOffset = new Vector2(u_s,1f-v_s);
		
		transform.localRotation = Quaternion.Euler(0,0,Mathf.Cos(lev_angle*3)*5);
		
		witch_frame += 5*Time.deltaTime;
		witch_frame %= 5;
	}
}
