using UnityEngine;

public class FanRotator : MonoBehaviour {

    public float RotateValue;

	// Use this for initialization
	void Start () {
        
	}
    
	// Update is called once per frame
	void Update () {
	    // The turn is per frame and not scaled by time, so spin speed depends on frame rate.
	    transform.Rotate (0, 0, RotateValue);	
	}
    
}
