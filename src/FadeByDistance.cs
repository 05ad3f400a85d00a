/*
 * Fades this object's sprite by its distance to TargetTransform, from transparent within
 * MinDistance to opaque beyond MaxDistance.
 */
using UnityEngine;


public class FadeByDistance : MonoBehaviour {
	
	public Transform TargetTransform;

	public float MaxDistance = 1.5F;
	public float MinDistance = 0.25F;
	
	private tk2dBaseSprite sprite;

	void Start()
	{
		sprite = GetComponent<tk2dBaseSprite>();
	}

	void Update () 
	{
		if (TargetTransform != null && sprite != null)
		{
			float maxDistanceSqr = MaxDistance*MaxDistance;
			float minDistanceSqr = MinDistance*MinDistance;
			float currentDistanceSqr = (TargetTransform.position - transform.position).sqrMagnitude;
			
			// The ramp uses squared distances, so it is not linear: with the defaults, a distance
			// of 1 gives (1 − 0.0625) / 2.1875 ≈ 0.43.
			float alpha = Mathf.Clamp01( (currentDistanceSqr - minDistanceSqr) / (maxDistanceSqr - minDistanceSqr) );
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}
	}
}
