/*
 * Drives a horizontally scrolling level-select strip. The strip eases toward a target x, which the
 * player sets by dragging and start_cutscene or force_pos can also set directly. Each frame it
 * keeps two arrow hints, two black overlays and a cutscene figure aligned to the screen. A
 * cutscene fades the overlays and moves the figure across over two seconds, and input is ignored
 * until it ends. force_pos can run before Start, so the forced position is stored and applied
 * again in Start and on the first frame that takes input.
 */
using UnityEngine;

public class levelselection : MonoBehaviour
{
	
	public bool locked;
	/// <summary>
	/// Seconds of ignored input left. force_pos resets it to 0.25 so a press still held after a
	/// jump is not read as a drag.
	/// </summary>
	public float lock_time = 0.25f;
	
	private input input_class;
	private bool pressed;
	private bool dragging;
	private float drag_offset;
	private float pos_start;
	private float dest_pos;
	private float dest_vel;
	/// <summary>
	/// The drag target is clamped to [limit_left, limit_right], which is [-78, 0] as initialised.
	/// </summary>
	private float limit_left = -78;
	private float limit_right;
	private bool first_time = true;
	private bool forced_pos;
	private Vector3 force_to;
	public Transform levframe_prefab;
	
	private Transform l_arrow;
	private Transform r_arrow;
	
	private Transform black_a;
	private Transform black_b;
	private Transform zaki;
	/// <summary>
	/// Alpha of the left arrow; ra below is the same for the right arrow.
	/// </summary>
	private float la;
	private float ra;
	
	/// <summary>
	/// Counts down from 1 at half speed, so a cutscene lasts two seconds. Any value above zero
	/// blocks input.
	/// </summary>
	private float cutscene_timer;
	
	void Start()
	{
		input_class = gameObject.GetComponent<input>();
		pressed = true;
		dest_pos = -1f;
		dest_vel = 0;
		drag_offset = 0f;
		pos_start = 0;
		
		l_arrow = transform.FindChild("l_arrow");
		r_arrow = transform.FindChild("r_arrow");
		
		black_a = transform.FindChild("black_a");
		black_b = transform.FindChild("black_b");
		zaki = transform.FindChild("cut_zaki");
			
		// If force_pos ran before Start, keep its position instead of the default x of -1.
		if(!forced_pos)
		{
			transform.localPosition = new Vector3(-1f, 0, -20);
		}
		else
		{
			transform.localPosition = force_to;
			dest_pos = force_to.x;
			dest_vel = 0f;
		}
		forced_pos = false;
	}
	
	public void all_off()
	{
		black_a = transform.FindChild("black_a");
		black_b = transform.FindChild("black_b");
		zaki = transform.FindChild("cut_zaki");
		black_a.gameObject.SetActive(false);
		black_b.gameObject.SetActive(false);
		zaki.gameObject.SetActive(false);
		cutscene_timer = 0f;
	}
	
	public void start_cutscene(int lv)
	{
		// The strip moves left by 13 per level plus 6. For example, lv = 2 puts it at x = -20.
		force_pos(-(lv*13)+6);
		
		black_a = transform.FindChild("black_a");
		black_b = transform.FindChild("black_b");
		zaki = transform.FindChild("cut_zaki");
		black_a.gameObject.SetActive(true);
		black_b.gameObject.SetActive(true);
		black_a.renderer.material.color = new Color(0f, 0f, 0f, 1f);
		black_b.renderer.material.color = new Color(0f, 0f, 0f, 1f);
		cutscene_timer = 1f;
		zaki.gameObject.SetActive(true);
		zaki.transform.FindChild("mls").gameObject.GetComponent<ParticleSystem>().Clear();
		zaki.transform.FindChild("mls").gameObject.GetComponent<ParticleSystem>().Play();
		zaki.renderer.enabled = true;
	}
	
	/// <summary>
	/// Sums lv*13 with 3 plus the stage offset from the first child levelframe whose level_id
	/// matches. If none matches, the result is just lv*13.
	/// </summary>
	public float get_stage_position(int lv, int st)
	{
		float dest_pos = lv*13;
		
		for(int l=0; l<transform.childCount; l++)
		{
			levelframe lvsc = transform.GetChild(l).gameObject.GetComponent<levelframe>();
			if(lvsc != null && lvsc.level_id == lv)
			{
				dest_pos += 3f+lvsc.get_stage_position(st);
				break;
			}
		}
		
		return dest_pos;
	}
	
	/// <summary>
	/// Jumps at once with no easing. force_to is recorded so Start, if it has not run yet, and the
	/// next Update that takes input put the strip back here.
	/// </summary>
	public void force_pos(float x)
	{
		dragging = false;
		lock_time = 0.25f;
		dest_pos = x;
		Vector3 desired = transform.localPosition;
		desired.x = x;
		transform.localPosition = desired;
		forced_pos = true;
		force_to = desired;
	}
	
