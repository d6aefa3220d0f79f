using UnityEngine;

/// <summary>
/// Front layer: carries the new-stage arrow and the witch marker to the level strip's frames and
/// hides the intro cutscene when it ends.
/// </summary>
public class hud : MonoBehaviour {

	private stagearrow	arrow;
	private hud_witch	witch;

	// The arrow leaves this object when it is put under a frame, so it is looked up once.
	public void stage_arrow_on(Transform t)
	{
		if(arrow == null)
			arrow = GetComponentInChildren<stagearrow>(true);
		arrow.transform.parent = t;
		arrow.gameObject.SetActive(true);
	}
	
	public void set_witch_pos(Vector3 p)
	{
		if(witch == null)
			witch = GetComponentInChildren<hud_witch>(true);
		witch.transform.position = p;
	}
	
	// Broadcast by cutscene once both rounds are over.
	void endcut()
	{
		cutscene cs = GetComponentInChildren<cutscene>(true);
		if(cs != null)
			cs.gameObject.SetActive(false);
	}
}
