/*
 * Keeps this object attached to whichever camera is Camera.main, re-parenting it at that camera's
 * origin whenever the main camera changes.
 */
using UnityEngine;


public class IndicatorsCam : MonoBehaviour {


	private Camera targetCamera;

	void Start () {
		CheckMainCamera();
	}

	void Update () 
	{
		CheckMainCamera();
	}

	void CheckMainCamera ()
	{
		if(Camera.main != targetCamera)
		{
			targetCamera = Camera.main;
			transform.parent = targetCamera.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		}
	}
}
