/*
 * When an enabled DragControl's collider enters this trigger, the car is reported to SceneManager
 * and then rights itself through RightCar(true) followed by RightCar(false).
 */
using UnityEngine;

public class DragRoadResettingTrigger : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	private void OnTriggerEnter(Collider other)
	{
		DragControl dragControl = other.GetComponentInParent<DragControl>();
		if(dragControl != null && dragControl.enabled)
		{
			SceneManager.instance.OnCarFallIntoDragVoid(dragControl.GetComponent<CarInfo>());
			dragControl.Righting.RightCar(true);
			dragControl.Righting.RightCar(false);
		}
	}
}
