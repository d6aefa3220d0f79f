/*
 * Tap hint that switches pose every 0.25 s. On even frames, r_tap moves 0.1 left, l_tap moves 0.1
 * right and the hand rises by 0.1. On odd frames all three sit at their starting positions.
 */
using UnityEngine;

public class taptap : MonoBehaviour {
	private Transform hand;
	private Transform rtap, ltap;
	private Vector3 rpos, lpos, hpos;

	int frame = 0;
	float fr_time = 0.25f;
	// Use this for initialization
	void Start () {
		hand = transform.FindChild("hand");
		rtap = transform.FindChild("r_tap");
		ltap = transform.FindChild("l_tap");
		hpos = hand.transform.localPosition;
		rpos = rtap.transform.localPosition;
		lpos = ltap.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if (fr_time > 0) {
			fr_time -= Time.deltaTime;
		} else {
			// Adding 0.25 rather than resetting carries any overshoot into the next period.
			fr_time += 0.25f;
			frame++;
		}
		rtap.transform.localPosition = new Vector3 (rpos.x + (((frame&1)==0)?-0.1f:0), rpos.y, rpos.z);
		ltap.transform.localPosition = new Vector3 (lpos.x + (((frame&1)==0)?0.1f:0), lpos.y, lpos.z);
		hand.transform.localPosition = new Vector3 (hpos.x, hpos.y + (((frame&1)==0)?0.1f:0), hpos.z);
	}
}
