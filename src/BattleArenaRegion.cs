/*
 * Reacts to cars entering this trigger region. Only the first car reports the arena breach. Every
 * entering car gets its impact callback and stops colliding with the region. A non-AI car also
 * hides the listed renderers and closes the drag race occlusion portals.
 */
using UnityEngine;

public class BattleArenaRegion : MonoBehaviour {


	bool isBreached;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	[SerializeField]
	Renderer[] hideRenderers;

	bool isHidden;

	[SerializeField]
	private OcclusionPortal[] DragRacePortals;

	void OnTriggerEnter(Collider other)
	{
		CarInfo hitCar = other.GetComponentInParent<CarInfo>();

		if(hitCar != null)
		{
			if(!isBreached)
			{
				SceneManager.instance.OnArenaBreached(hitCar);
				isBreached = true;
			}
			hitCar.DragCTRL.OnImpactWithArena();
			// Collisions are ignored in both argument orders.
			Physics.IgnoreCollision(other,collider,true);
			Physics.IgnoreCollision(collider,other,true);

			if( hitCar.IsAICar == false && isHidden == false)
			{
				//hide renderers and hide dragRace Entrance
				for (int i = 0; i < hideRenderers.Length; i++)
				{
					hideRenderers[i].enabled = false;
				}

				if (DragRacePortals != null && DragRacePortals.Length > 0)
				{
					foreach (var item in DragRacePortals)
					{
						item.open = false;
					}
				}
			}
		}
	}

}
