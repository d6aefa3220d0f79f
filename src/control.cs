/*
 * Flies the player object. Holding the left button speeds it up and spins its heading; releasing
 * it lets gravity build up and steers the heading toward straight down. Update first calls
 * check_collision, which casts rays along +Z from a 3x3 grid of points and clears alive when the
 * hit texel of the map texture has alpha above 0.2. Speed and turn rate chase their targets
 * through SmoothDamp, the heading adds up the turn rate, and the position moves along the heading
 * minus the fall acc_y. Once alive is false, only the trail is switched off.
 */
using UnityEngine;
public class control : MonoBehaviour {
    private input input_class;
    private Vector3 start;
	private Vector3 pos;
	private float gravity = 2.0f/50.0f;
	private float acc_y;
	private float angle;
	private float angle_spd;
	private float dest_angle_spd;
	private float dmp_angle_spd;
	private float spd;
	private float dmp_spd;
	private float dmp_fct_spd;
	private float dmp_fct_angle_spd;
	private float dest_spd;
	private float push_time;
	private float aspd;
	private float angle_strenght;
	private Vector3 start_pression;
	private ParticleSystem trail;
	private bool alive = true;
	private Transform level_map;
	private napsmap map;
	private bool pressed;
	public bool get_alive(){return alive;}
	// Returns the position of the object
	public Vector3 get_pos()
	{
		return pos;
	}
	
	// Set the position of the object
	public void set_pos(Vector3 p)
	{
		// Sets pos, start and both the local and world position to p in one chained assignment.
		pos = start = transform.localPosition = transform.position = p;
	}
	
	// Use this for initialization
	void Start () 
	{
		input_class = gameObject.GetComponent<input>();
	    pos = start = transform.localPosition;
	    trail = transform.FindChild("trail").GetComponent<ParticleSystem>();
	    level_map = GameObject.Find ("map").transform;
	    map = level_map.gameObject.GetComponent<napsmap>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (alive)
        {
            check_collision();
    	    if(input_class.get_click(MouseButton.Left))
    		{
    			// While the button is held, any downward fall decays by 5% per frame.
    			if(acc_y>0)
    				acc_y*=0.95f;
    			dest_angle_spd = 5.0f;
    			dest_spd = 8.0f;
    			dmp_fct_spd = 0.25f;
    			dmp_fct_angle_spd = 1.5f;
    			trail.enableEmission = true;
    		}
    		else
    		{
    			dmp_fct_spd = 0.5f;
    			dmp_fct_angle_spd = 0.25f;
    			dest_angle_spd = 0.0f;
    			dest_spd = 0.0f;
    			fall_down();
    			trail.enableEmission = false;
    		}
    		spd = Mathf.SmoothDamp(spd, dest_spd, ref dmp_spd, dmp_fct_spd, 500f);
    		
    		angle_spd = Mathf.SmoothDamp(angle_spd, dest_angle_spd, ref dmp_angle_spd, dmp_fct_angle_spd, 500f);
    		
    		
    		angle += angle_spd * 1.0f * Time.deltaTime;
    		
    		audio.pitch = 1.0f + push_time*0.5f;
    		
    		pos.x += Mathf.Cos(angle) * Time.deltaTime*spd;
    		pos.y += Mathf.Sin(angle) * Time.deltaTime*spd - acc_y;
    		
    		// The heading is in radians, converted to degrees with 6.28 standing for a full turn.
    		transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angle/6.28f*360.0f);
    		transform.localPosition = pos;
        }
        else
            trail.enableEmission = false;
	}
    void check_collision()
    {
        RaycastHit hit;
        hit = new RaycastHit();
        
        for(float i = -1.0f; i <= 1.0f; i++)
        for(float j = -1.0f; j <= 1.0f; j++)
        {
            // i and j each take -1, 0 and 1, so nine points are probed, spread 0.7 along X and
            // 0.75 along Y by the rotated heading.
            Vector3 _pos = new Vector3( pos.x + Mathf.Cos(6.28f-angle)*i * 0.7f,
                                         pos.y + Mathf.Sin(6.28f-angle)*j * 0.75f,
                                         0.0f);
    		Debug.DrawLine(pos, _pos, new Color(1.0f, 0.0f, 0.0f, 1.0f), 0.2f, true);
      		Ray ray = new Ray(_pos, new Vector3(0.0f, 0.0f, 1.0f));
      		    		
    		if(Physics.Raycast(ray, out hit, 100.0f)) 
            {
                // RaycastHit texture coordinates are only filled in for hits on a MeshCollider;
                // the second UV set is read against the map's first material texture.
                Texture2D tex = (Texture2D)(map.Materials[0].mainTexture);
                
                if(tex)
                if(tex.GetPixel((int)(hit.textureCoord1.x * tex.width), (int)(hit.textureCoord1.y * tex.height)).a>0.2f)
                    alive = false;
                
            }
        }
     
    }
    void fall_down()
    {
        // Gravity adds 0.04 per second to acc_y, and growth stops once it reaches 3.
        if(acc_y<3.0f)
	       acc_y += gravity*Time.deltaTime;
    		
		float dest_angle = -3.14f/2.0f;
		
		// Wraps the heading into 0..6.28; for example -1 becomes 6.28-1=5.28, and the target -1.57
		// likewise becomes 4.71.
		if (angle >= 0.0f)
			angle = angle % 6.28f;
		else
		{
			angle *= -1;
			angle = 6.28f - angle % 6.28f;
		}
		
		if (dest_angle >= 0.0f)
			dest_angle = dest_angle % 6.28f;
		else
		{
			dest_angle *= -1;
			dest_angle = 6.28f - dest_angle % 6.28f;
		}
		
		// Picks the shorter way round: with angle 0.5 and target 4.71 the gap 4.21 is at least
		// 3.14, so the target becomes -1.57 and the turn is 2.07 instead.
		if (Mathf.Abs(angle - dest_angle) >= 3.14f)
		if (dest_angle < angle)
		{
			dest_angle += 3.14f * 2.0f;
		}
		
		if (Mathf.Abs(angle - dest_angle) >= 3.14f)
		if (dest_angle > angle)
		{
			dest_angle -= 3.14f * 2.0f;
		}
		
		// Closes half the remaining gap per second, so the heading eases toward straight down.
		angle += (dest_angle - angle) * 0.5f * Time.deltaTime;
        
    }

}
