/*
 * Plays a two-panel intro. The children cut_a and cut_b slide in from opposite sides showing bands
 * of cut_textures[0], hold, fade out, then do it again with cut_textures[1]. The timers run in the
 * order wait_a, in_a, wait_b, in_b, wait_c, fade_out; when fade_out reaches zero they reset and
 * counter advances. After two passes the object named front receives the endcut broadcast once,
 * and Update returns early from then on.
 */
using UnityEngine;
public class cutscene : MonoBehaviour {
	private Transform cut_a;
	private Transform cut_b;
	public Texture[] cut_textures;
	private float wait_a;
	private float wait_b;
	private float wait_c;
	private float in_a;
	private float in_b;
	private float fade_out;
	private int counter;
	private bool ended = false;
	// Use this for initialization
	void Start () 
	{
		counter = 0;
		wait_a = 0.25f;
		wait_b = 0.25f;
		wait_c = 1.0f;
		fade_out = 1.0f;
		in_a = 1.0f;
		in_b = 1.0f;
		cut_a = transform.FindChild("cut_a");
		cut_b = transform.FindChild("cut_b");
		
		// Each panel shows a band 375/1024 of the texture tall; cut_a uses the top band and cut_b
		// the band just below it.
		float scx = 375f/1024f;
		
		cut_a.renderer.material.mainTextureScale = new Vector2(1, scx);
		cut_a.renderer.material.mainTextureOffset = new Vector2(0, 1f-scx);

		cut_b.renderer.material.mainTextureScale = new Vector2(1, scx);
		cut_b.renderer.material.mainTextureOffset = new Vector2(0, 1f-scx*2);
		
		cut_a.renderer.material.mainTexture = cut_textures[0];
		cut_b.renderer.material.mainTexture = cut_textures[0];
	
	}
	
	// Update is called once per frame
	void Update () {
		if(counter>=2)
		{
			if(!ended)
			{
				GameObject go = GameObject.Find("front");
				go.BroadcastMessage("endcut");
				ended = true;			
			}
			return;			
		}
		Vector3 pos = cut_a.transform.localPosition;
		
		// As in_a falls from 1 to 0, SmoothStep moves cut_a from about -18 to its rest position,
		// which is -0.5 on the first pass and 0.5 on the second; cut_b mirrors it from the right.
		pos.x = Mathf.SmoothStep(0, 1,in_a)*(-18.0f) + (counter==0?-0.5f:0.5f);
		cut_a.transform.localPosition = pos;

		pos = cut_b.transform.localPosition;
		
		pos.x = Mathf.SmoothStep(0,1,in_b)*(18.0f) + (counter==0?0.5f:-0.5f);
		cut_b.transform.localPosition = pos;
		
		cut_a.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, fade_out);
		cut_b.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, fade_out);
		
		if(wait_a>0)
			wait_a-=Time.deltaTime;
		else
		if(in_a>0)
			in_a-=Time.deltaTime;
			
		if(in_a<=0)
		if(wait_a<=0)
		{
		if(wait_b>0)
			wait_b-=Time.deltaTime;
		else
		if(in_b>0)
			in_b-=Time.deltaTime;
		}
		
		
		if(in_a<=0)
		if(wait_a<=0)
		if(in_b<=0)
		if(wait_b<=0)
		{
			if(wait_c>0)
			{
				wait_c-=Time.deltaTime;
			}
			else
			{
			if(fade_out>0)
				fade_out-=Time.deltaTime;
			
			if(fade_out<=0)
			{
				
				// The second pass needs at least two textures and waits 0.5 s before each slide
				// instead of 0.25 s; the UV bands stay the same.
				cut_a.renderer.material.mainTexture = cut_textures[1];
				cut_b.renderer.material.mainTexture = cut_textures[1];
				wait_a = 0.5f;
				wait_b = 0.5f;
				wait_c = 1.0f;
				fade_out = 1.0f;
				in_a = 1.0f;
				in_b = 1.0f;
				counter++;
				
			}
			}
		}
		
	}
}
