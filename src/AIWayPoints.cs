using UnityEngine;
using System.Collections.Generic;

public class AIWayPoints : MonoBehaviour {

	/// <summary>
	/// These are stored as positions, so they do not follow any moved object.
	/// </summary>
	public List<Vector3> Waypoints = new List<Vector3>();

	public bool drawGizmo = true;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnDrawGizmosSelected()
	{
	}
}
