using UnityEngine;

public class stage : MonoBehaviour {
	byte restart_point;
	ushort best_distance;
	ushort restart_distance;
	byte stars;
	ushort coins_collected;
	public Transform map;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
