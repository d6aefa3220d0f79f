/*
 * Simulates a hanging chain of point masses joined by damped springs and copies the mass positions
 * onto this object's children every frame. Start stacks the children and calls rope_simulation,
 * which builds one mass per child and one spring between each neighbouring pair. Update then
 * alternates rope_solve, which gathers spring, damping and gravity forces, with rope_simulate,
 * which integrates them and pins mass 0 at the origin. Update writes positions for the child count
 * captured in Start.
 */
using UnityEngine;

public class rope : MonoBehaviour {
	 int numOfMasses;
	 _mass [] masses;
	 float ROPE_SIZE = 1.0f;
	 float RAD_1= 0.017453292f; 
	float rope_a;
	float rope_a_force;
	float rope_dir;
	float rope_angle;
	float rope_force;
	float rope_pos;
	float time_nograb;
	float rope_initial_force;
	Vector3 node_0;
	Vector3 node_a_pos;
	int node_a;
	Vector3 node_b_pos;
	int node_b;
	_spring[] springs;
	Vector3 gravitation;
	Vector3 ropeConnectionPos;
	Vector3 ropeConnectionVel;
	float airFrictionConstant;
	Vector3[] a_points;
	Vector3[] b_points;
	int n_segs;
	Vector3 pos;
	Vector3 tpos;
	float len = 10f;
	
	void Start () {
		rope_force = 0;
		rope_angle = 0;
		rope_pos = 0.01f;
		rope_a = 0;
		rope_a_force = 1;
		rope_dir = 1;
		// One mass per child; with a single child no springs are built.
		len = transform.childCount;
		pos = transform.localPosition;
		n_segs = (int)len;
		for (int i = 0; i < len; ++i) {
			// Child i starts at y = 1 - i, so children stack one unit apart downward.
			transform.GetChild(i).localPosition = new Vector3(0.0f,1 - i,transform.localPosition.z);
		}
		// The masses start in a horizontal line along x, spaced by the 1.0 rest length, so the
		// first Update replaces the vertical layout and the chain swings down under the (0, -0.1)
		// gravity. The other arguments are mass 0.05, spring constant 2000 and spring damping
		// 10.2.
		rope_simulation (new Vector3(0f,0f,0f),n_segs,0.05f,2000,ROPE_SIZE,10.2f,new Vector2(0.0f,-0.1f),0.02f);
	}
	
	// Update is called once per frame
	void Update () {
		// The frame is integrated in steps of 0.002 s, the last one taking what is left, forces
		// solved afresh each step; longer steps make the stiff springs diverge.
        for (float t = Time.deltaTime; t > 0; t -= 0.002f)
        {
            // Forces are rebuilt from the current positions before each integration step.
            rope_solve ();
            rope_simulate(Mathf.Min(t, 0.002f));
        }
		
		for(int i=0;i<len;++i){
			transform.GetChild(i).localPosition = masses[i].pos;
		}
	}
	void rope_simulation (Vector3 start, int _numOfMasses, float m, float springConstant,float springLength,float springFrictionConstant,Vector3 _gravitation, float _airFrictionConstant){
		node_a = -1;
		node_b = -1;
		numOfMasses = _numOfMasses;

		masses = new _mass [numOfMasses];
		for (int i = 0; i < numOfMasses; ++i)
			masses [i] = new _mass (m);
		gravitation = _gravitation;
		airFrictionConstant = _airFrictionConstant;
		for (int i =0; i < numOfMasses; ++i){
			masses[i].pos.x = start.x + i*springLength;
			masses[i].pos.y = start.y;
			masses[i].pos.z = start.z;
		}
		
		springs = new _spring[numOfMasses-1];
		for (int i =0; i < numOfMasses-1;++i)
			springs[i]=new _spring(i,i+1,springConstant,springLength,springFrictionConstant);
	}
	
	void rope_solve(){
		for (int i = 0; i < numOfMasses; ++i) masses[i].init();
		for (int i = 0; i < numOfMasses-1; ++i){
			// Hooke's law along the spring: a stretch from rest length 1 to 1.2 with constant 2000
			// gives a force of 400 that pulls mass1 toward mass2.
			Vector3 ds = masses[springs[i].mass1].pos - masses[springs[i].mass2].pos;
			float distance = ds.magnitude;
			Vector3 force = new Vector3(0, 0,0);
			// Two masses at the same point have no direction, so only the damping term is applied.
			if (distance != 0){
				Vector3 normalizedDs = ds;
				normalizedDs *= (1.0f/distance);
				
				force +=  normalizedDs * (distance - springs[i].springLength) * -springs[i].springConstant;
			}
			// Damping opposes the relative velocity of the two ends.
			force += -(masses[springs[i].mass1].vel - masses[springs[i].mass2].vel)*springs[i].frictionConstant;
			masses[springs[i].mass1].applyForce(force);
			// The force is equal and opposite on the two ends, so a spring adds no net force to
			// the chain.
			masses[springs[i].mass2].applyForce(-force);
		}
		for (int i = 0; i < numOfMasses; ++i){
			masses[i].applyForce(gravitation * masses[i].m);
		}
	}

	void rope_simulate(float dt){
		for (int i = 0; i < numOfMasses; ++i)
			masses[i].simulate(dt);
		// Resetting mass 0 after integration holds the top end fixed at the local origin.
		masses[0].pos = new Vector3(0.0f,0.0f,0.0f);
		masses[0].vel = new Vector3(0.0f,0.0f,0.0f);
	}
}
