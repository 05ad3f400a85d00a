// Stands in for the Standard (Sample) Assets car AI: each frame it steers its CarController toward the target
// at full throttle.
using System;
using UnityEngine;

public class CarAIControl : MonoBehaviour
{
	public enum BrakeCondition { NeverBrake }

	public BrakeCondition brakeCondition;
	Transform target;
	CarController car;

	public void SetTarget(Transform target)
	{
		this.target = target;
	}

	void Update()
	{
		if (car == null)
			car = GetComponent<CarController>();
		if (target == null || car == null)
			return;
		Vector3 local = transform.InverseTransformPoint(target.position);
		float angle = MathF.Atan2(local.x, local.z) * 180f / MathF.PI;
		car.Move(Math.Clamp(angle / 30f, -1f, 1f), 1f);
	}
}
