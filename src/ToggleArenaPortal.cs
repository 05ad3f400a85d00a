/*
 * Sets the occlusion portal to its initial state, then opens it the first time a non-AI car enters
 * the trigger. Nothing here closes it again.
 */
using UnityEngine;
public class ToggleArenaPortal : MonoBehaviour {

	[SerializeField]
	OcclusionPortal portal;
	
	[SerializeField]
	bool isInitiallyOpen = false;

	void Start () {

		portal.open = isInitiallyOpen;
	}
	
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider Other)
	{
		// Checks the collider's own object first, then its parents.
		CarInfo car= Other.GetComponent<CarInfo>();
		if( !car )
		{
			car = Other.GetComponentInParent<CarInfo>();
		}

		if( car && !car.IsAICar) // player
		{
			portal.open = true;
			GameTools.Print("OPEN");
		}
	}
}
