using UnityEngine;

public class timewarp : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Spins continuously at 155 degrees per second of real time, unaffected by time scale.
		this.transform.localRotation = Quaternion.Euler (0, 0, Time.realtimeSinceStartup*155);
	}
}
