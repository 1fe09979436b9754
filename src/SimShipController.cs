/*
 * Holds a ship's health, energy and compute, and hands out snapshots of them together with its
 * rigidbody's motion as a ShipSimState. Start records the starting values as maxima, looks up
 * SCEngine, SCSensor and SCThruster on the same object, and broadcasts the run state to children
 * through set_state. Update broadcasts it again whenever runState is changed from outside.
 * get_simstate rebuilds its snapshot at most once per physics step. rotate_vector and vector_angle
 * spend compute and return zero when too little is left.
 */
using UnityEngine;
using System;

[System.SerializableAttribute()]
public struct ShipInfo
{
	public float health;
	public float energy;
	public float compute;
	public Vector2 velocity; // units per second
	public float angular_velocity; // radians per second
	public float mass;
	public float inertia;
	
	public SCEngine engine;
	public SCThruster thruster;
	public SCSensor sensor;
}

[System.SerializableAttribute()]
public struct ShipSimState
{
	public bool player_control;
	public float max_health;
	public float max_energy;
	public float max_compute;
	
	public Rigidbody2D ship_rbody;
	public ShipInfo ship;
}

[System.SerializableAttribute()]
public class SimShipController : MonoBehaviour {
	public ShipState runState = ShipState.Run;
	public float health = 100;
	public float energy = 100000;
	public float compute = 100;
	public ShipType type = ShipType.None;
	
	Rigidbody2D rbody;
	ShipSimState current_state;
	/// <summary>
	/// Starts at -1 so the first get_simstate call always builds a snapshot.
	/// </summary>
	float fixed_time=-1;
	
	ShipState state = ShipState.Disabled;
	float max_health;
	float max_energy;
	float max_compute;
	
	SCEngine main_engine;//special case of thruster. they're pretty similar
	SCSensor sensor;
	SCThruster thruster;
	
	// Use this for initialization
	public virtual void Start () {
		rbody = GetComponent<Rigidbody2D>();
		
		max_health = health;
		max_energy = energy;
		max_compute = compute;
		main_engine = gameObject.GetComponent(typeof(SCEngine)) as SCEngine;
		if(!main_engine)
			Debug.Log("No SCEngine found!");
		sensor = gameObject.GetComponent(typeof(SCSensor)) as SCSensor;
		thruster = gameObject.GetComponent(typeof(SCThruster)) as SCThruster;
		state = runState;
		
		BroadcastMessage("set_state",state,SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Update()
	{
		if(state != runState)
		{
			state = runState;
			BroadcastMessage("set_state",state,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual bool register () {
		return true;
	}
	
	public virtual void FixedUpdate () {
	}
	
	public virtual Rigidbody2D rigidbody () {
		return rbody;
	}
	
	public virtual void apply_damage (float damage) {
		health -= damage;
		// Going below zero only logs; nothing here removes the ship.
		if (health < 0) {
			Debug.Log("Boom!");
		}
	}
	
	public virtual ShipSimState get_simstate () {
		// Every call within the same fixed step, including calls made from Update, gets the copy
		// built by the first call.
		if(Time.fixedTime != fixed_time)
		{
			fixed_time = Time.fixedTime;
			
			current_state = new ShipSimState();
			current_state.player_control = (state == ShipState.Run);
			
			current_state.max_health = max_health;
			current_state.max_energy = max_energy;
			current_state.max_compute = max_compute;
			
			current_state.ship_rbody = rbody;
			current_state.ship = new ShipInfo(); //garbage
			current_state.ship.health = health;
			current_state.ship.energy = energy;
			current_state.ship.compute = compute;
			current_state.ship.engine = main_engine;
			current_state.ship.thruster = thruster;
			current_state.ship.sensor = sensor;
			// Velocity is converted into the rigidbody's local space.
			current_state.ship.velocity = rbody.GetVector(rbody.velocity);
			// Unity reports angular velocity in degrees per second; this converts it to radians.
			current_state.ship.angular_velocity = rbody.angularVelocity*Mathf.Deg2Rad;	
			current_state.ship.mass = rbody.mass;
			current_state.ship.inertia = rbody.inertia*Mathf.Deg2Rad;
		}
		return current_state;
	}
	
	public virtual float normalize_angle_abs (float angle)
	{
		// Wraps into [0, 2π]; for example -π/2 becomes 3π/2.
		while(angle < 0) { angle += 2*Mathf.PI; }
		while(angle > 2*Mathf.PI) { angle -= 2*Mathf.PI; }
		return angle;
	}
	
	public virtual float normalize_angle (float angle)
	{
		// Wraps into (-π, π]; for example 3π/2 becomes -π/2 and -π becomes π.
		while(angle <= -Mathf.PI) { angle += 2*Mathf.PI; }
		while(angle > Mathf.PI) { angle -= 2*Mathf.PI; }
		return angle;
	}
	
	public virtual Vector2 rotate_vector (Vector2 vector, float angle)
	{
		var cost_to_obtain_vector_rotation = 1;
		Vector2 rotated_vector = Vector2.zero;
		// The test is strict, so a ship with exactly 1 compute gets Vector2.zero and keeps its
		// compute.
		if(compute > cost_to_obtain_vector_rotation)
		{
			float sin_angle = Mathf.Sin (angle);
			float cos_angle = Mathf.Cos (angle);
			
			rotated_vector.x = (cos_angle*vector.x) - (sin_angle*vector.y);
			rotated_vector.y = (cos_angle*vector.y) + (sin_angle*vector.x);
			compute -= cost_to_obtain_vector_rotation;
		}
		return rotated_vector;
	}
	
	public virtual Vector2 rotate_vector_deg (Vector2 vector, float angle)
	{
		return rotate_vector(vector,angle*Mathf.Deg2Rad);
	}
	
	public virtual float vector_angle (Vector2 vector)
	{
		var cost_to_obtain_angle = 1;
		float angle;
		if(compute > cost_to_obtain_angle)
		{
			compute -= cost_to_obtain_angle;
			// Measures from +y, positive counterclockwise, which matches rotate_vector: (-1, 0)
			// gives π/2.
			angle = -Mathf.Atan2(vector.x,vector.y);
		}
		else
			angle = 0;
		return angle;
	}
	
	public virtual float vector_angle_deg (Vector2 vector)
	{
		
		// Unlike vector_angle, this charges no compute.
		return -Mathf.Atan2(vector.x,vector.y) * Mathf.Rad2Deg;
	}
}
