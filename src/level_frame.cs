/*
 * Places one level button. set fills in its number, lock and up to three stars and records a rest
 * position and a slide direction. set_out and set_in then move out_time between 0 and about 1
 * after their delay. Update offsets the button from pos along move_angle by
 * |sin(out_time·1.57)|·16.
 */
using UnityEngine;

public class level_frame : MonoBehaviour {

	private int 			num_stars;
	private bool			locked;
	private int 			lev_id;
	private Transform[]		stars;
	private float			move_angle;
	
	private Vector3			pos;
	
	private float 			out_time;
	private float			out_delay;
	private float			in_time;
	private float 			in_delay;
	
	private bool			do_out;
	private bool			do_in;
	
	public void				set_out(float od)
	{
		out_delay = od;

		out_time = 0;
		
		do_out = true;
		do_in = false;
	}
	
	public void				set_in(float od)
	{
		in_delay = od;
		out_time = 1;
		do_in = true;
		do_out = false;
	}
	
	public void 			set(int _lev, int nst, bool lck , int nm, float mva, Vector3 p)
	{		
		lev_id = _lev;
		num_stars = nst;
		locked = lck;
		move_angle = mva;
		pos = p;
		
		if(nm != 0)
		{
			(transform.FindChild("num").gameObject.GetComponent("TextMesh") as TextMesh).text = nm.ToString();
			(transform.gameObject.GetComponent("floating_button")as floating_button).data = nm;
		}
		else
			transform.FindChild("num").gameObject.SetActive(false);
		
		int i=0;
		// Collects children whose names contain star in hierarchy order; only the first three are
		// hidden by num_stars, so nst=2 hides stars[2] alone.
		stars = new Transform[4];
		for(int c=0;c<transform.childCount;c++)
		if(transform.GetChild(c).name.Contains("star"))
		stars[i++] = transform.GetChild(c);
		
		if(!locked)
			transform.FindChild("lock").gameObject.SetActive(false);
		
		for(int i0=0;i0<3;i0++)
		{
			if(num_stars<=i0)
				stars[i0].gameObject.SetActive(false);
		}
		
		out_time = 0;
	}
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if(do_out)
		{
			if(out_delay > 0)
			{
				out_delay -= Time.deltaTime;
			}
			else
			if(out_time <= 1)
			out_time += Time.deltaTime * 4;

		}
		
		if(do_in)
		{
			if(in_delay > 0)
			{
				in_delay -= Time.deltaTime;
			}
			else
			if(out_time > 0)
			{
				out_time -= Time.deltaTime * 4;
				if(out_time <= 0)
				{
					out_time = 0;
					do_in = false;
				}
			}
		}
		
		// For example, out_time 0.5 gives |sin 0.785|·16 ≈ 11.3 units from pos, and out_time 0
		// leaves the button on pos.
		float s = Mathf.Abs(Mathf.Sin(out_time * 1.57f) * 16);
		transform.localPosition = new Vector3(pos.x + Mathf.Cos(move_angle)*s,
			pos.y + Mathf.Sin(move_angle)* s,pos.z);

	}
}
