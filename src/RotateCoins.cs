/*
 * Spins the object around Y by a random per-object step, chosen between the min and max, on every
 * frame.
 */
using UnityEngine;

public class RotateCoins : MonoBehaviour {
	
	float RotateValue = 1;
	public float MinRotateValue;
	public float MaxRotateValue;
	
	void Start () {
	    transform.Rotate(0, 1, 0);
		RotateValue = Random.Range(MinRotateValue, MaxRotateValue);
	}
	
	void Update () {
		transform.Rotate(0, RotateValue, 0);
	}
}
