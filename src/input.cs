/*
 * Reads pointer input as a mouse on desktop editors and players, or as touches on every other
 * platform, so callers poll press state and position the same way on both.
 */
using UnityEngine;

public class input : MonoBehaviour {
	
	/// <summary>
	/// Keeps the last known point, so on a touch device with no active touch get_click_pos still
	/// returns where the previous touch was.
	/// </summary>
	private Vector2 last_touch;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public bool get_click(int btn)
	{
		// On desktop, btn picks the mouse button; on touch platforms it is ignored and any touch
		// counts as a press.
		if( Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.WindowsWebPlayer ||
			Application.platform == RuntimePlatform.OSXPlayer )
		{
			return Input.GetMouseButton(btn);
		}
		else
		return Input.touchCount > 0;
	}
	
	public Vector2 get_click_pos()
	{
		if( Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.WindowsWebPlayer ||
			Application.platform == RuntimePlatform.OSXPlayer )
		{
			last_touch.x = Input.mousePosition.x;
			last_touch.y = Input.mousePosition.y;
		}
		else
		{
			if( Input.touchCount > 0 )
			{
                last_touch.x = Input.touches [0].position.x;
                last_touch.y = Input.touches [0].position.y;
          }
        }
		return last_touch;
	}	
}
