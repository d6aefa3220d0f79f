using UnityEngine;

/// <summary>
/// Holds per-level settings only; it has no per-frame behaviour.
/// </summary>
public class level : MonoBehaviour {

	
	public bool locked = false;
	public int access_stars;
	
	public int cost;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
