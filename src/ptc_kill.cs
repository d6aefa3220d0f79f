/*
 * Destroys its own object 1.5 seconds after starting, but only if it has a ParticleSystem.
 */
using UnityEngine;

public class ptc_kill : MonoBehaviour {

	private ParticleSystem ptc;
	private float tm = 1.5f;

	void Start () {
		ptc = gameObject.GetComponent<ParticleSystem>();
	}
	
	void Update () {
		tm-=Time.deltaTime;
		if(ptc)
		{
			if(tm <= 0)
			{
				Destroy(gameObject);
			}
		}
	}
}
