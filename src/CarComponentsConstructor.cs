/*
 * On Awake, runs UpdateComponent on each C_Component under this car, initializes DragControl, and
 * then removes itself so the setup runs only once.
 */
using UnityEngine;

public class CarComponentsConstructor : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{
		C_Component[] components = GetComponentsInChildren<C_Component>();
		
		foreach(var item in components)
		{
			item.UpdateComponent();
		}
		
		DragControl dragCtrl = GetComponent<DragControl>();
		dragCtrl.Initialize();
		
		Destroy(this);
	}
	
}
