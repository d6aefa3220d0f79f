/*
 * On each left click, launches the rigidbody at speed 10 in the direction of its z rotation and
 * sets its angular velocity to 10 times that speed, which is 100.
 */
using UnityEngine;

public class test : MonoBehaviour {
	input input_class;
	Rigidbody2D rb;
	// Use this for initialization
	void Start () {
		input_class = gameObject.GetComponent<input>();
		rb = gameObject.GetComponent("Rigidbody2D") as Rigidbody2D;
	}
	
	// Update is called once per frame
	void Update () {
		if (input_class.get_click(MouseButton.Left)) {
			// The z angle from ToEuler goes straight into Cos and Sin.
			Vector3 rt = this.transform.localRotation.ToEuler ();
			float z = rt.z;
			Vector3 sk = new Vector3(Mathf.Cos(z)*10,Mathf.Sin(z)*10,0);
			rb.velocity = sk;
			rb.angularVelocity = rb.velocity.magnitude*10;
		}
	}
}
