// Stands in for the Standard (Sample) Assets car controller, in the game's modified shape: a plain kinematic
// car whose Move(steer, accel) changes its speed toward MaxSpeed and moves and turns it.
using System;
using UnityEngine;

public class CarController : MonoBehaviour
{
	[Serializable]
	public class AdvancedSettingsClass
	{
		public float skidEmitThreshold = 0.4f;
	}

	[SerializeField] float maxSpeed = 60;
	[SerializeField] float downForce = 30;
	[SerializeField] float maxSpeedSteerAngle = 10;
	[SerializeField] float fullLockSteerAngle = 35;
	[SerializeField] float acceleration = 15;      // speed units per second
	[SerializeField] float wheelBase = 2.5f;
	[SerializeField] AdvancedSettingsClass advancedSettings = new AdvancedSettingsClass();
	float speed;

	public AdvancedSettingsClass AdvancedSettings { get { return advancedSettings; } }
	public bool TriggerExhaustFlame { get; set; }
	public float MaxSpeed { get { return maxSpeed; } set { maxSpeed = value; } }
	public float DownForce { get { return downForce; } set { downForce = value; } }
	public float MaxSpeedSteerAngle { get { return maxSpeedSteerAngle; } set { maxSpeedSteerAngle = value; } }
	public float LastSteerInput { get; private set; }
	public float CurrentSpeed { get { return Body != null ? Body.velocity.magnitude : Math.Abs(speed); } }

	// A non-kinematic rigidbody carries the car (the physics step moves it by its velocity).
	Rigidbody Body
	{
		get
		{
			Rigidbody r = GetComponent<Rigidbody>();
			return r != null && !r.isKinematic ? r : null;
		}
	}

	public void Move(float steer, float accel)
	{
		steer = Math.Clamp(steer, -1f, 1f);
		accel = Math.Clamp(accel, -1f, 1f);
		LastSteerInput = steer;
		float dt = Time.deltaTime;
		Rigidbody body = Body;
		float v = body != null ? Vector3.Dot(body.velocity, transform.forward) : speed;
		float target = maxSpeed * accel, step = acceleration * dt;
		speed = Math.Abs(target - v) <= step ? target : v + Math.Sign(target - v) * step;
		float fraction = maxSpeed > 0 ? Math.Min(1f, Math.Abs(speed) / maxSpeed) : 0f;
		float angle = fullLockSteerAngle + (maxSpeedSteerAngle - fullLockSteerAngle) * fraction;
		// A bicycle model: the yaw rate is speed * tan(wheel angle) / wheelbase.
		transform.Rotate(0, speed * MathF.Tan(steer * angle * Mathf.Deg2Rad) / wheelBase * Mathf.Rad2Deg * dt, 0);
		if (body != null)
		{
			Vector3 velocity = transform.forward * speed;
			velocity.y = body.velocity.y;
			body.velocity = velocity;
		}
		else
		{
			transform.position = transform.position + transform.forward * (speed * dt);
		}
	}
}
