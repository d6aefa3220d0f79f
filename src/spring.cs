/*
 * Point masses and springs for a mass-spring simulation: each _mass adds up forces and then
 * advances one time step, while each _spring joins two masses by index with stiffness, rest length
 * and friction.
 */
using UnityEngine;

class _mass
{
	public float m; // the mass
	public Vector3 pos; // position of mass
	public Vector3 vel;// velocity of mass
	public Vector3 force; // force on mass
	
	/*******************************************************************************
	 * constructor
	 *
	 *******************************************************************************/
	public _mass(float _m)
	{
		m = _m;
		pos = new Vector3(0,0,0);
		force = new Vector3(0,0,0);
		vel = new Vector3(0,0,0);
	}
	
	public void applyForce(Vector3 _force)
	{
		force+=_force;
	}
	/// <summary>
	/// Clears the summed force; call it before a step's forces are applied, since applyForce only
	/// adds.
	/// </summary>
	public void init()
	{
		force = new Vector3(0,0,0);
	}
	/// <summary>
	/// Semi-implicit Euler: velocity gains force/m*dt first, then position moves by the new
	/// velocity; m of 0 gives infinite acceleration.
	/// </summary>
	public void simulate(float dt)
	{
		Vector3 a = force;
		a*=1/m * dt;
		vel += a;
		pos += vel * dt;
	}
}

class _spring
{
	/// <summary>
	/// Indices of the joined masses, not references to them.
	/// </summary>
	public int mass1; // point 1
	public int mass2; // point 2
	
	public float springConstant; // k
	public float springLength; // L
	public float frictionConstant; // \mu
	
	public _spring(int _mass1,int _mass2,float _springConstant,float _springLength,float _frictionConstant)
	{
		springConstant = _springConstant;
		springLength = _springLength;
		frictionConstant = _frictionConstant;
		mass1 = _mass1;
		mass2 = _mass2;
	}
}
