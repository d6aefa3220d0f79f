/*
 * Builds a level-select screen from one prefab: twelve level buttons in a 4×3 grid under _levels
 * and ten stage buttons in a 5×2 grid under _stages. Each new press toggles the level buttons
 * between sliding out and sliding back in. levels_in and levels_out repeat Start's per-button
 * setup and differ only in calling set_in or set_out.
 */
using UnityEngine;

public class level_selection : MonoBehaviour {
	
	public Transform level_button_prefab;
	
	private Transform _levels;
	private Transform _stages;
	private input		input_class;
    
	private Transform[]	lv_btn;	
	// Where each level button rests when in; sliding in or out moves from there.
	private Vector3[]	lv_pos;
	private Transform[]	st_btn;	
	
	private bool			inout;
	private bool			held;
		
	private void levels_in()
	{
		for(int j=0;j<3;j++)
		for(int i=0;i<4;i++)
		{
			int _id = i+(j)*4;
			
			level_frame lf = lv_btn[i+j*4].gameObject.GetComponent("level_frame") as level_frame;
			
			// With corner fixed at 3, every button slides at 4.71 rad, straight down in its
			// parent's frame, and waits index/16 s; button 5 waits about 0.31 s.
			int corner = 3;
			
			float move_angle = 0;
			float delay = 0;
			
			switch(corner)
			{
			case 0:
				delay = (i+j*4)*0.125f/2;
				move_angle = ((i+j*4)%4)*1.57f;
				break;
			case 1:
			case 2:
			case 3:
				delay = (i+j*4)*0.125f/2;
				move_angle = corner*1.57f;
				break;
			}

			
			// The index is the id and the displayed number, index%4 is the star count, and only
			// button 0 is locked; button 0 also hides its number because set treats 0 as none.
			lf.set(i+j*4,_id%4,_id==0,i+j*4, move_angle,lv_pos[i+j*4]);
			lf.set_in(delay);
		}
	}
	
	private void levels_out()
	{
		for(int j=0;j<3;j++)
		for(int i=0;i<4;i++)
		{
			int _id = i+(j)*4;
			
			level_frame lf = lv_btn[i+j*4].gameObject.GetComponent("level_frame") as level_frame;
			
			int corner = 3;
			
			float move_angle = 0;
			float delay = 0;
			
			switch(corner)
			{
			case 0:
				delay = (i+j*4)*0.125f/2;
				move_angle = ((i+j*4)%4)*1.57f;
				break;
			case 1:
			case 2:
			case 3:
				delay = (i+j*4)*0.125f/2;
				move_angle = corner*1.57f;
				break;
			}

			
			lf.set(i+j*4,_id%4,_id==0,i+j*4, move_angle,lv_pos[i+j*4]);
			lf.set_out(delay);
		}
	}
	
	void Start ()
	{
		input_class	= gameObject.GetComponent("input") as input;

		_levels		= transform.FindChild("_levels");
		_stages		= transform.FindChild("_stages");

		lv_btn = new Transform[12];
		lv_pos = new Vector3[12];
	
		for(int j=0;j<3;j++)
		for(int i=0;i<4;i++)
		{
			Quaternion qr = Quaternion.Euler(0,0,0f);
			
			// Spacing is 2.5 units, so i=1, j=2 lands at (-1.5, -2, 20).
			lv_btn[i+j*4] = GameObject.Instantiate(level_button_prefab, 
				new Vector3(-4+i*2.5f, 3-2.5f*j, 20), qr) as Transform;
			
			lv_btn[i+j*4].transform.parent = _levels.transform;
			// The position is read after parenting, so rest positions are relative to _levels.
			lv_pos[i+j*4] = lv_btn[i+j*4].transform.localPosition;
		
			int _id = i+(j)*4;
			
			level_frame lf = lv_btn[i+j*4].gameObject.GetComponent("level_frame") as level_frame;
			
			int corner = 3;
			
			float move_angle = 0;
			float delay = 0;
			
			switch(corner)
			{
			case 0:
				delay = (i+j*4)*0.125f/2;
				move_angle = ((i+j*4)%4)*1.57f;
				break;
			case 1:
			case 2:
			case 3:
				delay = (i+j*4)*0.125f/2;
				move_angle = corner*1.57f;
				break;
			}

			
			lf.set(i+j*4,_id%4,_id==0,i+j*4, move_angle,lv_pos[i+j*4]);
			lf.set_in(delay);
			
		}
		
		_levels.localRotation = Quaternion.Euler(0,0,-5);

		st_btn = new Transform[10];
	
		for(int j=0;j<2;j++)
		for(int i=0;i<5;i++)
		{
			Quaternion qr = Quaternion.Euler(0,0,0f);
			
			st_btn[i+j*5] = GameObject.Instantiate(level_button_prefab, 
				new Vector3(-5+i*2.5f, 1.5f-2.5f*j, 20), qr) as Transform;
			
			level_frame lf = st_btn[i+j*5].gameObject.GetComponent("level_frame") as level_frame;
		
			st_btn[i+j*5].transform.parent = _stages.transform;
			
			int _id = i+(j)*5;
			
			// Stage numbers start at 1, so all ten show one; stage buttons get no slide direction
			// and never receive set_in or set_out.
			lf.set(i+j*5,_id%4,false,i+j*5+1,
				0,st_btn[i+j*5].transform.localPosition);
			
		}
		
		_stages.localRotation = Quaternion.Euler(0,0,5);
	}

	// Update is called once per frame
	void Update () 
	{
		bool v = input_class.get_click(MouseButton.Left);
		// A new press toggles the levels out or back in; holding it does not.
		if(v && !held)
		{
			// Because v is true here, the XOR flips inout: the first press sends the levels out
			// and the next one brings them back.
			inout^=v;
			if(inout)
			{
				levels_out();
			}
			else
			{
				levels_in();
			}
		}
		held = v;
	}
}