	void Update()
	{
		if(cutscene_timer > 0f)
		{
			float val = Mathf.Sin(cutscene_timer*3.14f);
			// Alpha stays 1 for the first second. It then follows sin(timer*pi) down to 0, for
			// example about 0.71 at timer 0.25.
			if(cutscene_timer > 0.5f)
			{
				val = 1f;
			}
		
			black_a.renderer.material.color = new Color(0f, 0f, 0f, val);
			black_b.renderer.material.color = new Color(0f, 0f, 0f, val);
			cutscene_timer -= Time.deltaTime/2f;
			
			if(cutscene_timer <= 0f)
			{
				black_a.gameObject.SetActive(false);
				black_b.gameObject.SetActive(false);
				zaki.renderer.enabled = false;
				zaki.transform.FindChild("mls").gameObject.GetComponent<ParticleSystem>().Stop();
			}
		}
		
		Vector3 scr_pos;
		Vector3 desired = transform.localPosition;
		// Eases x toward dest_pos with a 0.1 s smoothing time and a speed cap of 500. dest_vel
		// carries the velocity between frames.
		desired.x = Mathf.SmoothDamp(desired.x, dest_pos, ref dest_vel, 0.1f, 500);
		desired.z = -20;
		transform.localPosition = desired;
		scr_pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height/2, 0));
		Vector3 pos = r_arrow.transform.localPosition;
		// These children are in local space, so the camera's x and the strip's own x are
		// subtracted. That holds each arrow 1 unit inside the screen edge while the strip scrolls.
		pos.x = scr_pos.x - 1f - Camera.main.transform.localPosition.x - desired.x;
		r_arrow.transform.localPosition = pos;
		scr_pos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height/2, 0));
		pos = l_arrow.transform.localPosition;
		pos.x = scr_pos.x + 1f - Camera.main.transform.localPosition.x - desired.x;
		l_arrow.transform.localPosition = pos;
		
		scr_pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0));
		pos = black_a.transform.localPosition;
		pos.x = scr_pos.x - Camera.main.transform.localPosition.x - desired.x;
		black_a.transform.localPosition = pos;
		scr_pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0));
		pos = black_b.transform.localPosition;
		pos.x = scr_pos.x - Camera.main.transform.localPosition.x - desired.x;
		black_b.transform.localPosition = pos;
		
		pos = zaki.transform.localPosition;
		// x goes from -5 at timer 1 to +5 at timer 0, and subtracting desired.x cancels the
		// strip's scroll.
		pos.x = -5f + (1-cutscene_timer)*10f - desired.x;
		zaki.transform.localPosition = pos;
		float zval = Mathf.Sin(cutscene_timer*3.14f);
		// The size peaks mid-cutscene, reaching (7, 5.7) at timer 0.5, and is (1, 0.7) at either
		// end. zs then squashes one axis and stretches the other by up to 0.125.
		Vector3 zscale = new Vector3(6f*zval+1f, 5f*zval+0.7f, 1f);
		float zs = Mathf.Sin(Time.realtimeSinceStartup * 5f) * 0.125f;
		zaki.transform.localScale = new Vector3(zscale.x - zs, zscale.y + zs, 1f);
		zaki.transform.localRotation = Quaternion.Euler(0f, 0f, -15f + zval*30f);
		
		// Above x -5 the left arrow fades out. Otherwise it pulses between 0.25 and 0.75 alpha.
		if(desired.x > -5f)
		{
			if(la > 0f)
			{
				la -= Time.deltaTime;
			}
		}
		else
		{
			la = 0.5f + Mathf.Sin(Time.realtimeSinceStartup * 5f)*0.25f;
		}
		
		if(desired.x < -20f)
		{
			if(ra > 0f)
			{
				ra -= Time.deltaTime;
			}
		}
		else
		{
			ra = 0.5f + Mathf.Sin(Time.realtimeSinceStartup * 5f)*0.25f;
		}
		
		l_arrow.renderer.material.color = new Color(0f, 1f, 0f, la);
		r_arrow.renderer.material.color = new Color(0f, 1f, 0f, ra);
		
		// The visuals above keep updating during a cutscene, a lock or the input delay. Only the
		// drag handling below is skipped.
		if(cutscene_timer > 0f)
		{
			return;
		}
		
		if(locked)
		{
			return;
		}
		
		if(lock_time > 0f)
		{
			lock_time -= Time.deltaTime;
			dragging = false;
			return;
		}
		
		Vector2 pm = input_class.get_click_pos();
		scr_pos = Camera.main.ScreenToWorldPoint(new Vector3(pm.x, pm.y, 0));
		
		if(forced_pos)
		{
			transform.localPosition = force_to;
			dest_pos = force_to.x;
			dest_vel = 0f;
		}
		forced_pos = false;
		
		if(input_class.get_click(MouseButton.Left))
		{
			// On the first pressed frame, the gap between the pointer and the strip is stored. For
			// example, a strip at -10 and a click at 2 give an offset of 12, so moving the pointer
			// to -3 sets dest_pos to -15.
			if(!dragging)
			{
				dragging = true;
				pos_start = transform.localPosition.x;
				drag_offset = scr_pos.x-pos_start;
			}
			else
			{
				dest_pos = scr_pos.x-drag_offset;
				
				if(dest_pos < limit_left)
				{
					dest_pos = limit_left;
				}
				
				if(dest_pos > limit_right)
				{
					dest_pos = limit_right;
				}
			}
		}
		else
		{
			dragging = false;
		}
	}
}
