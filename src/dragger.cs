/*
 * Lets the user drag the map with input button 1, snapping it to the tile grid. On the first held
 * frame it records the offset between the click's world point and the current position. On later
 * frames the target becomes the click minus that offset, floored to multiples of the napsmap tile
 * size, with Z fixed at 10. The object is placed at dest_pos every frame, so it stays put when
 * nothing is held.
 */
using UnityEngine;
public class dragger : MonoBehaviour {
    private input input_class;
    private Vector3 drag_offset;
    private Vector3 pos_start;
    private Vector3 dest_pos;
    private Transform page_map;
    private bool dragging;
	// Use this for initialization
	void Start () {
        input_class = gameObject.GetComponent<input>();
        dest_pos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        if (input_class.get_click(1))
        {
		    Vector2 click_pos = input_class.get_click_pos();
		    
		    Vector3 click_world = Camera.main.ScreenToWorldPoint(new Vector3(click_pos.x, click_pos.y, 0.0f));
		    if (!dragging)
            {
                pos_start = transform.localPosition;
                drag_offset = new Vector2(click_world.x - pos_start.x, click_world.y - pos_start.y);
		    
                dragging = true;
            }
            else
            {
                float x = gameObject.GetComponent<napsmap>().tileWidth;
                float y = gameObject.GetComponent<napsmap>().tileHeight;
                // Example with tileWidth 2: 5.3 becomes floor(2.65)*2=4, and -0.5 becomes
                // floor(-0.25)*2=-2, so snapping always rounds toward negative infinity.
                dest_pos.x = Mathf.FloorToInt((click_world.x - drag_offset.x) / x) * x; 
                dest_pos.y = Mathf.FloorToInt((click_world.y - drag_offset.y) / y) * y;
                dest_pos.z = 10.0f;
            }
		}
		else
		{
		    // Clearing the flag makes the next press record a fresh offset instead of reusing the
		    // old one.
		    dragging = false;
		}
        transform.localPosition = dest_pos;
	}
}
