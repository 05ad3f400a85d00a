// Stands in for the Standard (Sample) Assets car self-righting script, in the game's modified shape:
// RightCar sets the car upright; with ResetWrongDirection it also turns a car facing backwards around.
using System;
using UnityEngine;

public class CarSelfRighting : MonoBehaviour
{
	public bool ResetWrongDirection;
	float startYaw;

	void Start()
	{
		startYaw = transform.rotation.eulerAngles.y;
	}

	public void RightCar(bool b)
	{
		float yaw = transform.rotation.eulerAngles.y;
		float off = ((yaw - startYaw) % 360f + 540f) % 360f - 180f;
		if (ResetWrongDirection && Math.Abs(off) > 90f)
			yaw = startYaw;
		transform.rotation = Quaternion.Euler(0, yaw, 0);
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null)
			body.angularVelocity = Vector3.zero;
	}
}
