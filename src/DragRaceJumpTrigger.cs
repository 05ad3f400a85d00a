using UnityEngine;

/// <summary>
/// Ends the drag phase for any car on the allowed layers that enters this trigger.
/// </summary>
public class DragRaceJumpTrigger : MonoBehaviour
{
	public LayerMask AllowedLayers = 10;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnTriggerEnter(Collider Other)
	{
		if(GameTools.IsInLayerMask(Other.gameObject, AllowedLayers))
		{
			// try to find drag control component.
			DragControl control = Other.GetComponentInParent<DragControl>();
			if(control != null)
			{
				control.OnReachDragEnd();
			}
		}
	}
	
}
