/*
 * Moves the object back and forth along one local axis, setting that coordinate each frame from a
 * cosine-based value of time and keeping the other two coordinates unchanged.
 */
using UnityEngine;

public class AxisSinusoidalMotion : MonoBehaviour {
    public enum EAxis
    { 
        X,
        Y,
        Z
    }
    public EAxis Axis;
    public float Speed=1;
    public float Scale=2;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Uses real time, which ignores Time.timeScale, so the motion continues while the game is
        // paused; Speed scales the time argument and Scale multiplies the result.
        float value = GameTools.MappedCos(Time.realtimeSinceStartup * Speed,0, 1) * Scale;
        switch (Axis)
        { 
            case EAxis.X:
                transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
                break;
            case EAxis.Y:
                transform.localPosition = new Vector3(transform.localPosition.x, value, transform.localPosition.z);
                break;
            case EAxis.Z:
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, value);
                break;
        }
	}
}
