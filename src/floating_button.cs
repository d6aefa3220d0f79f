/*
 * Drives a clickable atlas sprite button: it shows the tile chosen by texture_id, grays out when
 * locked, and on a click inside its bounds sends function_id and data to the game object as
 * button_click or button_click_wrong. Update tracks press and release through the input component.
 * It fires on press, or, with avoid_drag, on release only when the pointer moved less than 4% of
 * the screen. inactive_time adds a short cooldown after reset or a hit.
 */
using UnityEngine;

public class floating_button : MonoBehaviour {

    //Input handler component
    public bool autoreset = true;
    private input input_class;
    private float inactive_time;


    private Vector3 _start_click_pos;
    private Vector3 _end_click_pos;

    //If button is not locked, you can press it.
    public bool locked = false;

    //Bool, which checks if button is selected by hover
    private bool selected;

    //function call after archiving
    public int function_id;

    //local id, which determents which button is this.
    public int texture_id;

    //game script instance
    private game _game;

    //bool, which indicates if this button can be moved by player
    public bool working = false;

    //current floating button can be only on header part
    public bool hud = false;

    //implement sort of animation
    private float frame_internal;

    //Some scale magik
    private Vector3 scale;

    //Some position magik
    private Vector3 pos;

    //package of data which is given to game class
    public int data;

    //Variable which inverts input
    public bool wrong = false;

    //should we flip texture or not?
    public bool flip;

    private bool pressed;

    public bool down;

    public bool avoid_drag = false;

    public bool self_destroy = false;

    public bool free_pos = false;
    

	// Use this for initialization
	void Start () {
        // Starting as pressed means a click already held when the button appears does not fire
        // until it is released and pressed again.
        pressed = true;
        input_class = this.GetComponent<input>();
        scale = this.transform.localScale;
        pos = this.transform.localPosition;
        GameObject g_gameob = GameObject.Find("game");
	    if (g_gameob)
	    {
	        _game = g_gameob.GetComponent<game>();
	    }
	    reset();
	    
	}

    /// <summary>
    /// Tiles run across 4 columns and down 8 rows; texture_id 6 gives column 2 and row 1, so the
    /// offset is (0.5, 0.75). flip negates the x scale and shifts one tile right to mirror the same
    /// tile.
    /// </summary>
    public void reset()
    {
        selected = false;
        pressed = true;
        inactive_time = 0.025f;
        float _x = (texture_id%4);
        float _y = Mathf.FloorToInt(texture_id/4.0f);

        float cx = _x*0.25f + (flip ? 0.25f : 0);
        float cy = 0.125f*_y + 0.125f;

        this.renderer.material.mainTextureScale = new Vector2(flip ? -0.25f : 0.25f, 0.125f);
        this.renderer.material.mainTextureOffset = new Vector2(cx, 1 - cy);
    }

    void Update()
    {

        if (locked)
        {
            this.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
        }
        else
        {
            this.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

            // Recomputed each frame so changes to texture_id or flip show at once, even on buttons
            // that are not working.
            float _x = (texture_id%4);
            float _y = Mathf.FloorToInt(texture_id/4.0f);

            float cx = _x*0.25f + (flip ? 0.25f : 0);
            float cy = 0.125f*_y + 0.125f;

            this.renderer.material.mainTextureScale = new Vector2(flip ? -0.25f : 0.25f, 0.125f);
            this.renderer.material.mainTextureOffset = new Vector2(cx, 1-cy);

        if (!working)
        {
            return;
        }

	    // Unless free_pos is set, the button is pinned to its start position each frame, 0.25
	    // lower while down.
	    if (!free_pos)
	    {
	        Vector3 v = pos;
	        if (down)
	        {
	            v.y -= 0.25f;
	        }

	        this.transform.localPosition = v;
	    }

        if (locked)
        {
            return;
        }

	    // After a hit the button ignores input until reset runs, which happens at once only with
	    // autoreset.
	    if (selected)
        {
            
            return;
        }

	    if (input_class.get_click(MouseButton.Left))
	    {
	        // The first frame of a press stores the start point; later frames keep updating the
	        // end point for the drag test.
	        if (!pressed)
	        {
	            _start_click_pos = input_class.get_click_pos();
	        }
	        else
	        {
	            _end_click_pos = input_class.get_click_pos();
	        }
	        if (!avoid_drag)
	        {
	            if (inactive_time <= 0 && !pressed)
	            {
	                check_button();
	            }
	        }
	        pressed = true;
            
        }
	    else
        {

	        if (avoid_drag)
	        {
	            if (pressed)
	            {
	                // Measured as a fraction of screen size; 40 pixels across a 1000-pixel-wide
	                // screen is 0.04 and no longer counts as a tap.
	                Vector3 _end = _start_click_pos - _end_click_pos;
	                _end.x /= Screen.width;
	                _end.y /= Screen.height;
	                _end.z = 0;
	                if (_end.magnitude < 0.04f)
	                {
	                    if (inactive_time <= 0 && pressed)
	                    {
	                        check_button();
	                    }
	                }

	            }
	        }

            pressed = false;
            // The cooldown only runs down while the button is released.
            inactive_time -= Time.deltaTime;
            
        }

        if (this.hud)
        {
            // HUD buttons wobble by up to 5 degrees and 10% of scale per axis, and texture_id
            // shifts the phase and speed so that neighbouring buttons move out of step.
            frame_internal += Time.deltaTime;

            this.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Cos(frame_internal + (texture_id + 1))*Mathf.Sin(frame_internal/10*((texture_id + 1)))*5);
            this.transform.localScale = new Vector3(scale.x + Mathf.Cos(frame_internal + (texture_id + 5))*Mathf.Sin(frame_internal/13*((texture_id + 1)))*scale.x/10, scale.y + Mathf.Sin(frame_internal/15 + (texture_id + 1))*Mathf.Cos(frame_internal*((texture_id + 1))/15)*scale.y/10, scale.z);

        }



    }

    private void check_button()
    {
        Vector2 pos2d = input_class.get_click_pos();
        Vector3 _wpos = Camera.main.ScreenToWorldPoint(new Vector3(pos2d.x, pos2d.y, 0));
        _wpos.x -= this.transform.position.x;
        _wpos.y -= this.transform.position.y;

        Vector2 lpos;
        lpos.x = Mathf.Abs((this.transform.localScale.x)/2.1f);
        lpos.y = Mathf.Abs((this.transform.localScale.y)/2.1f);


        // Only the direct parent's scale is applied; a local scale of 2 under a parent scale of 1
        // gives a half-width of about 0.95.
        if (this.transform.parent != null)
        {
            lpos.x *= this.transform.parent.localScale.x;
            lpos.y *= this.transform.parent.localScale.y;

            
        }


        // The hit box is a little under half the button's scale (times its parent's) each way.
        if (Mathf.Abs(_wpos.x) < lpos.x && Mathf.Abs(_wpos.y) < lpos.y)
        {
            // Only the first two entries are filled; the others stay 0.
            int[] pack = new int[4];

            selected = true;
            pack[0] = function_id;
            pack[1] = data;

            if (_game)
            {
                if (wrong)
                {
                    _game.gameObject.SendMessage("button_click_wrong", pack);
                }
                else
                {
                    _game.gameObject.SendMessage("button_click", pack);
                }

            }

	        if (autoreset)
	        {
	            reset();
	        }
	        
	        if (self_destroy)
	        {
	            Destroy(this.gameObject);
	        }

            // This 0.25 s cooldown replaces the shorter one that reset just set.
            inactive_time = 0.25f;
        }

    }
}
