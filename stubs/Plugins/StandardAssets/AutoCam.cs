// Stands in for the Standard (Sample) Assets AutoCam camera rig, in the game's modified shape: it follows its
// target's position (per axis with vectorMoveSpeed if useVectorMoveSpeed) and turns to its heading.
using System;
using UnityEngine;

public class AutoCam : MonoBehaviour
{
	public float moveSpeed = 3;
	public bool useVectorMoveSpeed;
	public Vector3 vectorMoveSpeed = new Vector3(3, 3, 3);
	public bool followVelocity;
	[SerializeField] float turnSpeed = 90;         // degrees per second
	Transform target;

	public void SetTarget(Transform newTransform)
	{
		target = newTransform;
	}

	void LateUpdate()
	{
		if (target == null)
			return;
		float dt = Time.deltaTime;
		Vector3 k = useVectorMoveSpeed ? vectorMoveSpeed * dt : new Vector3(moveSpeed, moveSpeed, moveSpeed) * dt;
		Vector3 p = transform.position, t = target.position;
		p.x += (t.x - p.x) * Math.Min(1f, k.x);
		p.y += (t.y - p.y) * Math.Min(1f, k.y);
		p.z += (t.z - p.z) * Math.Min(1f, k.z);
		transform.position = p;
		Rigidbody body = target.GetComponent<Rigidbody>();
		Vector3 dir = followVelocity && body != null && body.velocity.sqrMagnitude > 1f ? body.velocity : target.forward;
		dir.y = 0;
		if (dir.sqrMagnitude > 1e-4f)
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), turnSpeed * dt);
	}
}
