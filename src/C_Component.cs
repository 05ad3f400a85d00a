/*
 * Base class for car parts: Observed is the object the part manages, and UpdateComponent is an
 * empty hook that subclasses override.
 */
using UnityEngine;

public class C_Component : MonoBehaviour {

	public GameObject Observed;
	
	public virtual void UpdateComponent()
	{
		
	}
}
