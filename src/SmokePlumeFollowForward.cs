/*
 * Each frame pushes the attached SmokePlume trail along this object's forward axis at Speed, or
 * backward when Inverse is set; without the component it does nothing.
 */
using UnityEngine;

public class SmokePlumeFollowForward : MonoBehaviour {

	public bool Inverse;
	public float Speed = 2.0f;
	
	private PigeonCoopToolkit.Effects.Trails.SmokePlume trail;
	
	// Use this for initialization
	void Start () {
		trail = GetComponent<PigeonCoopToolkit.Effects.Trails.SmokePlume>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(trail)
		{
			if(Inverse)
			{
				trail.ConstantForce = transform.forward * -1.0f * Speed;
			}
			else
			{
				trail.ConstantForce = transform.forward * Speed;
			}
			
		}
	}
}
